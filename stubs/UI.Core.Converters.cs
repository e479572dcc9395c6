// Stand-in for UI.Core.Converters: the converters of the visibility rules, which turn a
// parameter's value into a control's Visibility or Disabled state.
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace UI.Core.Converters
{
    /// <summary>
    /// Turns a parameter's value into a control's state by whether the value is among the rule's
    /// comma-separated values.
    /// </summary>
    public abstract class DependencyConverter<TValue>
    {
        public TValue Convert(object value, string values)
        {
            var text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert(values.Split(',').Any(x => string.Equals(x.Trim(), text, StringComparison.Ordinal)));
        }

        protected abstract TValue Convert(bool valueMatches);
    }

    public class ControlVisibilityConverter : DependencyConverter<Visibility>
    {
        protected override Visibility Convert(bool valueMatches) => valueMatches ? Visibility.Visible : Visibility.Collapsed;
    }

    public class ControlInvisibilityConverter : DependencyConverter<Visibility>
    {
        protected override Visibility Convert(bool valueMatches) => valueMatches ? Visibility.Collapsed : Visibility.Visible;
    }

    /// <summary>
    /// Gives the Disabled state: enabled only on the listed values.
    /// </summary>
    public class EnableControlConverter : DependencyConverter<bool>
    {
        protected override bool Convert(bool valueMatches) => !valueMatches;
    }

    /// <summary>
    /// Gives the Disabled state: disabled on the listed values.
    /// </summary>
    public class DisableControlConverter : DependencyConverter<bool>
    {
        protected override bool Convert(bool valueMatches) => valueMatches;
    }
}
