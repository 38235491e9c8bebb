namespace TachoFile.Model.Vu;

/// <summary>
/// Grouped contents of the VU Events & Faults data block.
/// </summary>
public sealed record VuEventsAndFaults(
    IReadOnlyList<VuEventRecord> Events,
    IReadOnlyList<VuEventRecord> Faults,
    VuOverSpeedingControlData OverSpeedingControl,
    IReadOnlyList<VuOverSpeedingEventRecord> OverSpeedingEvents,
    IReadOnlyList<VuTimeAdjustmentRecord> TimeAdjustments,
    IReadOnlyList<VuPowerSupplyInterruptionRecord> PowerSupplyInterruptions);
