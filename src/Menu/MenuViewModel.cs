/*
 * Holds the generated side menu and keeps exactly one visible page selected. Clicks arrive through
 * OnItemClickCommand with a caption string. A click is refused while the current page reports
 * errors. Otherwise every item is deselected, the item whose DefaultCaption matches is selected,
 * and SelectedMenuItemChanged is raised. DisableDeviceDependent hides device-bound items and then
 * reselects through the same click path.
 */
using FMB.Configurator.Events;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Teltonika.WPF.Base;
using UI.Core.Communication.Events;
using UI.Core.Communication.Events.Notification;
using UI.Core.Conventions;
using UI.Core.Controls;
using UI.Core.EventMessenger;

namespace FMB.Configurator.Menu
{
	public class MenuViewModel : ViewModel
	{
		/// <summary>
		/// Initialised with an empty delegate so the event can be raised without a null check, even
		/// when nothing has subscribed.
		/// </summary>
		public event SelectedMenuEventHandler SelectedMenuItemChanged = delegate { };


		private RelayCommand<string> _onItemClickCommand;

		private ObservableCollection<MenuItem> _generatedMenuItems;

		public MenuViewModel()
		{
			GeneratedMenuItems = new ObservableCollection<MenuItem>();

			OnItemClickCommand = new RelayCommand<string>(OnItemClick);
		}

		private void OnItemClick(string parameter)
		{
			var selected = GeneratedMenuItems.FirstOrDefault(x => x.IsSelected);

			// The currently selected page's validation errors block navigation, so the user stays
			// on a page until its invalid values are corrected.
			if(selected != null && selected.ViewModel.HasErrors)
			{
				Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Invalid values are set"));
				return;
			}

			// Every item is deselected before the lookup. An unknown caption therefore leaves
			// nothing selected and raises no event.
			GeneratedMenuItems.ToList().ForEach(item => item.IsSelected = false);

			// Caption matching is ordinal and case-sensitive, so "Gps" does not match "GPS".
			var menuItem = GeneratedMenuItems.FirstOrDefault(x => string.Equals(x.DefaultCaption, parameter, StringComparison.Ordinal));

			if (menuItem != null)
			{
				menuItem.IsSelected = true;

				SelectedMenuItemChanged(this, new SelectedMenuEventArgs(menuItem, MenuType.Generated));
			}

			
		}
		public RelayCommand<string> OnItemClickCommand
		{
			get => _onItemClickCommand;
			set => SetProperty(ref _onItemClickCommand, value);
		}

		public ObservableCollection<MenuItem> GeneratedMenuItems
		{
			get => _generatedMenuItems;
			set => SetProperty(ref _generatedMenuItems, value);
		}

		public void AddMenuItem(MenuItem menuItem)
		{
			GeneratedMenuItems.Add(menuItem);
		}

		public void DisableDeviceDependent()
		{
			foreach (var menuItem in GeneratedMenuItems)
			{
				if (menuItem.DependOn == DependOn.Device)
				{
					menuItem.Visibility = System.Windows.Visibility.Collapsed;
					// Deselecting here means the error check in OnItemClick no longer sees a
					// hidden device page as selected, so its errors cannot block the reselection
					// below.
					menuItem.IsSelected = false;
				}
			}

			SelectFirstVisibleItem();
		}

		public void SelectFirstVisibleItem()
		{
			// When every item is collapsed, or the list is empty, nothing is clicked and the
			// current selection is left as it is.
			var firstItem = GeneratedMenuItems.FirstOrDefault(x => x.Visibility == System.Windows.Visibility.Visible);

			if (firstItem != null)
			{
				OnItemClick(firstItem.DefaultCaption);
			}

		}

		public void ResetGeneratedMenu()
		{
			GeneratedMenuItems.Clear();
		}

	}
}
