// Stand-in for UI.Core.Factory: the dynamic properties that hold the parameters' values, the
// vault that keeps them by parameter id, and the controls built from the configuration's control
// descriptions (their plainest templates are in Themes/Generic.xaml), among them the table that
// asks for the presets dialog. The properties and the vault use no WPF type; a control keeps its
// Visibility as a number, so only the Visibility accessors need WPF.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using Configuration.Generator.Shared.XmlModels;
using FMB.Portation;
using Teltonika.WPF.Base;
using Teltonika.Wpf.Localization;
using UI.Core.Communication.Events.Presets;
using UI.Core.EventMessenger;
using UI.Core.Factory.DynamicProperties;
using UI.Core.Helpers.Enums;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace UI.Core.Factory
{
    /// <summary>
    /// The dynamic properties of the open configuration, by parameter id.
    /// </summary>
    public class PropertyVault
    {
        private readonly Dictionary<int, DynamicPropertyBase> _properties = new Dictionary<int, DynamicPropertyBase>();
        private readonly Dictionary<int, string> _openedValues = new Dictionary<int, string>();

        public static PropertyVault Default { get; } = new PropertyVault();

        /// <summary>
        /// A property with the id of one already kept takes its place. The first property added
        /// for a parameter of an opened file takes the file's value.
        /// </summary>
        public void Add(DynamicPropertyBase property)
        {
            lock (_properties)
            {
                _properties[property.Id] = property;
                if (_openedValues.TryGetValue(property.Id, out var value))
                {
                    _openedValues.Remove(property.Id);
                    property.Value = value;
                }
            }
        }

        /// <summary>
        /// Gives the opened file's values to the properties kept, and keeps them for the properties
        /// of the configuration's controls, which are built after the file is opened.
        /// </summary>
        public void SetProperties(ConfigurationPortation configuration)
        {
            lock (_properties)
            {
                _openedValues.Clear();
                foreach (var parameter in configuration.Parameters)
                {
                    _openedValues[parameter.Id] = parameter.Value;
                    if (_properties.TryGetValue(parameter.Id, out var property))
                    {
                        property.Value = parameter.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the values of the properties kept under the ids; other ids are skipped.
        /// </summary>
        public void UpdateVault(Dictionary<int, object> values)
        {
            foreach (var value in values)
            {
                DynamicPropertyBase property;
                lock (_properties)
                {
                    _properties.TryGetValue(value.Key, out property);
                }

                if (property != null)
                {
                    property.Value = value.Value;
                }
            }
        }

        /// <summary>
        /// Assigns the configuration's rules between parameters once every page is built. A rule
        /// holds nothing in this stand-in, so there is nothing to apply.
        /// </summary>
        public void AssignRules(List<Rule> rules)
        {
        }

        /// <summary>
        /// Publishes every property's value, so that the bindings made after a value was set
        /// show it.
        /// </summary>
        public void CommitAll()
        {
            List<DynamicPropertyBase> properties;
            lock (_properties)
            {
                properties = _properties.Values.ToList();
            }

            properties.ForEach(property => Messenger.Instance.Publish(property.Id, property.Value));
        }
    }
}

namespace UI.Core.Factory.DynamicProperties
{
    /// <summary>
    /// One parameter's value, of the given type: a value set in another form (a text, another
    /// number type) is converted to it, and each new value is published to the Messenger's
    /// property bindings on the parameter.
    /// </summary>
    public class DynamicPropertyBase : Model
    {
        private object _value;

        public DynamicPropertyBase(Type valueType)
        {
            ValueType = valueType;
        }

        public int Id { get; set; }

        public Type ValueType { get; }

        public object DefaultValue { get; set; }

        public object Value
        {
            get => _value;
            set
            {
                if (SetProperty(ref _value, value == null ? null : Convert.ChangeType(value, ValueType, CultureInfo.InvariantCulture)))
                {
                    Messenger.Instance.Publish(Id, _value);
                }
            }
        }

        public void ResetToDefault()
        {
            Value = DefaultValue;
        }

        public object GetValue()
        {
            return Value;
        }
    }

    /// <summary>
    /// A text value of at most MaxLength characters, the limit its text box keeps.
    /// </summary>
    public class StringDynamicProperty : DynamicPropertyBase
    {
        public StringDynamicProperty(int maxLength) : base(typeof(string))
        {
            MaxLength = maxLength;
        }

        public int MaxLength { get; }
    }
}

namespace UI.Core.Factory.Controls
{
    /// <summary>
    /// A control of a page: its label, its parameter's property, and the visibility and
    /// disabled state that the visibility rules set.
    /// </summary>
    public abstract class ControlBase : Model, UI.Core.Localization.ILocalizable
    {
        private readonly UiControl _uiControl;
        private int _visibility;
        private bool _disabled;

        protected ControlBase()
        {
        }

        /// <summary>
        /// Makes the parameter's property, at its default value, and puts it into the vault.
        /// </summary>
        protected ControlBase(UiControl uiControl, Type valueType)
        {
            _uiControl = uiControl;
            Label = uiControl.Label;
            Property = new DynamicPropertyBase(valueType) { Id = uiControl.ParameterId };
            Property.DefaultValue = uiControl.DefaultValue ?? (valueType.IsValueType ? Activator.CreateInstance(valueType) : "");
            Property.ResetToDefault();
            PropertyVault.Default.Add(Property);
        }

        public string Label { get; protected set; }

        public DynamicPropertyBase Property { get; }

        /// <summary>
        /// Kept as the number of the System.Windows.Visibility value.
        /// </summary>
        public Visibility Visibility
        {
            get => (Visibility)_visibility;
            set => SetProperty(ref _visibility, (int)value);
        }

        public bool Disabled
        {
            get => _disabled;
            set => SetProperty(ref _disabled, value);
        }

        /// <summary>
        /// A numeric value outside the control's range is an error.
        /// </summary>
        public virtual bool HasErrors
        {
            get
            {
                if (Property?.Value == null || Property.ValueType == typeof(string))
                {
                    return false;
                }

                var value = Convert.ToDouble(Property.Value, CultureInfo.InvariantCulture);
                return value < _uiControl.Min || value > _uiControl.Max;
            }
        }

        public void UpdateValue(object value)
        {
            Property.Value = value;
        }

        public object GetModelValue()
        {
            return Property.Value;
        }

        public void ResetToDefault()
        {
            Property.ResetToDefault();
        }

        /// <summary>
        /// The tooltip is the translation of "tooltip.id", else the label, with the parameter's id.
        /// </summary>
        public string TooltipLocalizationKey => "tooltip." + Property?.Id;

        public string UnlocalizedValue => Label;

        public string[] Params => Property == null ? null : new[] { Property.Id.ToString(CultureInfo.InvariantCulture) };
    }

    /// <summary>
    /// A text with no parameter.
    /// </summary>
    public class LabelControl : ControlBase
    {
        public LabelControl(string label)
        {
            Label = label;
        }

        /// <summary>
        /// The text is the translation of "group.key", else the given text.
        /// </summary>
        public static LabelControl Create(string group, string key, string text)
        {
            return new LabelControl(LanguageDictionary.Current.Translate(group + "." + key, null, text));
        }
    }

    public class TextBoxControl : ControlBase
    {
        public TextBoxControl(UiControl uiControl) : base(uiControl, typeof(string))
        {
        }
    }

    public class IntegerUpDownControl : ControlBase
    {
        public IntegerUpDownControl(UiControl uiControl) : base(uiControl, typeof(int))
        {
        }

        public static IntegerUpDownControl Create(UiControl uiControl)
        {
            return new IntegerUpDownControl(uiControl);
        }
    }

    public class DoubleUpDownControl : ControlBase
    {
        public DoubleUpDownControl(UiControl uiControl) : base(uiControl, typeof(double))
        {
        }
    }

    /// <summary>
    /// A choice among numbered states.
    /// </summary>
    public class StateSwitchControl : ControlBase
    {
        public StateSwitchControl(UiControl uiControl) : base(uiControl, typeof(int))
        {
        }
    }

    /// <summary>
    /// A choice among numbered items.
    /// </summary>
    public class ComboBoxControl : ControlBase
    {
        public ComboBoxControl(UiControl uiControl) : base(uiControl, typeof(int))
        {
        }
    }

    public static class Generators
    {
        /// <summary>
        /// One control per description, each followed by the controls of its nested descriptions.
        /// </summary>
        public static ObservableCollection<ControlBase> GenerateControls(IEnumerable<UiControl> uiControls)
        {
            var controls = new ObservableCollection<ControlBase>();
            foreach (var uiControl in uiControls)
            {
                controls.Add(GenerateControl(uiControl));
                foreach (var nestedControl in GenerateControls(uiControl.NestedControls))
                {
                    controls.Add(nestedControl);
                }
            }

            return controls;
        }

        /// <summary>
        /// The control of the parameter, or null when none edits it.
        /// </summary>
        public static ControlBase FindControl(this IEnumerable<ControlBase> controls, int parameterId)
        {
            return controls.FirstOrDefault(x => x.Property != null && x.Property.Id == parameterId);
        }

        internal static ControlBase GenerateControl(UiControl uiControl)
        {
            if (uiControl is TableUiControl tableUiControl)
            {
                return new TableControl(tableUiControl);
            }

            switch (uiControl.ControlType)
            {
                case UiControlType.IntegerUpDown:
                    return new IntegerUpDownControl(uiControl);
                case UiControlType.DoubleUpDown:
                    return new DoubleUpDownControl(uiControl);
                case UiControlType.StateSwitch:
                    return new StateSwitchControl(uiControl);
                case UiControlType.ComboBox:
                    return new ComboBoxControl(uiControl);
                case UiControlType.Label:
                    return new LabelControl(uiControl.Label);
                default:
                    return new TextBoxControl(uiControl);
            }
        }
    }

    /// <summary>
    /// A table's label cell: a text with no parameter, left out of presets.
    /// </summary>
    public class TableLabelControl : ControlBase
    {
        public TableLabelControl(string label)
        {
            Label = label;
        }
    }

    /// <summary>
    /// A table of label cells and controls, row by row. Its commands ask for the presets dialog,
    /// to save its values as a preset of its id or to load one into it.
    /// </summary>
    public class TableControl : ControlBase
    {
        public TableControl(TableUiControl tableUiControl)
        {
            Label = tableUiControl.Label;
            PresetId = tableUiControl.PresetId;
            TableData = new System.Data.DataTable();
            for (var column = 0; column < tableUiControl.Rows.Max(x => x.Cells.Count); column++)
            {
                TableData.Columns.Add(null, typeof(object));
            }

            foreach (var row in tableUiControl.Rows)
            {
                TableData.Rows.Add(row.Cells.Select(cell => cell is UiControl uiControl ? Generators.GenerateControl(uiControl) : new TableLabelControl((string)cell)).ToArray<object>());
            }

            SavePresetCommand = new RelayCommand(() => Messenger.Instance.Send(new PresetsMessageEventArgs(PresetNotification.Save, PresetId, TableData)));
            LoadPresetCommand = new RelayCommand(() => Messenger.Instance.Send(new PresetsMessageEventArgs(PresetNotification.Load, PresetId, TableData)));
        }

        public int PresetId { get; }

        public System.Data.DataTable TableData { get; }

        /// <summary>
        /// A control cell with an error is the table's error.
        /// </summary>
        public override bool HasErrors => TableData.Rows.Cast<System.Data.DataRow>().SelectMany(x => x.ItemArray).OfType<ControlBase>().Any(x => x.HasErrors);

        public RelayCommand SavePresetCommand { get; }

        public RelayCommand LoadPresetCommand { get; }
    }

    /// <summary>
    /// A list of items; its tooltip shows no parameter id.
    /// </summary>
    public class ListControl : ControlBase
    {
    }
}
