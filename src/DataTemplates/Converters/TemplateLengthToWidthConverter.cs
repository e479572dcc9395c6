/*
 * One-way WPF converter that turns a character count into a pixel width. Null input, non-integer
 * input, 16 and 160 all give 150. Any other integer n gives n * 9 + 40, so 20 becomes 220.
 * Converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FMB.Configurator.DataTemplates.Converters
{
	public class TemplateLengthToWidthConverter : IValueConverter
	{
#region Constants

		private const int CharWidth = 9;
		private const int ControlBorderWidth = 40;
		private const int DefaultControlWidth = 150;
		private const int DefaultControlCharAmount = 16;
		/// <summary>
		/// Character count that marks the length as not set, so it gets the default width.
		/// </summary>
		private const int NotSetControlCharAmount = 160;

#endregion

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return DefaultControlWidth;
			}

			var stringResult = value.ToString();
			int result;
			if (!int.TryParse(stringResult, out result))
			{
				return DefaultControlWidth;
			}

			result = int.Parse(stringResult);
			// Same result for NotSet and DefaultControl width because 
			// if it's not set, then we use default.
			if (result.Equals(DefaultControlCharAmount) || result.Equals(NotSetControlCharAmount))
			{
				return DefaultControlWidth;
			}

			// Each character adds 9 pixels on top of 40 for the border, so 30 gives 310.
			return result * CharWidth + ControlBorderWidth;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
