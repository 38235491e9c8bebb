// Stand-in for the DigiVu download device SDK (namespace Tachosys.digiDevice), which no registry
// serves: the download settings of the device, as the client reads and writes them. The device
// keeps them in its settings file. Written from the client's calls only.
using Tachosys.System;

namespace Tachosys.digiDevice;

/// <summary>The device settings; the client reaches them by property name.</summary>
public class DeviceConfiguration
{
    /// <summary>Null on a device that takes VUDownloadOptions and ExtendedOptions instead.</summary>
    public DownloadControl? DownloadControl { get; set; } = new();
    public StandardDownloadProfile StandardDownloadProfile { get; set; } = new();
    public DateRange DateRange { get; set; } = new();
    public ExtendedOptions ExtendedOptions { get; set; }
}

/// <summary>What a download takes: the vehicle unit, the driver card, special data.</summary>
public class DownloadControl
{
    public Bit Standard { get; set; }
    public Bit DriverCard { get; set; }
    public Bit Special { get; set; }
}

public class StandardDownloadProfile
{
    public VUDownloadOptions.TREP02 Trep02 { get; set; }
    /// <summary>The record codes (VUDownloadOptions.TREP) to download, unused slots 0.</summary>
    public byte[] TREPs { get; set; } = new byte[4];
}

public class DateRange
{
    public TimeReal Start { get; set; } = TimeReal.MinValue;
    public TimeReal End { get; set; } = TimeReal.MaxValue;
}

[Flags]
public enum ExtendedOptions
{
    CardDownloadApproved = 1,
    SkipMotionSensorTest = 2,
}

public class VUDownloadOptions
{
    /// <summary>Which activity days a download takes; any other value is a number of days.</summary>
    public enum TREP02 : byte
    {
        NO = 0,
        CR_SINCE_LAST_DOWNLOAD = 0xFC,
        VDO_SINCE_LAST_DOWNLOAD = 0xFD,
        DATE_RANGE = 0xFE,
        ALL = 0xFF,
    }

    /// <summary>Vehicle unit record codes.</summary>
    public enum TREP : byte
    {
        EVENTSANDFAULTS = 0x03,
        SPECIFICCONDITIONS = 0x04,
        TECHNICALDATA = 0x05,
    }

    public class CustomProfile
    {
        public TREP02 TREP02 { get; set; }
        public Bit TREP03 { get; set; }
        public Bit TREP04 { get; set; }
        public Bit TREP05 { get; set; }
    }

    public CustomProfile Custom { get; set; } = new();
    public DateRange DownloadDateRange { get; set; } = new();
}
