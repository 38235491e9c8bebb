// Stand-in for the DigiVu download device SDK (namespace Tachosys.System), which no registry
// serves: the bit and date values that the client's DigiVu settings use. Written from the
// client's calls only.
namespace Tachosys.System;

/// <summary>One on/off setting of the device.</summary>
public readonly record struct Bit(bool Value)
{
    public static explicit operator Bit(bool value) => new(value);
    public static explicit operator bool(Bit bit) => bit.Value;
}

/// <summary>A device date: whole seconds since 1970-01-01 UTC.</summary>
public readonly record struct TimeReal(uint Seconds)
{
    public static readonly TimeReal MinValue = new(uint.MinValue);
    public static readonly TimeReal MaxValue = new(uint.MaxValue);

    public static explicit operator TimeReal(DateTime time) =>
        new((uint)Math.Clamp((time - DateTime.UnixEpoch).TotalSeconds, uint.MinValue, uint.MaxValue));

    public static explicit operator DateTime(TimeReal time) => DateTime.UnixEpoch.AddSeconds(time.Seconds);
}
