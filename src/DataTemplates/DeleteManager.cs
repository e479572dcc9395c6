/*
 * Attached property that, when set to true on a FrameworkElement, makes the Delete key reset the
 * selected data grid cells behind a RowNumberedTextBox to their defaults. OnIsEnabledChanged adds
 * or removes one shared static KeyUp handler. OnKeyUp goes from the event source to its
 * DataGridElement and calls ResetToDefault on each selected cell item that is a
 * DynamicPropertyBase.
 */
using System.Windows;
using System.Windows.Input;
using Teltonika.WPF.Base.UserControls.RowNumberedTextBox;
using UI.Core.Factory.DynamicProperties;

namespace FMB.Configurator.DataTemplates
{
	public static class DeleteManager
	{
		public static readonly DependencyProperty IsEnabledProperty =
			DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
				typeof(DeleteManager), new FrameworkPropertyMetadata(false, OnIsEnabledChanged));

		public static bool GetIsEnabled(DependencyObject d)
		{
			return (bool)d.GetValue(IsEnabledProperty);
		}

		public static void SetIsEnabled(DependencyObject d, bool value)
		{
			d.SetValue(IsEnabledProperty, value);
		}

		private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var control = d as FrameworkElement;
			if (control == null)
			{
				return;
			}

			// A value that is not a bool counts as false, so clearing the property still unhooks
			// the handler.
			var oldValue = e.OldValue is bool && (bool)e.OldValue;
			var newValue = e.NewValue is bool && (bool)e.NewValue;
			if (oldValue == newValue)
			{
				return;
			}

			if (oldValue)
			{
				control.KeyUp -= KeyUpHandler;
			}

			if (newValue)
			{
				control.KeyUp += KeyUpHandler;
			}
		}

		/// <summary>
		/// One cached delegate, so -= removes the same delegate that += added.
		/// </summary>
		private static readonly KeyEventHandler KeyUpHandler = OnKeyUp;

		private static void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Delete)
			{
				return;
			}

			// Only KeyUp events whose Source is a RowNumberedTextBox with a grid do anything; all
			// others are ignored.
			var rowNumbered = e.Source as RowNumberedTextBox;
			var dataGrid = rowNumbered?.DataGridElement;
			if (dataGrid != null)
			{
				if (dataGrid.CurrentItem == null)
				{
					return;
				}

				var selectedCells = dataGrid.SelectedCells;
				if (selectedCells.Count == 0)
				{
					return;
				}

				// Dispatcher processing is suspended while the resets run and is enabled again
				// when the returned object is disposed.
				using (e.InputSource.Dispatcher.DisableProcessing())
				{
					foreach (var dataGridCellInfo in selectedCells)
					{
						var ioItem = dataGridCellInfo.Item as DynamicPropertyBase;
						if (ioItem == null)
						{
							continue;
						}

						ioItem.ResetToDefault();
					}
				}
			}
		}
	}
}
