/*
 * Picks a WPF data template for each item: a ConnectedDevice whose Imei equals "offline" in any
 * letter case gets OfflineDatatemplate, any other ConnectedDevice gets DeviceDatatemplate, and
 * every other item falls back to the base selector.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using UI.Core.Device;

namespace FMB.Configurator.ConfiguratorWizard.Views
{
  public class ConfiguratorWizardHomeDatatemplateSelector : DataTemplateSelector
  {
    /// <inheritdoc cref="DataTemplateSelector" />
    public override DataTemplate SelectTemplate( object item, DependencyObject container )
    {
      switch( item )
      {
        case ConnectedDevice connectedDevice:
          // A null Imei compares unequal here, so such a device gets DeviceDatatemplate.
          return String.Equals( connectedDevice.Imei, "offline", StringComparison.OrdinalIgnoreCase ) ?
            OfflineDatatemplate : DeviceDatatemplate;

        default:
          return base.SelectTemplate( item, container );
      }
    }

    public DataTemplate DeviceDatatemplate { get; set; }
    public DataTemplate OfflineDatatemplate { get; set; }
  }
}
