/*
 * A named table column whose child elements become UiControl objects. Each XML element name
 * chooses the concrete subtype XmlSerializer creates.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Configuration.Generator.Shared.XmlModels
{
    public sealed class TableControlColumn
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Each name maps to a class, for example EcoCalculator to CalculatorModel and CustomButton
        /// to ButtonModel. On writing, each item's runtime type selects its element name again. The
        /// set matches UiControl.NestedControls except TextBoxDomain, AutoScan and
        /// CustomIoScenarioCollection, so XmlSerializer ignores those names as unknown elements
        /// when it reads a column. Items keep document order.
        /// </summary>
        [XmlElement(ElementName = nameof(UiControl), Type = typeof(UiControl))]
        [XmlElement(ElementName = "Collection", Type = typeof(UiControls.Collection))]
        [XmlElement(ElementName = "GroupBox", Type = typeof(UiControls.GroupBox))]
        [XmlElement(ElementName = "PrioritySwitch", Type = typeof(UiControls.PrioritySwitch))]
        [XmlElement(ElementName = "TableLabel", Type = typeof(UiControls.TableLabel))]
        [XmlElement(ElementName = "CustomIoTable", Type = typeof(UiControls.CustomIoTable))]
        [XmlElement(ElementName = "FileTransfer", Type = typeof(UiControls.FileTransfer))]
        [XmlElement(ElementName = "Group", Type = typeof(UiControls.Group))]
        [XmlElement(ElementName = "TextBoxMasked", Type = typeof(UiControls.TextBoxMasked))]
        [XmlElement(ElementName = "BitMask", Type = typeof(UiControls.BitMask))]
        [XmlElement(ElementName = "DropDownList", Type = typeof(UiControls.DropDownList))]
        [XmlElement(ElementName = "List", Type = typeof(UiControls.List))]
        [XmlElement(ElementName = "Lls", Type = typeof(UiControls.Lls))]
        [XmlElement(ElementName = "NumberInput", Type = typeof(UiControls.NumberInput))]
        [XmlElement(ElementName = "Mac", Type = typeof(UiControls.Mac))]
        [XmlElement(ElementName = "Pin", Type = typeof(UiControls.Pin))]
        [XmlElement(ElementName = "TextBox", Type = typeof(UiControls.TextBox))]
        [XmlElement(ElementName = "TabGroup", Type = typeof(UiControls.TabGroup))]
        [XmlElement(ElementName = nameof(TableControl), Type = typeof(TableControl))]
        [XmlElement(ElementName = "EcoCalculator",
            Type = typeof(Shared.XmlModels.Calculators.EcoDrivingCalculator.CalculatorModel))]
        [XmlElement(ElementName = "CustomButton", Type = typeof(ButtonModel))]
        [XmlElement(ElementName = "RangeSlider", Type = typeof(Shared.XmlModels.RangeSlider.RangeSliderModel))]
        [XmlElement(ElementName = "Empty", Type = typeof(UiControls.Empty))]
        public List<UiControl> UiControls { get; set; }
    }
}
