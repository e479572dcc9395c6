/*
 * Shows socket models in a user control whose Sockets dependency property holds an observable
 * collection of SocketsModelBase, so the collection can be bound and its added or removed items
 * reach the view.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;

namespace FMB.Configurator.DeviceInternalStatuses.Sockets
{
    /// <summary>
    /// Interaction logic for SocketsView.xaml
    /// </summary>
    public partial class SocketsView : UserControl
    {
        public SocketsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Registered without metadata, so Sockets stays null until it is set or bound.
        /// </summary>
        public static DependencyProperty SocketsProperty = DependencyProperty.Register("Sockets",typeof(ObservableCollection<SocketsModelBase>)
            , typeof(SocketsView));
        public ObservableCollection<SocketsModelBase> Sockets
        {
            get { return (ObservableCollection<SocketsModelBase>)GetValue(SocketsProperty); }
            set { SetValue(SocketsProperty, value); }
        }
    }
}
