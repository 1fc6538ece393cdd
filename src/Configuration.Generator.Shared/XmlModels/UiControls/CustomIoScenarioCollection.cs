/*
 * Holds CustomIoScenario elements repeated directly inside it, without a wrapper element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels.UiControls
{
    public class CustomIoScenarioCollection : UiControl
    {
        [XmlElement(ElementName = nameof(CustomIoScenario))]
        public List<CustomIoScenario> CustomIoScenarios { get; set; }
    }
}
