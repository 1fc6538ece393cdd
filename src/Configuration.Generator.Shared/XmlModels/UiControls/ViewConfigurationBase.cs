/*
 * Base for XML view descriptions: a named, oriented container of UiControl children with
 * visibility and enable attributes. It also carries a numeric Id that is never serialized. Each
 * construction, including each one XmlSerializer performs while reading, takes the next Id from a
 * static counter, so a reloaded view gets a new Id.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Serialization;
using Configuration.Generator.Enums;

namespace Configuration.Generator.Shared.XmlModels
{
    public abstract class ViewConfigurationBase : IVisibilityConfiguration
    {
        /// <summary>
        /// Defaults to true. With no DefaultValue attribute it is always written, so files carry
        /// Visible="true" explicitly.
        /// </summary>
        [XmlAttribute]
        public bool Visible { get; set; } = true;

        protected ViewConfigurationBase()
        {
            // Created up front so a new view has a non-null list; XmlSerializer appends the items
            // it reads to this list.
            UiControls = new List<UiControl>();

            // _id starts at -1, so the first view gets 0 and the next gets 1. Interlocked keeps
            // ids distinct across threads, and after int.MaxValue the counter wraps to
            // int.MinValue.
            Id = Interlocked.Increment(ref _id);

            Orientation = Orientation.Vertical;
        }

        /// <summary>
        /// Get-only and XmlIgnore, so it is neither read nor written. Only the constructor and
        /// MemberwiseClone give it a value.
        /// </summary>
        [XmlIgnore]
        public int Id { get; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public Orientation Orientation { get; set; }

        /// <summary>
        /// Same name-to-subtype mapping as UiControl.NestedControls, except that TextBoxDomain and
        /// CustomIoScenarioCollection are absent here.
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
        [XmlElement(ElementName = "AutoScan", Type = typeof(UiControls.AutoScan))]
        public List<UiControl> UiControls { get; set; }


        [XmlAttribute]
        public int VisibilityDependOnId { get; set; }

        [XmlAttribute]
        public string VisibilityDependOnValues { get; set; }

        [XmlAttribute]
        public string InvisibilityDependOnValues { get; set; }

        [XmlAttribute]
        public string EnableOnValues { get; set; }

        [XmlAttribute]
        public string DisableOnValues { get; set; }

        [XmlAttribute]
        public string VisibilityDependOn { get; set; }

        /// <summary>
        /// MemberwiseClone copies fields, so the copy keeps the same Id and shares the UiControls
        /// list. Adding a control through either view shows in both, but reassigning a property on
        /// one does not change the other.
        /// </summary>
        public object ShallowCopy()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Static, so every subclass draws from one sequence.
        /// </summary>
        private static int _id = -1;
    }
}
