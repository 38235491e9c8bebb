using System;
using System.Linq;
using Tachosys.digiDevice;

namespace TMClientWPF.Models.VU
{
    public enum VUDeviceFileType
    {
        Unknown,
        DriverCard,
        VehicleUnit,
    }

    /// <summary>
    /// A file held on a VU download device: what it is, whose it is and which parts it holds.
    /// </summary>
    public abstract class VUDeviceBaseFile
    {
        protected string? friendlyName;
        protected VUDeviceFileType fileType;
        protected bool drivercard;
        protected bool overview;
        protected bool eventsFaults;
        protected internal bool speed;
        protected bool technical;
        protected bool vdoAdditional;

        public DateTime? DownloadDate { get; set; }
        public bool Overview => overview;
        public bool EventsFaults => eventsFaults;
        public bool Technical => technical;
        public bool VDOAdditional => vdoAdditional;

        public abstract string CardVINNumber { get; }
        public abstract DateTime LastActivity { get; }
        public abstract bool Archived { get; }
    }

    /// <summary>
    /// Whether a download device is attached, as last checked.
    /// </summary>
    public class VUDevice
    {
        public bool DeviceConnected { get; private set; }

        public bool CheckVUDeviceConnected()
        {
            DeviceConnected = DeviceManager.Devices.Any();
            return DeviceConnected;
        }
    }
}
