using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Tachosys.digiDevice;

namespace TMClientWPF.Service
{
    /// <summary>
    /// The client's handle on one attached DigiVu: its directory as last read, and its settings by
    /// name. A null device gives a null directory.
    /// </summary>
    public class TachosysDevice
    {
        public Device? DigiDevice { get; private set; }
        public List<DirectoryListItem>? DeviceDirectoryList { get; private set; }

        public TachosysDevice(Device? device)
        {
            DigiDevice = device;
            ReloadDigiDeviceDetails();
        }

        /// <summary>
        /// Re-reads the directory from the device.
        /// </summary>
        public void ReloadDigiDeviceDetails()
        {
            DeviceDirectoryList = DigiDevice?.DirectoryList.ToList();
        }

        /// <summary>
        /// Reads a named setting from the device configuration; an unknown name gives default(T).
        /// </summary>
        public T DeviceConfigurationGet<T>(string settingName)
        {
            DeviceConfiguration config = DigiDevice.DeviceConfiguration;
            PropertyInfo? property = config.GetType().GetProperty(settingName);
            if (property != null)
            {
                return (T)property.GetValue(config, null);
            }
            return default(T);
        }

        public void UpdateDeviceConfig(VUDownloadOptions options)
        {
            DigiDevice.VUDownloadOptions = options;
        }

        /// <summary>
        /// Waits up to timeoutSeconds for the device with this serial number to be attached again,
        /// then holds that device. Throws TimeoutException when it does not come back.
        /// </summary>
        public void WaitForReboot(int timeoutSeconds)
        {
            string serialNumber = DigiDevice.Identity.SerialNumber;
            DateTime until = DateTime.Now.AddSeconds(timeoutSeconds);
            while (true)
            {
                Device? device = DeviceManager.Devices.FirstOrDefault(d => d.Identity.SerialNumber == serialNumber);
                if (device != null)
                {
                    DigiDevice = device;
                    return;
                }
                if (DateTime.Now >= until)
                {
                    throw new TimeoutException($"DigiVu {serialNumber} did not come back within {timeoutSeconds} seconds.");
                }
                Thread.Sleep(1000);
            }
        }
    }
}
