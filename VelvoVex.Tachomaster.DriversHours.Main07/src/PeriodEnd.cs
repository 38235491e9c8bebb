/*
 * Holds one period end as an immutable triple of end type, start and end time; the constructor
 * sets all three and the private setters keep them fixed afterwards.
 */
using System;

namespace VelvoVex.Tachomaster.DriversHours.Main07.src {
    /// <summary>
    /// bySplit is 0, so an uninitialised EPeriodEndType reads as bySplit.
    /// </summary>
    public enum EPeriodEndType {
        bySplit = 0,
        bySingle,
        byForce
    }

    public class PeriodEnd {
        //================================================================
        public EPeriodEndType PeriodEndType {
            get;

            private set;
        }

        //================================================================
        public DateTime TEnd {
            get;

            private set;
        }

        //================================================================
        public DateTime TStart {
            get;

            private set;
        }

        //================================================================
        public PeriodEnd( EPeriodEndType periodEndType, DateTime tStart, DateTime tEnd ) {
            PeriodEndType = periodEndType;
            TStart = tStart;
            TEnd = tEnd;
        }

        //================================================================
        public override string ToString( ) {
            // Both times pass through MyDtMin; the type prints by its member name, such as
            // bySingle.
            return string.Format( "[PeriodEnd start='{0}' end='{1}' type='{2}']",
                                  TStart.MyDtMin( ), TEnd.MyDtMin( ), PeriodEndType );
        }
    }
}
