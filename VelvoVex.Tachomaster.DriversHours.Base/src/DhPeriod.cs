/*
 * Records one driver-hours period: a required start, optional end and end-after-break times, and
 * how the period ended. It also holds nullable drive, break, POA and work sums and maxima. A
 * period built from only its start has every other field null. Close later fills the end reason
 * and the figures but leaves TEnd and TEndAfterBreak to be set directly.
 */
using System;

namespace VelvoVex.Tachomaster.DriversHours.Base.src
{
    public class DhPeriod //EPOCH_TYPE
    {
        /// <summary>
        /// The later names are aliases sharing the values of earlier ones: BreakOnly equals
        /// splitRest, and both All45ContigMinsInLast270 and Active45Break equal infringePeriod.
        /// Comparisons and switches therefore cannot tell an alias from its original.
        /// </summary>
        public enum EEndBy
        {
            normalRest,
            splitRest, 
            dailyRest, 
            weeklyRest, 
            unknown, 
            infringePeriod, 
            tml,
            // Names ep1_period and Ep2_Day end periods by.
            BreakAfter4_5HourDrive = normalRest,
            BreakOnly = splitRest,
            rNewDayStart = dailyRest,
            Forced = unknown,
            All45ContigMinsInLast270 = infringePeriod,
            Active45Break = infringePeriod
        }; 

        //required
        public DateTime TStart;

        public DateTime? TEnd;

        public DateTime? TEndAfterBreak;

        /// <summary>
        /// Signifies how the period ended.  Null if period has not ended.
        /// </summary>
        public EEndBy? EndBy;

        public int? DriveSum;
        public int? DriveMax;
        public int? BreakSum;
        public int? BreakSumPrev;
        public int? BreakMax;
        public int? BreakMaxPrev;
        public int? PoaSum;
        public int? PoaMax;
        public int? WorkSum;
        public int? WorkMax;
        public string VehInPeriod;

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return String.Format("[TgDhPeriod TStart='{0}' TEnd='{1}' EndBy='{2}' DriveSum='{3}' DriveMax='{4}' BreakSum='{5}' BreakMax='{6}' PoaSum='{7}' PoaMax='{8}' PoaSum='{9}' PoaMax='{10}']",
                this.TStart.MyDt(), this.TEnd.MyDt(), this.EndBy, this.DriveSum, this.DriveMax, this.BreakSum, this.BreakMax, this.PoaSum, this.PoaMax, this.WorkSum, this.WorkMax);
        }

        /// <summary>
        /// Full constructor. The previous-break, POA and work figures are non-nullable parameters
        /// here, so a period built this way always has those six set, while the drive and break
        /// figures may be null.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public DhPeriod(DateTime tStart, DateTime? tEnd, DateTime? tEndAfterBreak, EEndBy? endBy, int? driveSum, int? driveMax,
            int? breakSum, int? breakMax, int breakSumPrev, int breakMaxPrev, int poaSum, int poaMax, int workSum, int workMax)
        {
            this.TStart = tStart;
            this.TEnd = tEnd;
            this.TEndAfterBreak = tEndAfterBreak;
            this.EndBy = endBy;
            this.DriveSum = driveSum;
            this.DriveMax = driveMax;
            this.BreakSum = breakSum;
            this.BreakMax = breakMax;
            this.BreakSumPrev = breakSumPrev;
            this.BreakMaxPrev = breakMaxPrev;
            this.PoaSum = poaSum;
            this.PoaMax = poaMax;
            this.WorkSum = workSum;
            this.WorkMax = workMax;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public DhPeriod(DateTime tStart)
        {
            this.TStart = tStart;
            this.TEnd = null;
            this.TEndAfterBreak = null;
            this.EndBy = null;
            this.DriveSum = null;
            this.DriveMax = null;
            this.BreakSum = null;
            this.BreakMax = null;
            this.BreakSumPrev = null;
            this.BreakMaxPrev = null;
            this.PoaSum = null;
            this.PoaMax = null;
            this.WorkSum = null;
            this.WorkMax = null;
        }

        /// <summary>
        /// Leaves TStart at DateTime.MinValue and every nullable field null.
        /// </summary>
        public DhPeriod()
        {
        }

        

        /// <summary>
        /// Sets EndBy and all the figures: breakSum and breakMax may stay null, and all the others
        /// become non-null. TEnd and TEndAfterBreak are not touched, so callers set them
        /// separately.
        /// </summary>
        public void Close(EEndBy endBy, int driveSum, int driveMax,
            int? breakSum, int? breakMax, int breakSumPrev, int breakMaxPrev, int poaSum, int poaMax,
            int workSum, int workMax)
        {
            EndBy = endBy;
            DriveSum = driveSum;
            DriveMax = driveMax;
            BreakSum = breakSum;
            BreakMax = breakMax;
            BreakSumPrev = new int?(breakSumPrev);
            BreakMaxPrev = new int?(breakMaxPrev);
            PoaSum = new int?(poaSum);
            PoaMax = new int?(poaMax);
            WorkSum = new int?(workSum);
            WorkMax = new int?(workMax);
        }
    }
}
