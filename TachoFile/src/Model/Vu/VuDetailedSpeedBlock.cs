namespace TachoFile.Model.Vu;

/// <summary>
/// One minute's worth of speed samples.
/// </summary>
public sealed record VuDetailedSpeedBlock(
    DateTime? MinuteStart,
    byte[] SpeedsKmh);
