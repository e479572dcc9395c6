/*
 * Drives page selection through the main window's menu model: pages are added as menu items and
 * picked by caption through OnItemClickCommand. Page records its OnChangedInit and OnChangeCleanup
 * calls, showing that a switch initialises the new page and cleans up the old one. A list
 * subscribed to notifications in the constructor, and removed in Dispose, catches the warning
 * given when a page with invalid values is left.
 */
using System;
using System.Collections.Generic;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Dallas;
using FMB.Configurator.Models;
using Teltonika.WPF.Base;
using UI.Core.Communication.Events.Notification;
using UI.Core.Controls;
using UI.Core.EventMessenger;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// Page selection through the main window's menu. The menu's generation and its visibility
    /// rules need WPF's Visibility and do not run here.
    /// </summary>
    [Collection("Global state")]
    public class MenuTests : IDisposable
    {
        private readonly List<MessageNotificationEventArgs> _messages = new List<MessageNotificationEventArgs>();
        /// <summary>
        /// xUnit makes a new instance for each test, so menu items added by one test do not carry
        /// into the next test's main window.
        /// </summary>
        private readonly MainWindowViewModel _mainWindow = new MainWindowViewModel();

        public MenuTests()
        {
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _messages.Add);
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
        }

        /// <summary>
        /// A page that notes when it is shown and left.
        /// </summary>
        private class Page : ViewModel
        {
            public List<string> Calls { get; } = new List<string>();

            public override void OnChangedInit() => Calls.Add("init");

            public override void OnChangeCleanup() => Calls.Add("cleanup");
        }

        private MenuItem Add(string caption, ViewModel page)
        {
            var menuItem = new MenuItem(caption, page);
            _mainWindow.MenuViewModel.AddMenuItem(menuItem);
            return menuItem;
        }

        /// <summary>
        /// The command receives the caption, so captions identify the items.
        /// </summary>
        private void Click(string caption) => _mainWindow.MenuViewModel.OnItemClickCommand.Execute(caption);

        [Fact]
        public void SelectedPageIsShownAndThePageLeftCleansUp()
        {
            var first = new Page();
            var second = new Page();
            var firstItem = Add("System", first);
            var secondItem = Add("GPS", second);

            Click("System");
            Click("GPS");

            Assert.Same(second, _mainWindow.SelectedPage);
            // The first page is cleaned up when GPS is picked; the second page is never left.
            Assert.Equal(new[] { "init", "cleanup" }, first.Calls);
            Assert.Equal(new[] { "init" }, second.Calls);
            Assert.False(firstItem.IsSelected);
            Assert.True(secondItem.IsSelected);
        }

        [Fact]
        public void PageWithErrorsBlocksLeavingIt()
        {
            var dallas = new DallasViewModel();
            // The default -100 lies below Min -55, so the page has an error as soon as its
            // controls are built.
            dallas.CreateControls(new DallasConfiguration
            {
                UiControls = { new UiControl { ParameterId = 63001, ControlType = UiControlType.IntegerUpDown, DefaultValue = "-100", Min = -55, Max = 115 } }
            });
            var dallasItem = Add("Dallas temperature", dallas);
            var other = new Page();
            Add("GPS", other);

            Click("Dallas temperature");
            Click("GPS");

            Assert.Equal("Invalid values are set", Assert.Single(_messages).Message);
            Assert.Same(dallas, _mainWindow.SelectedPage);
            Assert.True(dallasItem.IsSelected);
            // The GPS page is never initialised, since leaving the Dallas page was refused.
            Assert.Empty(other.Calls);
        }
    }
}
