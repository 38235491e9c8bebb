/*
 * Copies the metrics for one chosen source out of a TgDriverMetrics object into a single set of
 * unprefixed, read-only properties. The caller picks the source with an EMetricsSource value. The
 * constructor then copies the matching Card-, Tml- or Dds-prefixed members one by one, so readers
 * use DriveAvailableToday and the rest the same way whichever source filled them. Nothing is
 * computed or checked here, and each value, null included, passes through unchanged.
 */
using System;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Each instance is a snapshot: every property has a private setter and is written only in the
    /// constructor, so later changes to the source TgDriverMetrics are not seen here.
    /// </summary>
    public class TgDriverMetricShort
    {
        /// <summary>
        /// All twenty properties are nullable, so a metric the chosen source left null stays null
        /// here instead of turning into zero; check HasValue before using one.
        /// </summary>
        public uint? DriveAvailablePeriod { get; private set; }
        public uint? DriveAvailableToday { get; private set; }
        public uint? DriveAvailableTomorrow { get; private set; }
        public uint? DriveAvailableWeek { get; private set; }
        public uint? DriveAvailableFortnight { get; private set; }
        public uint? DriveMaxToday { get; private set; }
        public uint? DriveMaxPeriod { get; private set; }
        public uint? LongDaysWorkedThisWeek { get; private set; }
        public uint? ShortDayRestTakenThisWeek { get; private set; }
        public DateTime? StartOfDay { get; private set; }
        public DateTime? StartOfPeriod { get; private set; }
        public uint? MinsDrivenPeriod { get; private set; }
        public uint? MinsDrivenDay { get; private set; }
        public uint? MinsDrivenWeek { get; private set; }
        public uint? MinsDrivenFortnight { get; private set; }
        public uint? DhDayTodayMax { get; private set; }
        public uint? DhDayTodayTaken { get; private set; }
        /// <summary>
        /// CurrentAct, CurrentActT and CurrentActLen are filled in the same case, so all three
        /// always come from the same source prefix.
        /// </summary>
        public ETachoMode? CurrentAct { get; private set; }
        public DateTime? CurrentActT { get; private set; }
        public uint? CurrentActLen { get; private set; }
        /// <summary>
        /// Only the members for the requested source are read, and the other two groups in metrics
        /// are ignored. A null metrics throws NullReferenceException on the first read in any
        /// matched case, before any property is set.
        /// </summary>
        public TgDriverMetricShort(TgDriverMetrics metrics, TgDriverMetrics.EMetricsSource source)
        {
            switch (source)
            {
                // Each Card-prefixed member goes to the property of the same name without the
                // prefix, e.g. CardMinsDrivenDay to MinsDrivenDay. All three cases assign the same
                // twenty targets in the same order, so adding a metric means adding a property
                // above and one line to each case.
                case TgDriverMetrics.EMetricsSource.card:
                    this.DriveAvailablePeriod = metrics.CardDriveAvailablePeriod;
                    this.DriveAvailableToday = metrics.CardDriveAvailableToday;
                    this.DriveAvailableTomorrow = metrics.CardDriveAvailableTomorrow;
                    this.DriveAvailableWeek = metrics.CardDriveAvailableWeek;
                    this.DriveAvailableFortnight = metrics.CardDriveAvailableFortnight;
                    this.DriveMaxToday = metrics.CardDriveMaxToday;
                    this.DriveMaxPeriod = metrics.CardDriveMaxPeriod;
                    this.LongDaysWorkedThisWeek = metrics.CardLongDaysWorkedThisWeek;
                    this.ShortDayRestTakenThisWeek = metrics.CardShortDayRestTakenThisWeek;
                    this.StartOfDay = metrics.CardStartOfDay;
                    this.StartOfPeriod = metrics.CardStartOfPeriod;
                    this.MinsDrivenPeriod = metrics.CardMinsDrivenPeriod;
                    this.MinsDrivenDay = metrics.CardMinsDrivenDay;
                    this.MinsDrivenWeek = metrics.CardMinsDrivenWeek;
                    this.MinsDrivenFortnight = metrics.CardMinsDrivenFortnight;
                    this.DhDayTodayMax = metrics.CardDhDayTodayMax;
                    this.DhDayTodayTaken = metrics.CardDhDayTodayTaken;
                    this.CurrentAct = metrics.CardCurrentAct;
                    this.CurrentActT = metrics.CardCurrentActT;
                    this.CurrentActLen = metrics.CardCurrentActLen;
                    break;
                // Mirrors the card case line for line with the Tml-prefixed members; keeping the
                // target list the same in every case keeps objects built from different sources
                // comparable.
                case TgDriverMetrics.EMetricsSource.tml:
                    this.DriveAvailablePeriod = metrics.TmlDriveAvailablePeriod;
                    this.DriveAvailableToday = metrics.TmlDriveAvailableToday;
                    this.DriveAvailableTomorrow = metrics.TmlDriveAvailableTomorrow;
                    this.DriveAvailableWeek = metrics.TmlDriveAvailableWeek;
                    this.DriveAvailableFortnight = metrics.TmlDriveAvailableFortnight;
                    this.DriveMaxToday = metrics.TmlDriveMaxToday;
                    this.DriveMaxPeriod = metrics.TmlDriveMaxPeriod;
                    this.LongDaysWorkedThisWeek = metrics.TmlLongDaysWorkedThisWeek;
                    this.ShortDayRestTakenThisWeek = metrics.TmlShortDayRestTakenThisWeek;
                    this.StartOfDay = metrics.TmlStartOfDay;
                    this.StartOfPeriod = metrics.TmlStartOfPeriod;
                    this.MinsDrivenPeriod = metrics.TmlMinsDrivenPeriod;
                    this.MinsDrivenDay = metrics.TmlMinsDrivenDay;
                    this.MinsDrivenWeek = metrics.TmlMinsDrivenWeek;
                    this.MinsDrivenFortnight = metrics.TmlMinsDrivenFortnight;
                    this.DhDayTodayMax = metrics.TmlDhDayTodayMax;
                    this.DhDayTodayTaken = metrics.TmlDhDayTodayTaken;
                    this.CurrentAct = metrics.TmlCurrentAct;
                    this.CurrentActT = metrics.TmlCurrentActT;
                    this.CurrentActLen = metrics.TmlCurrentActLen;
                    break;
                // The third copy of the same mapping, reading the Dds-prefixed members.
                case TgDriverMetrics.EMetricsSource.dds:
                    this.DriveAvailablePeriod = metrics.DdsDriveAvailablePeriod;
                    this.DriveAvailableToday = metrics.DdsDriveAvailableToday;
                    this.DriveAvailableTomorrow = metrics.DdsDriveAvailableTomorrow;
                    this.DriveAvailableWeek = metrics.DdsDriveAvailableWeek;
                    this.DriveAvailableFortnight = metrics.DdsDriveAvailableFortnight;
                    this.DriveMaxToday = metrics.DdsDriveMaxToday;
                    this.DriveMaxPeriod = metrics.DdsDriveMaxPeriod;
                    this.LongDaysWorkedThisWeek = metrics.DdsLongDaysWorkedThisWeek;
                    this.ShortDayRestTakenThisWeek = metrics.DdsShortDayRestTakenThisWeek;
                    this.StartOfDay = metrics.DdsStartOfDay;
                    this.StartOfPeriod = metrics.DdsStartOfPeriod;
                    this.MinsDrivenPeriod = metrics.DdsMinsDrivenPeriod;
                    this.MinsDrivenDay = metrics.DdsMinsDrivenDay;
                    this.MinsDrivenWeek = metrics.DdsMinsDrivenWeek;
                    this.MinsDrivenFortnight = metrics.DdsMinsDrivenFortnight;
                    this.DhDayTodayMax = metrics.DdsDhDayTodayMax;
                    this.DhDayTodayTaken = metrics.DdsDhDayTodayTaken;
                    this.CurrentAct = metrics.DdsCurrentAct;
                    this.CurrentActT = metrics.DdsCurrentActT;
                    this.CurrentActLen = metrics.DdsCurrentActLen;
                    break;
                // Reached only for an EMetricsSource value other than card, tml and dds, such as a
                // newly added member or an integer cast to the enum. It throws a plain Exception
                // that names the value, so no object is ever returned with every property silently
                // left null.
                default:
                    throw new Exception($"Unknown metric source: '{source}'");
            }
        }
    }
}
