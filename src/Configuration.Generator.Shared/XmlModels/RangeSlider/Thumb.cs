/*
 * One Thumb element of a range slider: the parameter id it binds and its localization id.
 */
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.RangeSlider
{
    public class Thumb
    {
        [XmlAttribute]
        public int ParameterId { get; set; }

        [XmlAttribute]
        public string LocalizationId { get; set; }
    }
}
