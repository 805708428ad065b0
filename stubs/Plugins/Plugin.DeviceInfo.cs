// Stand-in for Xam.Plugin.DeviceInfo, which NuGet does not serve: GenerateAppId gives a new GUID.
using System;

namespace Plugin.DeviceInfo
{
    public class DeviceInfo
    {
        public string GenerateAppId() => Guid.NewGuid().ToString();
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }
}
