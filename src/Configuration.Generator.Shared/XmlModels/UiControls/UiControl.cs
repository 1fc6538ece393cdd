/*
 * Models one configuration UI control as XmlSerializer reads and writes it, and is also the base
 * class of the shown control subtypes. XmlSerializer runs the constructor first, then applies
 * attributes, then child elements in document order. As a result, constructor values act as
 * defaults for absent attributes, and the CollectionConfiguration and ListConfiguration setters
 * can override or fill ParameterType after that attribute has been read. Controls nest recursively
 * through NestedControls, NestedTable, Calculator and Slider.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Configuration.Generator.Enums;
using Configuration.Generator.Shared.XmlModels.Calculators.EcoDrivingCalculator;
using Configuration.Generator.Shared.XmlModels.RangeSlider;
using Jalterex.WPF.Base;

namespace Configuration.Generator.Shared.XmlModels
{
    [XmlRoot]
    public class UiControl : Model, IVisibilityConfiguration
    {
        /// <summary>
        /// Values set here survive deserialization whenever the matching attribute is absent: no
        /// Min gives decimal.MinValue, and no Orientation gives Vertical. TextMaxLength 160 and
        /// TextMinLength 0 equal their DefaultValue, so XmlSerializer leaves them out on write and
        /// this constructor restores them on read. FontSize gets no value here, so an absent
        /// FontSize stays null even though its DefaultValue is "12", and a FontSize of "12" is
        /// never written.
        /// </summary>
        public UiControl()
        {
            TextMinLength = DefaultTextMinLength;
            TextMaxLength = DefaultTextMaxLength;
            Orientation = Orientation.Vertical;
            Min = DefaultMinValue;
            Max = DefaultMaxValue;
        }

        [XmlAttribute]
        public int ParameterId { get; set; }

        [XmlAttribute]
        public string Label { get; set; }

        [XmlAttribute]
        public string List { get; set; }

        [XmlAttribute]
        public string ParameterType { get; set; }

        [XmlAttribute]
        public string Collection { get; set; }

        [XmlAttribute]
        public string SourceBindToList { get; set; }
        
        [XmlAttribute]
        public string Series { get; set; }

        [XmlAttribute]
        public string GroupName { get; set; }

        /// <summary>
        /// Child elements are matched by name: &lt;NumberInput&gt; becomes a NumberInput, and
        /// &lt;EcoCalculator&gt; becomes a CalculatorModel. On writing, each item's runtime type
        /// selects its element name. A new subtype therefore needs a line here, in
        /// ViewConfigurationBase.UiControls and in TableControlColumn.UiControls to appear in each
        /// of those places.
        /// </summary>
        [XmlElement(ElementName = nameof(UiControl), Type = typeof(UiControl))]
        [XmlElement(ElementName = nameof(UiControls.Collection), Type = typeof(UiControls.Collection))]
        [XmlElement(ElementName = nameof(UiControls.GroupBox), Type = typeof(UiControls.GroupBox))]
        [XmlElement(ElementName = nameof(UiControls.PrioritySwitch), Type = typeof(UiControls.PrioritySwitch))]
        [XmlElement(ElementName = nameof(UiControls.TableLabel), Type = typeof(UiControls.TableLabel))]
        [XmlElement(ElementName = nameof(UiControls.CustomIoTable), Type = typeof(UiControls.CustomIoTable))]
        [XmlElement(ElementName = nameof(UiControls.FileTransfer), Type = typeof(UiControls.FileTransfer))]
        [XmlElement(ElementName = nameof(UiControls.Group), Type = typeof(UiControls.Group))]
        [XmlElement(ElementName = nameof(UiControls.TextBoxMasked), Type = typeof(UiControls.TextBoxMasked))]
        [XmlElement(ElementName = nameof(UiControls.TextBoxDomain), Type = typeof(UiControls.TextBoxDomain))]
        [XmlElement(ElementName = nameof(UiControls.BitMask), Type = typeof(UiControls.BitMask))]
        [XmlElement(ElementName = nameof(UiControls.DropDownList), Type = typeof(UiControls.DropDownList))]
        [XmlElement(ElementName = nameof(UiControls.List), Type = typeof(UiControls.List))]
        [XmlElement(ElementName = nameof(UiControls.Lls), Type = typeof(UiControls.Lls))]
        [XmlElement(ElementName = nameof(UiControls.NumberInput), Type = typeof(UiControls.NumberInput))]
        [XmlElement(ElementName = nameof(UiControls.Mac), Type = typeof(UiControls.Mac))]
        [XmlElement(ElementName = nameof(UiControls.Pin), Type = typeof(UiControls.Pin))]
        [XmlElement(ElementName = nameof(UiControls.TextBox), Type = typeof(UiControls.TextBox))]
        [XmlElement(ElementName = nameof(UiControls.TabGroup), Type = typeof(UiControls.TabGroup))]
        [XmlElement(ElementName = nameof(TableControl), Type = typeof(TableControl))]
        [XmlElement(ElementName = "EcoCalculator", Type = typeof(CalculatorModel))]
        [XmlElement(ElementName = "CustomButton", Type = typeof(ButtonModel))]
        [XmlElement(ElementName = "RangeSlider", Type = typeof(RangeSliderModel))]
        [XmlElement(ElementName = nameof(UiControls.Empty), Type = typeof(UiControls.Empty))]
        [XmlElement(ElementName = nameof(UiControls.AutoScan), Type = typeof(UiControls.AutoScan))]
        [XmlElement(ElementName = nameof(UiControls.CustomIoScenarioCollection), Type = typeof(UiControls.CustomIoScenarioCollection))]
        public ObservableCollection<UiControl> NestedControls { get; set; }

        /// <summary>
        /// A single child named Table. A &lt;TableControl&gt; element goes into NestedControls
        /// instead.
        /// </summary>
        [XmlElement("Table")]
        public TableControl NestedTable { get; set; }

        /// <summary>
        /// With no DefaultValue, Min and Max are always written, so an unset bound appears in
        /// output as the full decimal extreme.
        /// </summary>
        [XmlAttribute]
        public decimal Min { get; set; }

        [XmlAttribute]
        public decimal Max { get; set; }

        /// <summary>
        /// The getter substitutes 1 whenever the stored value is within 1E-12 of zero. A missing
        /// Increment attribute therefore reads as 1 and is written back as Increment="1". A value
        /// of 0.5 passes through unchanged, and so does -0.5, because only the magnitude is tested.
        /// </summary>
        [XmlAttribute]
        public double Increment
        {
            //Return 1 if _increment is 0
            get => Math.Abs(_increment) < 1E-12 ? 1 : _increment;
            // Stores through the base Model's SetProperty, unlike the auto-properties around it.
            set => SetProperty(ref _increment, value);
        }

        [XmlAttribute]
        public string Action { get; set; }

        [XmlAttribute]
        public string ActionParameter { get; set; }

        [XmlAttribute]
        public int MinId { get; set; }

        [XmlAttribute]
        public int MaxId { get; set; }

        [XmlAttribute]
        public string Default { get; set; }

        //Control font size
        [XmlAttribute]
        [DefaultValue(DefaultFontSize)]
        public string FontSize { get; set; }

        //Max text length in control
        [XmlAttribute]
        [DefaultValue(DefaultTextMaxLength)]
        public int TextMaxLength { get; set; }

        //Min text length in control
        [XmlAttribute]
        [DefaultValue(DefaultTextMinLength)]
        public int TextMinLength { get; set; }

        // label optional
        [XmlAttribute]
        public bool Optional { get; set; }

        [XmlAttribute]
        public TextWrapping TextWrap
        {
            // Whichever TextWrapping member has value zero is reported as NoWrap, so both an
            // absent attribute and that explicit value read as NoWrap.
            get => _textWrap == default ? TextWrapping.NoWrap : _textWrap;
            set => _textWrap = value;
        }

        [XmlAttribute]
        public Orientation Orientation { get; set; }

        [XmlAttribute]
        public ControlType ControlType { get; set; }

        [XmlAttribute]
        public string Validate { get; set; }

        [XmlAttribute]
        public bool Disabled { get; set; }

        [XmlAttribute]
        public bool ReadOnly { get; set; }

        [XmlAttribute]
        public string TextMask { get; set; }

        [XmlAttribute]
        public string Converter { get; set; }

        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public bool AllowDelete { get; set; }

        [XmlAttribute]
        public TransferType TransferType { get; set; }

        [XmlAttribute]
        public int Connection { get; set; }

        [XmlAttribute]
        public string Service { get; set; }

        [XmlAttribute]
        public string Characteristic { get; set; }

        /// <summary>
        /// These visibility and enable attributes mirror the ones on ViewConfigurationBase, and
        /// both classes implement IVisibilityConfiguration.
        /// </summary>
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
        public int Offset { get; set; }

        [XmlAttribute]
        public string Units { get; set; }

        [XmlAttribute]
        public string CustomIoItemName { get; set; }

        [XmlAttribute]
        public string WikiUrl { get; set; }

        private CollectionConfiguration _collectionConfiguration;
        [XmlElement]
        public CollectionConfiguration CollectionConfiguration
        {
            get => _collectionConfiguration;
            set
            {
                _collectionConfiguration = value;

                // A non-null value always overwrites ParameterType, even with a null
                // CollectionType. Because attributes are read before elements, a
                // <CollectionConfiguration> child wins over a ParameterType attribute. Setting
                // null leaves ParameterType as it is.
                if (value != null)
                {
                    ParameterType = value.CollectionType;
                }
            }
        }
        private ListConfiguration _listConfiguration;

        [XmlElement]
        public ListConfiguration ListConfiguration
        {
            get => _listConfiguration;
            set
            {
                _listConfiguration = value;

                // ListType only fills an empty ParameterType, so a ParameterType attribute wins
                // here. With both elements present, order matters: if CollectionConfiguration is
                // read first, its type stays. If it is read second, it replaces the ListType.
                if (value != null && string.IsNullOrEmpty(ParameterType))
                {
                    ParameterType = value.ListType;
                }
            }
        }

        /// <summary>
        /// The same CalculatorModel type as the EcoCalculator entry in NestedControls, but stored
        /// as a single Calculator child.
        /// </summary>
        [XmlElement]
        public CalculatorModel Calculator { get; set; }

        [XmlAttribute]
        public string VisibilityDependOn { get; set; }

        [XmlElement]
        public RangeSliderModel Slider { get; set; }

        [XmlAttribute]
        public int StartId { get; set; }

        [XmlAttribute]
        public int ButtonsInRow { get; set; }

        [XmlAttribute]
        public bool LabelDockTop { get; set; }
        
        [XmlAttribute]
        public int RightMargin { get; set; }

        /// <summary>
        /// After a read, Min equal to DefaultMinValue means either that no Min attribute was given
        /// or that decimal.MinValue was written explicitly.
        /// </summary>
        public const decimal DefaultMinValue = decimal.MinValue;
        public const decimal DefaultMaxValue = decimal.MaxValue;
        
        /// <summary>
        /// Raw Increment value, including the 0 that the getter hides.
        /// </summary>
        private double _increment;
        private TextWrapping _textWrap;

        /// <summary>
        /// These lengths feed both the constructor and the DefaultValue attributes, which keeps
        /// reading and writing in step. DefaultFontSize feeds only DefaultValue.
        /// </summary>
        private const int DefaultTextMaxLength = 160;
        private const int DefaultTextMinLength = 0;
        private const string DefaultFontSize = "12";
    }
}
