/*
 * Holds an integer IoId that is read from an XML attribute of that name.
 */
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels
{
    public class IoItem
    {
        [XmlAttribute]
        public int IoId { get; set; }
    }
}
