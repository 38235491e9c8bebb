namespace VelvoVex.Tachomaster.DriversHours.Main07
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using VelvoVex.Core.DAO;
  using VelvoVex.Tachomaster.DriversHours.Base;
  using VelvoVex.Tachomaster.DriversHours.Base.Events;
  using VelvoVex.Tachomaster.DriversHours.Base.Relaxation;
  using VelvoVex.Tachomaster.DriversHours.Base.src;
  using VelvoVex.Tachomaster.DriversHours.Main07.src;

  using ERelaxationMetric = VelvoVex.Tachomaster.DriversHours.Base.Relaxation.ERelaxationMetric;

  /// <summary>
  /// Holds one driver's current driving period and the one before it. Totals build up until a valid
  /// break, a split break, a forced start or over-long driving closes the period through NewPeriod.
  /// </summary>
  public class Ep1_Period
  {
    /// <summary>
    /// Activity length in minutes at or above which rest no longer counts toward BreakSum or
    /// BreakMax.
    /// </summary>
    private const int ConstMaxBreak = 360;
    private DriverHours _main;
    private ForcePeriodStarts _fps;
    private DateTime? DtPrev;

    /// <summary>
    /// Driving time inside a period closed by 4.5 above,
    /// Driving period lengtheneed by activity specific split rule
    /// </summary>
    public int Drive { get; private set; }

    public int DriveMax { get; private set; }

    /// <summary>
    /// Total rest not nexessarily contiguous
    /// Rest do not accumulate as they pass a period boundary, unlike driving time.
    /// </summary>
    public int Rest { get; private set; }

    /// <summary>
    /// Contiguous rest shown under the Drive totals.
    /// Starts at zero or when 4.5 consec rule kicks in
    /// Zeroed also at member of crew rest when sole driver returns to sole driver
    /// Values are effectively returned to before a member of crew period, running totals for BreakSum
    /// each new member of crew break adds to it as normal. If back to sole driving immediately at end
    /// of break, total rest is subtracted from the current value of BreakSum as driving went ahead by that
    /// amount.
    /// </summary>
    public int BreakSum { get; private set; }

    /// <summary>
    /// Rest accumulator captured to allow restoration for member of crew purposes.
    /// Is a replica of BreakSum is truncated by 4.5s split rule
    /// </summary>
    public int BreakSumPrev { get; private set; }


    /// <summary>
    /// Max contiguous period as shown under Drive totals.
    /// </summary>
    public int BreakMax { get; private set; }


    /// <summary>
    /// Max contiguous period captured to allow restoration for member of crew purposes
    /// </summary>
    public int BreakMaxPrev { get; private set; }


    /// <summary>
    /// Total seen beteeween the period end and period start.
    /// Active modes with laned splaying means as contiguos activity is interrupted the length
    /// of interruption must be shown as prefix.
    /// E.g. 08:39 break 47mins 09:26 drive 1h, end, new period, start,
    /// Next period will show Other of 47mins.'
    /// 09:26 stop, drive 9:26 break 10mins.
    /// Total is inclusive of activy mode switching during a break.
    /// "new driver use" rollback also decremented the total by that amount if seen.
    /// </summary>
    public int Other { get; private set; }


    /// <summary>
    /// Activity Minutes to start of period, where period started by drive/break.
    /// Used for fine splits on multiple infringments e.g. 91-98 violation changing in the middle of contiguos drive.
    /// </summary>
    public long ActivityAtStartOfPeriod { get; private set; }


    /// <summary>
    /// Infringments has been forced, have seen some more drives means there might be successful 4.5 coming,
    /// don't keep firing.
    /// Reset by NewPeriod - reset at begin to 0 or fire period starts.
    /// </summary>
    public bool PeriodDriveExceptionFired { get; private set; }

    public DateTime StartPeriod { get; private set; }

    public EPeriodStage PeriodStage { get; private set; }

    public int RestUnallocated { get; private set; }

    public bool PeriodStartForced { get; private set; }


    public int PoaSum { get; private set; } // cumulative POA/CrewA
    public int PoaMax { get; private set; } // current longest

    public int WorkSum { get; private set; } // Cumulative work in present period
    public int WorkMax { get; private set; } // Biggest work bit in the present period

    public DhPeriod PeriodPrev { get; private set; }

    public DhPeriod PeriodNow { get; private set; }

    List<VelvoVex.Tachomaster.DriversHours.Base.Message> _infringementInsufficientRestItems = new List<VelvoVex.Tachomaster.DriversHours.Base.Message>();

    public Ep1_Period(DriverHours main, ForcePeriodStarts fps)
    {
      _main = main;
      _fps = fps;
      Drive = Rest = BreakSum = BreakSumPrev = DriveMax = BreakMax = BreakMaxPrev = Other = 0; // Period Drive
      PoaSum = PoaMax = WorkSum = WorkMax = 0;
      ActivityAtStartOfPeriod = 0;
      PeriodDriveExceptionFired = false;
      PeriodStage = 0;
      RestUnallocated = 0;
      DtPrev = null;
      PeriodPrev = PeriodNow = null;

    }



    internal void DeSerialize(DHXmlSerializer rec)
    {
      Drive = rec.Period_Drive;
      Rest = rec.Period_Rest;
      BreakSum = rec.Period_BreakSum;
      BreakSumPrev = rec.Period_BreakSumPrev;
      DriveMax = rec.Period_DriveMax;
      BreakMax = rec.Period_BreakMax;
      BreakMaxPrev = rec.Period_BreakMaxPrev;
      PoaSum = rec.Period_PoaSum;
      PoaMax = rec.Period_PoaMax;
      WorkSum = rec.Period_WorkSum;
      WorkMax = rec.Period_WorkMax;
      Other = rec.Period_Other;
      ActivityAtStartOfPeriod = rec.Period_ActivityExternal;
      PeriodDriveExceptionFired = rec.Period_DriveTooLongFired;
      StartPeriod = rec.Period_StartPeriod;
      PeriodStage = rec.Period_Stage;
      RestUnallocated = rec.Period_RestAllocatable;
      DtPrev = rec.Period_DtPrev;
      PeriodPrev = rec.Period_Prev;
      PeriodNow = rec.Period_Now;


    }
    internal void Serialise(DHXmlSerializer rec)
    {
      rec.Period_Drive = Drive;
      rec.Period_Rest = Rest;
      rec.Period_DriveMax = DriveMax;
      rec.Period_BreakSum = BreakSum;
      rec.Period_BreakMax = BreakMax;
      rec.Period_BreakSumPrev = BreakSumPrev;
      rec.Period_BreakMaxPrev = BreakMaxPrev;
      rec.Period_PoaSum = PoaSum;
      rec.Period_PoaMax = PoaMax;
      rec.Period_WorkSum = WorkSum;
      rec.Period_WorkMax = WorkMax;
      rec.Period_Other = Other;
      rec.Period_ActivityExternal = ActivityAtStartOfPeriod;
      rec.Period_DriveTooLongFired = PeriodDriveExceptionFired;
      rec.Period_StartPeriod = StartPeriod;
      rec.Period_Stage = PeriodStage;
      rec.Period_RestAllocatable = RestUnallocated;
      rec.Period_DtPrev = DtPrev;
      rec.Period_Prev = PeriodPrev;
      rec.Period_Now = PeriodNow;
    }


    /// <summary>
    /// Trigger executed on every activity change (probably), here we accumulate the totals for the period.
    /// </summary>
    /// <param name="drive">Drive type, including Other, Rest and Activity</param>
    /// <param name="length">Length of time for this activity</param>
    /// <param name="dt">Date time of the start of the activity</param>
    /// <param name="tachoMode">POA or work</param>
    public void AddActivity(EDrive drive, int length, DateTime dt, ETachoMode tachoMode)
    {
      // Until the period has any drive or other time, every total restarts with each activity.
      // Rest taken before the first drive therefore never builds up.
      if (Drive == 0 && Other == 0)
      {
        WorkSum = WorkMax = 0;
        PoaSum = PoaMax = 0;
        BreakSum = BreakMax = Rest = 0;
      }
      // Any non-drive activity re-arms the drive-too-long infringement.
      if (drive != EDrive.Drive) PeriodDriveExceptionFired = false; // reset
      // TEnd follows the end of the last non-rest activity, and NewPeriod compares it for the
      // Active45Break case.
      if (drive != EDrive.Rest && PeriodNow != null) PeriodNow.TEnd = _main.CurrentTimeDt.AddMinutes(length);

      if (DtPrev != null && _fps != null)
      {
        // The search starts one second after the previous activity's start, so a forced start
        // exactly there is not used a second time.
        var bestp = _fps.GetLargestBetween(DtPrev.Value.AddSeconds(1), dt);

        if (bestp != null)
        {
          _main.periodEndLog.Add(EPeriodEndType.byForce, StartPeriod, bestp.Value);

          // FireOutstandingPeriodRestMissingInfringements reads Drive, so it must run before
          // NewPeriod zeroes the totals.
          this.FireOutstandingPeriodRestMissingInfringements(Rest, _main.activityExternalPrev);
          NewPeriod(0, bestp.Value, _main.activityExternal, VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod.EEndBy.Forced, tachoMode);
          // Set after NewPeriod so the next DoDrive keeps the forced StartPeriod and
          // ActivityAtStartOfPeriod. DoDrive clears the flag.
          PeriodStartForced = true;
        }
      }

      switch (drive)
      {
        case EDrive.Drive:
          DoDrive(length, dt);
          break;
        case EDrive.Other:
          DoOther(length, tachoMode);
          break;
        case EDrive.Rest:
          DoRest(length, dt);
          break;
      }
      // Recorded last so the next forced-start search begins after this activity.
      DtPrev = dt;
    }

    private void DoOther(int modeLen, ETachoMode tachoMode)
    {
      // Any work or POA breaks a split-break run, so each split part must be unbroken rest.
      RestUnallocated = 0;
      Other += modeLen; // includes OWork and OPoa
      switch (tachoMode)
      {
        case ETachoMode.Poa:
          PoaSum += modeLen;
          if (modeLen > PoaMax) PoaMax = modeLen;
          break;
        case ETachoMode.Work:
          WorkSum += modeLen;
          if (modeLen > WorkMax) WorkMax = modeLen;
          break;
      }
    }

    /// <summary>
    /// Work out the driving sum, current period maximums and driving limit checks
    /// For /DIV/ split rules do the split for 4h15, 6th h with a 1h 15' restart of driving
    /// </summary>
    /// <param name="modeLen">Length of time driving in this drive</param>
    /// <param name="dt">Start of this drive, may be mid rest it's already been subtracted from rest sum</param>
    private void DoDrive(int modeLen, DateTime dt)
    {
      // Snapshot taken before the drive so an Active45Break close or a crew rollback can restore
      // these figures.
      BreakSumPrev = BreakSum;
      BreakMaxPrev = BreakMax;
      if (Drive == 0 && Other == 0 && PeriodStartForced == false)
      {
        ActivityAtStartOfPeriod = _main.activityExternal;
        StartPeriod = dt;
      }
      // DriveMax uses the main's length for the whole activity, not modeLen.
      if (_main.activityLengthThis.Normal > DriveMax)
        DriveMax = _main.activityLengthThis.Normal;
      Drive += modeLen;
      RestUnallocated = 0;
      PeriodStartForced = false; // at this point, the forced start is officially turned off
                                 // so if the tacho goes haywire or back in time, we can force again
      if (_main.HasRuleTypeOld(ERuleType.DIV))
      {
        if (_main.activityLengthThis.Normal > Const.cMaxDrivePeriod.iValue && PeriodDriveExceptionFired == false)
        {
          // When Drive exceeds this activity's length, the period already holds earlier driving,
          // so both checks below are skipped for this activity.
          if (Drive > _main.activityLengthThis.Normal) // This is for a skip to the next split rule NOT a period split
            return;

          // The infringement is timed at the moment the limit was passed. If Normal exceeds the
          // limit by 30, that is 30 minutes before the end of this drive.
          _main.Infringe.DriveFourHalfHoursExceeded_Infringe(dt.AddMinutes(modeLen + Const.cMaxDrivePeriod.iValue - _main.activityLengthThis.Normal), _main.activityLengthThis.Normal, ActivityAtStartOfPeriod, StartPeriod);
          PeriodDriveExceptionFired = true;
          NewPeriod(0, dt.AddMinutes(modeLen), _main.activityExternal, VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod.EEndBy.All45ContigMinsInLast270, ETachoMode.Drive);
        }
        // If we're over the allowance add in a period infringment
        if (Drive > Const.cMaxDrivePeriod.iValue && PeriodDriveExceptionFired == false)
        {
          // The message is held back until the period closes so the drive and rest details can be
          // added. The last argument is true when at least three valid rests of 15 minutes or more
          // started within this period.
          var m = _main.Infringe.InsufficientPeriodRest_Infringe(dt.AddMinutes(modeLen + Const.cMaxDrivePeriod.iValue - Drive), ActivityAtStartOfPeriod, StartPeriod, _main.activities.Count(x => x.activityExternal >= ActivityAtStartOfPeriod && x.activity == EActivity.restValid && x.iTime >= 15) >= 3);
          if (m != null) _infringementInsufficientRestItems.Add(m);
          PeriodDriveExceptionFired = true; // already fired...
        }
      }
    }

    private void FireOutstandingPeriodRestMissingInfringements(int iRestToUse, long iActExternalToUse)
    {
      foreach (var message in _infringementInsufficientRestItems)
      {
        // restore the infringement period at its completion...
        AddExtraDetail_PeriodRestMissing_Infringment(message, Drive, iRestToUse, iActExternalToUse, _main.relaxationCache);
        _main.AlarmsItems.Add(message);
      }
      // Cleared so each held message is raised only once.
      _infringementInsufficientRestItems.Clear();
    }

    public static void AddExtraDetail_PeriodRestMissing_Infringment(VelvoVex.Tachomaster.DriversHours.Base.Message m, int drive, int rest, long actExternal, RelaxationCache relaxationCache = null)
    {
      m.AddExtraDetail("drive", drive);
      m.AddExtraDetail("rest", rest);
      m.AddExtraDetail("act_end", actExternal);

      // Calculate gravity.
      var d = drive - Const.CONST_MAX_DRIVER_PERIOD;
      // d is the minutes driven beyond 4h30. Grades: over 120 gives 3, over 60 gives 2, over 15
      // gives 1, otherwise 0. For example, drive 350 gives d 80 and grade 2.
      if (d > 2 * 60)
        m.AddGfp("D", (byte)3);
      else if (d > 1 * 60)
        m.AddGfp("D", (byte)2);
      else if (d > 15)
        m.AddGfp("D", (byte)1);
      else
        m.AddGfp("D", (byte)0);

      // Add relaxation.
      if (relaxationCache != null)
      {
        // Only relaxations whose value is at least the minutes driven are listed.
        var relaxationMetricValues = relaxationCache.GetMetrics(ERelaxationMetric.MaximumDrivingTimeWithoutBreak, m.T).Where(x => x != null && x.Val != null && drive <= x.Val);
        if (relaxationMetricValues.Count() > 0)
        {
          m.AddExtraDetail($"rlx", String.Join(",", relaxationMetricValues.Select(x => x.RelaxId.ToString()).ToArray()));
        }
      }
    }

    public void EndRun()
    {
      // At the end of the run, held messages are raised with the current totals.
      this.FireOutstandingPeriodRestMissingInfringements(Rest, _main.activityExternal);

    }

    /// <summary>
    /// Rest decreasing quickly because of driving activity or rest accumulating?
    /// </summary>
    /// <param name="modeLen">Length of this period</param>
    /// <param name="dt">Start datetime of this period</param>
    private void DoRest(int modeLen, DateTime dt)
    {
      Rest += modeLen;
      RestUnallocated += modeLen;
      var thislen = _main.activityLengthThis.Normal;
      // thislen is the whole current activity length, not just this piece. Activities of
      // ConstMaxBreak or more are not added to BreakSum or BreakMax.
      if (thislen < ConstMaxBreak)
      {// If the physical break clock has not reset and this is a break not a driver swap
        BreakSumPrev = BreakSum;
        BreakSum += modeLen; // Add the cumulative break
        if (thislen > BreakMax)
        { // we are into a period...
          BreakMaxPrev = BreakMax;
          BreakMax = thislen;
        }
      }
      else if ((_main.modePrev.eNormal == _main.modeThis.eNormal)) // assume we could have had a member of crew rolback so... 
      {
        // shouldn't be possible in the wild
        if (BreakMax != BreakMaxPrev) BreakMax = BreakMaxPrev;
        // The same mode continuing past ConstMaxBreak rolls the break figures back to the last
        // snapshot.
        if (BreakSum != BreakSumPrev) BreakSum = BreakSumPrev;
      }

      if (_main.iRestThisActivity >= Const.cMinValidBreakPeriod.iValue && Drive > 0)
      {
        // This is the point inside this rest where it reached the valid-break minimum. For
        // example, a minimum of 30, iRestThisActivity of 40 and modeLen of 20 give 30-40+20 = 10,
        // so the time is dt+10.
        TimeSpan remainingBreak = new TimeSpan(0, 0, Const.cMinValidBreakPeriod.iValue - _main.iRestThisActivity + modeLen, 0, 0);
        _main.periodEndLog.Add(EPeriodEndType.bySingle, StartPeriod, dt + remainingBreak);

        this.FireOutstandingPeriodRestMissingInfringements(Rest - modeLen, _main.activityExternalPrev);
        NewPeriod(0, dt.AddMinutes(modeLen), 0, VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod.EEndBy.BreakAfter4_5HourDrive, ETachoMode.Rest);
      }
      else  // Run up to the 15 min split
      {
        switch (PeriodStage)
        {
          case EPeriodStage.PeriodLife0: // Allocate up to 15 mins as a contiguous split using both splits
            // The first split part must follow some driving. RestUnallocated is zeroed so the
            // second part is measured from here.
            if (RestUnallocated >= Const.cMinPeriodBread1.iValue && Drive > 0)
            {
              PeriodStage = EPeriodStage.PeriodLife1;
              RestUnallocated = 0;
            }
            break;
          case EPeriodStage.PeriodLife1: // 15 mins achieved, start driving again...
            if (RestUnallocated >= Const.cMinPeriodBread2.iValue)
            {
              TimeSpan remainingBreak = new TimeSpan(0, 0, Const.cMinPeriodBread2.iValue, 0, 0);
              _main.periodEndLog.Add(EPeriodEndType.bySplit, StartPeriod, dt + remainingBreak);

              this.FireOutstandingPeriodRestMissingInfringements(Rest - modeLen, _main.activityExternalPrev);
              NewPeriod(0, dt.AddMinutes(modeLen), 0, VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod.EEndBy.BreakOnly, ETachoMode.Rest);
            }
            break;
        }
      }
    }



    public void NewPeriod(int iCarrieOverDrive, DateTime tStartPeriod, long ActivityAtStartOfPeriod, VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod.EEndBy endBy, ETachoMode tachoMode)
    { // This may be called at the end of a run and we want to call the events
      // A break cut short by the 4.5 rule does not count, so the break figures go back to the
      // pre-break snapshot.
      if (endBy == DhPeriod.EEndBy.Active45Break)
      { // This is a break cut by 4.5 not broken, so all the figures for the first bit will be wrong...
        if (BreakSum != BreakSumPrev)
        {
          BreakSum = BreakSumPrev;
          BreakMax = BreakMaxPrev;
        }
      } // Be sure to restore the valid figures... for the next period

      if (endBy == DhPeriod.EEndBy.Active45Break && PeriodPrev != null)
      {
        var timeLessThan45 = _main.CurrentTimeDt.AddMinutes(-_main.activityLengthThis.Ferry);

        // To the case that we got through 4.5 break immediately
        if (PeriodPrev.TEnd != null && (timeLessThan45 >= PeriodPrev.TEnd && PeriodPrev.EndBy != DhPeriod.EEndBy.Active45Break))
        {
          PeriodPrev.EndBy = DhPeriod.EEndBy.Active45Break;

          if (PeriodPrev.BreakSum != PeriodPrev.BreakSumPrev)
          {
            PeriodPrev.BreakSum = PeriodPrev.BreakSumPrev;
            PeriodPrev.BreakMax = PeriodPrev.BreakMaxPrev;
          }

          PeriodPrev.TEndAfterBreak = PeriodPrev.TEnd.Value.AddMinutes(45);
          PeriodPrev.BreakSum = PeriodPrev.BreakSum + 45;
          if (45 > PeriodPrev.BreakMax)
            PeriodPrev.BreakMax = 45;
        }
      }

      // forcePeriodStart - TEnd is the start of the next one...
      if (PeriodNow != null && Drive != 0)
      {
        // Only break-ended periods record where the break finished. Other endings leave
        // TEndAfterBreak null.
        if (endBy == DhPeriod.EEndBy.BreakAfter4_5HourDrive || endBy == DhPeriod.EEndBy.BreakOnly)
        {
          PeriodNow.TEndAfterBreak = tStartPeriod;
        }
        else
        {
          PeriodNow.TEndAfterBreak = null;
        }
        PeriodNow.Close(endBy, Drive, DriveMax, BreakSum, BreakMax, BreakSumPrev, BreakMaxPrev, PoaSum, PoaMax, WorkSum, WorkMax);
        _main.OnPeriodEnd(new PeriodEndEventArgs(this._main, PeriodNow, null));

        PeriodPrev = PeriodNow;
      }


      PeriodNow = new VelvoVex.Tachomaster.DriversHours.Base.src.DhPeriod(tStartPeriod);
      Drive = DriveMax = 0;
      Rest = BreakSum = BreakMax = 0;
      PoaSum = PoaMax = 0; WorkSum = WorkMax = 0;
      BreakMaxPrev = BreakSumPrev = 0;
      Other = 0;
      // The parameter hides the property, so this. is required here.
      this.ActivityAtStartOfPeriod = ActivityAtStartOfPeriod;
      RestUnallocated = 0;
      this.PeriodStage = EPeriodStage.PeriodLife0;
      StartPeriod = tStartPeriod;
      _main.Infringe.PeriodRest_SetValid();
      // Drive and Other are zero at this point, so the replayed drive starts the new period's
      // totals. Its StartPeriod is set by DoDrive unless a start was forced.
      if (iCarrieOverDrive > 0)
        AddActivity(EDrive.Drive, iCarrieOverDrive, tStartPeriod, tachoMode);
    }
  }
}
