/*
 * Exposes the XML attribute ListType as a settable string for XmlSerializer.
 */
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels
{
    public class ListConfiguration
    {
        [XmlAttribute]
        public string ListType { get; set; }
    }
}
