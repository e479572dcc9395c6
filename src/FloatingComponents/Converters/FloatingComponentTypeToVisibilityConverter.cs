/*
 * Maps a floating component type to the Visibility of the floating panel, so the panel shows only
 * while Info, Language, Help or Settings is selected; null, None and any other value collapse it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.Events;

namespace FMB.Configurator.FloatingComponents.Converters
{
	/// <summary>
	/// Floating component type to floating component Visibility value converter.
	/// Value is a component type.
	/// </summary>
	public class FloatingComponentTypeToVisibilityConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
		    if (value == null) return Visibility.Collapsed;

		    // A non-null value that is not of this enum type, such as a string, throws
		    // InvalidCastException here instead of collapsing.
		    var type = (FloatingComponentType)value;

		    switch (type)
			{
				case FloatingComponentType.Info:
				    return Visibility.Visible;
				case FloatingComponentType.Language:
				    return Visibility.Visible;
                case FloatingComponentType.Help:
                    return Visibility.Visible;
                case FloatingComponentType.Settings:
                    return Visibility.Visible;
                default:
					return Visibility.Collapsed;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
