/*
 * Value records for an activity change at a time of day, and for what occupies both card slots.
 */
namespace TachoFile.Model;

public readonly record struct ActivityChange(
    System.TimeSpan TimeOfDay,
    DriverActivityValue Activity,
    CardSlot Slot,
    bool Crew,
    bool CardInserted,
    ushort RawValue);

public readonly record struct CardSlotsStatus(CardSlotOccupant DriverSlot, CardSlotOccupant CoDriverSlot);
