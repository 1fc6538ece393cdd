/*
 * A UiControl whose repeated Column child elements deserialize into its Columns list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels
{
    public class TableControl : UiControl
    {
        [XmlElement(ElementName = "Column")]
        public List<TableControlColumn> Columns { get; set; }
    }
}
