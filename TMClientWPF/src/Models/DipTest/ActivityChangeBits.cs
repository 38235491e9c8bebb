using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace TMClientWPF.Models.DipTest
{
    /// <summary>
    /// Decodes a 16-bit activity-change word from a driver card into a formatted activity entry.
    ///
    /// <para>The raw bit layout:
    ///   <list type="number">
    ///     <item>bit 15 = slot (0 = driver, 1 = co-driver)
    ///       → <see cref="VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.CardSlotNumberCode"/></item>
    ///     <item>bit 14 = crew when bit 13 is 0: 0 = single, 1 = team</item>
    ///     <item>bit 13 = card status: 0 = card inserted → <see cref="CardInserted"/>;
    ///       1 = <see cref="VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.EDrivingCrew.Two"/></item>
    ///     <item>bits 11–12 = activity value (ignored when bit 13 is 1 and bit 14 is 0)
    ///       → <see cref="VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.ActivityTypeCode"/>
    ///       <see cref="VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared.ActivityTypeCode.NoActivity"/></item>
    ///     <item>bits 0–10 = minutes past midnight → formatted "HH:MM"</item>
    ///   </list>
    /// </para>
    /// </summary>
    internal readonly record struct ActivityChangeBits(
        ActivityTypeCode Activity,
        string Time,
        uint TimeMins,
        bool CardInserted,
        EDrivingCrew DrivingCrew,
        CardSlotNumberCode Slot)
    {
        /// <summary>Activity type (DailyDriving / Work / Availability / Rest / NoActivity).</summary>
        public ActivityTypeCode Activity { get; init; } = Activity;

        /// <summary>Activity start time of day, formatted "HH:MM".</summary>
        public string Time { get; init; } = Time;

        /// <summary>Minutes past midnight, as decoded.</summary>
        public uint TimeMins { get; init; } = TimeMins;

        /// <summary>
        /// Card condition flag — true when bit 13 is 0.
        /// </summary>
        public bool CardInserted { get; init; } = CardInserted;

        /// <summary>Decoded driving status/crew — See <see cref="EDrivingCrew"/></summary>
        public EDrivingCrew DrivingCrew { get; init; } = DrivingCrew;

        /// <summary>Slot — See <see cref="CardSlotNumberCode"/></summary>
        public CardSlotNumberCode Slot { get; init; } = Slot;

        /// <summary>
        /// Decodes a 16-bit activity-change word read from a driver-card activity record.
        /// </summary>
        public static ActivityChangeBits FromCardWord(ushort word)
        {
            // The variable named inserted holds bit 14, which is read below as the crew flag. Card
            // presence comes from bit 13 (status), and slot and crew are trusted only when that
            // bit is 0.
            var slot     = (word >> 15) & 0x1;
            var inserted = (word >> 14) & 0x1;
            var status   = (word >> 13) & 0x1;
            var actBits  = (word >> 11) & 0x3;

            // The 11-bit mask yields 0–2047. For example, word 0x08F0 gives actBits 1 and 240
            // minutes ("04:00"), with driver slot, single crew and card inserted.
            var timeMins = (uint)(word & 0x07FF);

            var cardInserted = status == 0;
            // NoActivity replaces the activity bits only when bit 13 is 1 and bit 14 is 0. In
            // every other case, bits 11–12 are cast as they stand.
            var noActivity   = !cardInserted && inserted == 0;

            // Without an inserted card, bit 15 is ignored and the slot is NotSet.
            var cardSlot = cardInserted
                               ? slot == 1 ? CardSlotNumberCode.CoDriver : CardSlotNumberCode.Driver
                               : CardSlotNumberCode.NotSet;

            // Without an inserted card, crew is always Two, whatever bit 14 holds.
            var drivingCrew = cardInserted
                                  ? inserted == 0 ? EDrivingCrew.Single : EDrivingCrew.Team
                                  : EDrivingCrew.Two;

            // The direct cast relies on ActivityTypeCode values 0–3 matching the 2-bit field.
            return new ActivityChangeBits(
                noActivity ? ActivityTypeCode.NoActivity : (ActivityTypeCode)actBits,
                ActivityChangeInfo.TimeToString(timeMins),
                timeMins,
                cardInserted,
                drivingCrew,
                cardSlot);
        }
    }
}
