/*
 * Records a tacho mode with its start time and duration, ordered by start time so lists of them
 * sort chronologically.
 */
using VelvoVex.Tachomaster.TachoUtilities;
using System;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class ModeActivity: IComparable<ModeActivity>
    {
        public ETachoMode Mode { get; set; }
        public DateTime T { get; set; }
        public TimeSpan Duration{ get; set; }
        public ModeActivity(ETachoMode mode, DateTime t, TimeSpan duration)
        {
            Mode = mode;
            T = t;
            Duration = duration;
        }

        public override string ToString()
        {
            // Duration is shown in whole minutes, truncated, so 90 seconds prints as 1mins.
            return $"[ModeActivity mode='{Mode}' t='{T.MyDt()}' duration='{(int)Duration.TotalMinutes}mins' ]";
        }

        [DebuggerStepThrough]
        public int CompareTo(ModeActivity other)
        {
            if (T > other.T)
                return 1;
            else if (T < other.T)
                return -1;
            else
                return 0;
        }
    }
}
