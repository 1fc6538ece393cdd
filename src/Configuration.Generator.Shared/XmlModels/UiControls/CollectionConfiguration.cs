/*
 * Exposes the XML attribute CollectionType as a settable string for XmlSerializer.
 */
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels
{
    public class CollectionConfiguration
    {
        [XmlAttribute]
        public string CollectionType { get; set; }
    }
}
