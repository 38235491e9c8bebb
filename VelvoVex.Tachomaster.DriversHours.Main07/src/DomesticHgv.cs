/*
 * Checks domestic HGV driving and duty limits against the activity list held by the DriverHours
 * instance. CheckDomestic asks GetStartDuty for the drive and duty totals since the first
 * start-of-duty entry in the list that lies within the last 1440 minutes, then reports an
 * infringement dated at the minute each limit was passed, or marks duty valid. GetStartDuty walks
 * _main.activities twice: once through GetMetricsAfterStartDuty for the totals, and once to find
 * when drive plus other time first crossed the duty limit. Messages in Domestic_ProvisionalDuty
 * reach _main.AlarmsItems only through ProvisionalInfToLive, and the list is copied to and from
 * DHXmlSerializer so it survives restarts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using VelvoVex.Tachomaster.DriversHours.Base;

namespace VelvoVex.Tachomaster.DriversHours.Main07
{
    /// <summary>
    /// Holds one DriverHours reference for its whole life; every check reads the activity list, the
    /// clock and the Infringe object through it.
    /// </summary>
    class DomesticHgv
    {
        #region State

        /// <summary>
        /// Released to _main.AlarmsItems only once the week has four hours of driving, or dropped
        /// when ProvisionalInfToLive is forced.
        /// </summary>
        public List<Message> Domestic_ProvisionalDuty = new List<Message>();  // Any provisional duty in dTime
        private DriverHours _main;

        #endregion

        public DomesticHgv(DriverHours main)
        {
            _main = main;
        }


        public void CheckDomestic(int thisActLength)
        {
            int iSinceStartDuty;
            int iDuty;
            int iDrive;
            DateTime? dutyStart;
            DateTime? dtTimeOfDutyInfringe;
         
            // The out arguments bind by position, so the local iDuty receives GetStartDuty's drive
            // total and the local iDrive its duty total; each check below compares that value with
            // the limit named for it.
            GetStartDuty(out iDuty, out iDrive, out dutyStart, out iSinceStartDuty, out dtTimeOfDutyInfringe);

            #region Domestic Driving

            if (iDuty > Const.cDomesticDriveLimit.iValue)
            {
                int iOverage = iDuty - Const.cDomesticDriveLimit.iValue;

                // Dates the moment the limit was passed, e.g. a 60-minute activity with 20 minutes
                // of overage gives CurrentTimeDt plus 40 minutes.
                DateTime dt = _main.CurrentTimeDt.AddMinutes(thisActLength - iOverage);
                _main.Infringe.DomesticDriveHgv_Infringe(dt, iDuty, dutyStart);
            }
            #endregion

            #region Domestic Duty

            if (iDrive > Const.cDomesticDutyLimit.iValue)
            {
                // Here iDuty holds the drive total, so a duty overrun with no counted driving
                // raises nothing and does not mark duty valid either.
                if (iDuty > 0) 
                {
                    if (!dtTimeOfDutyInfringe.HasValue)
                    {
                        // The totals say the limit was exceeded but the second pass in
                        // GetStartDuty found no crossing to date it from, so the check stops with
                        // an exception carrying the current time.
                        throw new Exception(string.Format("dtTimeOfDutyInfringe is null?  Time now: '{0}'", _main.CurrentTimeDt.MyDtMin()));
                    }
                    DateTime infrTime = dtTimeOfDutyInfringe.Value;
                    _main.Infringe.DomesticDuty_Infringe(infrTime, iDrive, dutyStart);
                }
            }
            else
            {
                _main.Infringe.DomesticDuty_SetValid();
            }
            #endregion
        }

        /// <summary>
        /// NOTE: Everything is calulated in local UK time - from 'Scope.Now'
        /// </summary>
        /// <param name="iDrive"></param>
        /// <param name="iDuty"></param>
        private void GetStartDuty(
            out int iDrive, out int iDuty,                           // return values
            out DateTime? dutyStart, out int iMinsSinceStartDuty,
            out DateTime? dtTimeOfDutyInfringe)
        {
            iDrive = 0;
            iDuty = 0;
            dutyStart = null;
            dtTimeOfDutyInfringe = null;

            #region Metrics from start of duty
            // metrics after start of duty
            foreach (VelvoVex.Tachomaster.DriversHours.Main07.Activity entry in _main.activities)
            {
                // An entry is skipped only when both its start and any duty change lie more than
                // 1440 minutes before CurrentTimeI, so a start-of-duty older than a day is
                // ignored.
                int checkPoint = _main.CurrentTimeI - 1440;

                if ((entry.iStartTimeOrig < checkPoint) &&
                    (!entry.iDutyChangeTime.HasValue || (entry.iDutyChangeTime.Value < checkPoint)))
                    continue;
                
                
                if (entry.dutyEvent == EDutyEvent.start)
                {
                    // Without a duty change time dutyStart stays null and is passed on as such.
                    dutyStart = entry.iDutyChangeTime.HasValue ? _main.ConvertITime2DateTime(entry.iDutyChangeTime.Value) : (DateTime?)null;

                    // metrics after end rest ...
                    GetMetricsAfterStartDuty(out iDrive, out iDuty, entry.iStartTimeOrig);

                    // Only the first qualifying start-of-duty entry in list order is used.
                    break;
                }
            }
            #endregion


            iMinsSinceStartDuty = 0;
            bool bFoundStartDuty = false;
            int iDutyInAct = 0;

            // Unlike the first pass, this one has no 1440-minute window: it begins at the first
            // start-of-duty entry in the whole list and adds every later entry.
            foreach (VelvoVex.Tachomaster.DriversHours.Main07.Activity entry in _main.activities)
            {
                if ((entry.dutyEvent == EDutyEvent.start) && !bFoundStartDuty)
                {
                    bFoundStartDuty = true; // because once we reach here we add everything!

                    // Counts only the part of the start entry after the duty change, e.g. start
                    // 600, length 120, change at 650 gives (120 - 650) + 600 = 70 minutes, the
                    // span from 650 to the entry's end at 720.
                    int iDutyAdd = entry.iDutyChangeTime.HasValue
                        ? (entry.iOrigTime - entry.iDutyChangeTime.Value) + entry.iStartTimeOrig
                        : entry.iOrigTime;

                    iMinsSinceStartDuty += iDutyAdd;

                    if ((entry.activity == EActivity.drive) || (entry.activity == EActivity.other))
                    {
                        iDutyInAct += iDutyAdd;
                    }
                }
                else if (bFoundStartDuty)// add all the time
                {
                    iMinsSinceStartDuty += entry.iOrigTime;

                    if ((entry.activity == EActivity.drive) || (entry.activity == EActivity.other))
                    {
                        iDutyInAct += entry.iOrigTime;
                    }
                }

                // Set once, at the first entry whose running drive plus other time exceeds the
                // limit, e.g. 25 minutes over in an entry ending at minute E gives E minus 25
                // minutes.
                if ((iDutyInAct > Const.cDomesticDutyLimit.iValue) && dtTimeOfDutyInfringe == null)
                {
                    int iInfringement = iDutyInAct - Const.cDomesticDutyLimit.iValue;
                    int iEndActTime = entry.iStartTimeOrig + entry.iOrigTime;

                    dtTimeOfDutyInfringe = _main.ConvertITime2DateTime(iEndActTime);
                    dtTimeOfDutyInfringe = dtTimeOfDutyInfringe - TimeSpan.FromMinutes(iInfringement);
                }
            }
        }

        private void GetMetricsAfterStartDuty(out int iDrive, out int iDuty, int iStartTimeOrig_StartDuty)
        {
            iDrive = 0;
            iDuty = 0;

            foreach (VelvoVex.Tachomaster.DriversHours.Main07.Activity entry in _main.activities)
            {
                // Uses iTime rather than iOrigTime, and trims every entry that has a duty change
                // time, not only the start entry, by the same end-minus-change rule.
                if (entry.iStartTimeOrig >= iStartTimeOrig_StartDuty)
                {
                    int iDutyAdd = entry.iDutyChangeTime.HasValue
                        ? (entry.iTime - entry.iDutyChangeTime.Value) + entry.iStartTimeOrig
                        : entry.iTime;

                    // Drive adds to both totals, other to duty only; any other activity adds
                    // nothing.
                    switch (entry.activity)
                    {
                        case EActivity.drive:
                            iDrive += iDutyAdd;
                            iDuty += iDutyAdd;
                            break;
                        case EActivity.other:
                            iDuty += iDutyAdd;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// This can be forced if we are writing a final state out 'forceClearArray'
        /// if not - it will be next cleared within the call that determines the weekly reset
        /// so that the message CAN reach the message pump in ay error cases
        ///  * never got close to a weekly.
        ///  * got close, then used an older weekly reduct table from scope\period - recorded infringe and left the 4 hours late
        ///  * no infovalues form the scope at all? (status NOT set?)
        /// </summary>
        /// <param name="forceClearArray"></param>
        public void ProvisionalInfToLive(bool forceClearArray)
        {
            if (Domestic_ProvisionalDuty.Count == 0)
                return;

            // Until the week reports four hours driven the messages stay queued, and they are not
            // cleared unless forceClearArray is set.
            if (_main.eWeek.Domestic_FourHoursInWeekDriven())
            {
                foreach (Message mess in Domestic_ProvisionalDuty)
                {
                    _main.AlarmsItems.Add(mess);
                }
                Domestic_ProvisionalDuty.Clear();
            }

            if(forceClearArray)
            {
                Domestic_ProvisionalDuty.Clear();
            }
        }

        #region Xml Persistence

        /// <summary>
        /// Assigns the list reference itself, so this object and the serializer object share one
        /// list until either is replaced.
        /// </summary>
        public void PopulateFromXml(DHXmlSerializer xml)
        {
            Domestic_ProvisionalDuty = xml.Domestic_ProvisionalDuty;
        }
        public void PopulateToXml(DHXmlSerializer xml)
        {
            xml.Domestic_ProvisionalDuty = Domestic_ProvisionalDuty;
        }

        #endregion

        #region Debug

        [DebuggerStepThrough]
        private static void log()
        {
            // Both overloads have empty bodies, so log calls have no effect.
            log(string.Empty, Array.Empty<object>());
        }
        [DebuggerStepThrough]
        private static void log(string format, params Object[] args)
        {
        }

        #endregion
    }
}
