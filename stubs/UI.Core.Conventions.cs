// Stand-in for UI.Core.Conventions: the enums that describe a device and its configuration.
using System;

namespace UI.Core.Conventions
{
    public enum ConfigurationType
    {
        None,
        Device,
        Offline,
        Template
    }

    /// <summary>
    /// What the device's status protocol offers.
    /// </summary>
    [Flags]
    public enum StatusProtocolFeatures : ulong
    {
        None = 0,
        LogInList = 1 << 0,
        BleModule = 1 << 1,
        FileManagement = 1 << 2,
        Documentation_V_02_30_01 = 1 << 3
    }

    /// <summary>
    /// The groups of extended status data an I/O view's hexadecimal command mask selects.
    /// </summary>
    [Flags]
    public enum ExtendedStatusDataGroup
    {
        None = 0,
        Fms = 1 << 0,
        Tachograph = 1 << 1
    }

    /// <summary>
    /// What a menu item's page needs: nothing, the device's hardware, or a connected device.
    /// </summary>
    public enum DependOn
    {
        None,
        Hardware,
        Device
    }

    /// <summary>
    /// What the device reports beyond its configuration.
    /// </summary>
    [Flags]
    public enum DeviceFeatures
    {
        None = 0,
        InternalStatuses = 1 << 0
    }
}
