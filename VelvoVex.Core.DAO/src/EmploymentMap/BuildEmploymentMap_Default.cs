/*
 * Works out, day by day over a clamped date window, whether one member counts as employed, and
 * writes that result across several tables. The constructor does all the work. It loads the
 * member, demo state and whether defaults were ever set, then DoWork reads the driver id and
 * employee type, purges, reads flags and fills one DayHashSet per evidence source from the main,
 * par and blob connections. BuildDay ranks that evidence against the parsed employment periods in
 * a fixed order, and WriteDatabase applies the result in chunks, then trims map rows outside the
 * employment range. Afterwards DaysEmployed and GetTgEmployMap expose the employed days.
 */
using System.Diagnostics;
using MySqlConnector;
using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Foundation.BaseException;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.EmploymentMap;

/// <summary>
/// An instance is a finished result once constructed, because the constructor runs every query and
/// write; the public methods only read lists filled during construction.
/// </summary>
public class BuildEmploymentMap_Default
{
    /// <summary>
    /// Earliest date handled: the constructor raises an earlier start to it, and GetRange raises
    /// employment bounds that fall below it.
    /// </summary>
    static private readonly DateTime dtMM = new(2000, 1, 1);
    private readonly ISql _sqlMain;                          // tmxlive
    private readonly ISql _sqlPar;                           // tmxlive_par
    private readonly int _memCode;
    private readonly string _compCode;
    private readonly Member _member;
    private readonly DateTime _dtEnd;
    private readonly DateTime _dtStart;
    /// <summary>
    /// _source is written as text into each tg_employ_map_p row, beside the one-letter logic code
    /// chosen by BuildDay.
    /// </summary>
    private readonly char _source;

    /// <summary>
    /// Span of the presented employment periods, set by GetRange; both are null when there are no
    /// periods, and DeleteOutsideEmploymentBoundary uses them to trim tg_employ_map_p.
    /// </summary>
    private DateTime? _minMemberEmployment;
    private DateTime? _maxMemberEmployment;
    /// <summary>
    /// Null when the card query gives no value or zero; every tg_data_map read, insert and delete
    /// is skipped in that case.
    /// </summary>
    private int? _driverId;
    private bool _forceByMemberFlag;
    private bool _smallCompany;
    private bool _onDemo;
    private bool _permanent;
    /// <summary>
    /// True when member.tg_last_employ_set_defaults_date is null; this lets a non-permanent member
    /// still be marked from activity data in BuildDay.
    /// </summary>
    private bool _neverSetMap;
    private EmploymentParser _employment;
    readonly private Log.LogDelegate? _logDelegate;

    // Where we have data
    readonly private DayHashSet _htCharts = new();
    /// <summary>
    /// Filled from both VU log tables joined to the company's vehicles, with hidden vehicles left
    /// out.
    /// </summary>
    readonly private DayHashSet _htVeh = new();
    /// <summary>
    /// Days where tg_data_map holds this driver under a different company; such a day is marked not
    /// employed unless a stronger source earlier in BuildDay sets it.
    /// </summary>
    readonly private DayHashSet _htOtherComp = new();
    /// <summary>
    /// Activity days, leaving out records stamped at hour 0 and minute 0; consulted only for
    /// permanent members or when the map was never set.
    /// </summary>
    readonly private DayHashSet _htAnyData = new();
    readonly private DayHashSet _htForceMap = new();
    readonly private DayHashSet _htTachoPlan = new();
    readonly private DayHashSet _htNoteData = new();
    /// <summary>
    /// Only filled for permanent members.
    /// </summary>
    readonly private DayHashSet _htInfringment = new();

    /// <summary>
    /// One record per day from _dtStart to _dtEnd in date order, filled by BuildDays.
    /// </summary>
    private readonly List<DayRecord> _daysOutItems = new();
    /// <summary>
    /// The records of _daysOutItems with Set true, filled by WriteDatabase and returned by
    /// DaysEmployed and GetTgEmployMap.
    /// </summary>
    private readonly List<DayRecord> _daysEmployedItems = new();
    

    static private readonly object logLock = new();

    /// <summary>
    /// Defaults tg_data_map as needed.  Should be called after chart data collection, analogue and vehicle.
    /// </summary>
    /// <param name="sqlMain">tmxlive</param>
    /// <param name="sqlPar">tmxlive_par</param>
    public BuildEmploymentMap_Default(ISql sqlMain, ISql sqlPar, int memCode, DateTime dtStart, DateTime dtEnd, char sSource, Log.LogDelegate? logDelegate = null)
    {
        _sqlMain = sqlMain;
        _sqlPar = sqlPar;
        _memCode = memCode;
        _source = sSource;
        _dtStart = dtStart;
        _dtEnd = dtEnd;
        _logDelegate = logDelegate;

        // Get Member for who we are processing
        _member = MemberCache.Get(sqlMain, memCode, true, false);
        // _compCode filters the chart query, the other-company days, the card count and the
        // tg_data_map rows that are written and deleted.
        _compCode = _member.CompCode;

        // Member is on Demo?
        _onDemo = BuildEmploymentMap.IsDemo(sqlMain, _compCode);

        // Been on this map setup before?
        _neverSetMap = HasMapNeverBeenSetBefore();

        // Set start to new agreement if less that new agreement date
        if (dtStart < dtMM)
        {
            // The clamp runs after _dtStart was assigned, so only the start moves; an end that is
            // also before dtMM leaves BuildDays with no days at all.
            log("Start date '{0}' is before '{1}'.  Start set to '{1}'.  End left at '{2}'.", dtStart.MyDate(), dtMM.MyDate(), dtEnd.MyDate());
            _dtStart = dtMM;
        }

        // Do it
        DoWork();

    } // BuildEmploymentMap_Default

    /// <summary>
    /// Order matters: the driver id must exist before the purge and the other-company query; every
    /// evidence set and flag must be filled before BuildDays; GetEmploymentPeriods must create
    /// _employment before BuildDay calls it; and WriteDatabase needs the _daysOutItems that
    /// BuildDays produces.
    /// </summary>
    private void DoWork()
    {
        GetDriverId();          // Driver ID for member
        GetEmployeeType();
        // Runs before any evidence is read, with _driverId possibly null.
        EmploymentMap_Purge.DoPurge(_sqlMain, _sqlPar, _memCode, _driverId);

        log("-----------SetDefaultMap-------------");
        logParam("memCode", _memCode);
        logParam("compCode", _compCode);
        logParam("driverId", _driverId);
        logParam("permanent", _permanent);
        logParam("onDemo", _onDemo.ToString());
        logParam("Start", _dtStart);
        logParam("End", _dtEnd);

        // Sets _forceByMemberFlag and _smallCompany, either of which can mark every in-employment
        // day in BuildDay.
        GetFlags();

        log("-----------Begin---------------------");

        Charts_To_Map();
        OtherCompanyWork_To_Map();
        Vehicle_To_Map();
        Activity_To_Map();
        TgEmployMapForce_To_Map();
        Infringements_To_Map();
        TachoPlan_To_Map();
        Notes_To_Map();

        GetEmploymentPeriods();
        BuildDays();
        ShowDays();
        WriteDatabase();

        log("");
        log("-----------End-----------------------");
    } // DoWork

    private void GetEmployeeType()
    {
        // Only the permanent type counts. Every other type leaves _permanent false, which turns
        // off the demo, small-company and infringement rules and leaves the activity rule to
        // _neverSetMap alone.
        _permanent = _member.EmployeeType == EEmployeeType.permanent;
    }

    private void ShowDays()
    {
        // The table is built only when a log delegate is set, because log would otherwise discard
        // every line.
        if (_logDelegate == null)
        {
            return;
        }

        log("");
        log("  +------------+-------+-------+----------------------+");
        log("  | {0,-10} | {1,-5} | {2,-5} | {3,-20} |", "Date", "Set", "Logic", "Not");
        log("  +------------+-------+-------+----------------------+");
        foreach (DayRecord dr in _daysOutItems)
        {
            // One row per day; the Not column is blank for employed days, because BuildDay leaves
            // their reason null and string formatting prints null as empty.
            log("  | {0,-10} | {1,-5} | {2,-5} | {3,-20} |", dr.T.MyDate(), dr.Set, dr.Logic, dr.NotReason);
        }
        log("  +------------+-------+-------+----------------------+");
    } // ShowDays

    /// <summary>
    /// Loads _employment.
    /// </summary>
    private void GetEmploymentPeriods()
    {
        // Get from RTime
        _employment = new EmploymentParser(_sqlMain, _memCode, _logDelegate);
        // ParseData fills EmploymentParsed and PresentedEmployment, which Show and GetRange read
        // and BuildDay queries through IsInEmployment.
        _employment.ParseData(_sqlMain);

        // Get min / max
        GetRange();

        // Show
        Show();

        // Func
        void Show()
        {
            // Actual periods
            log("Employment Periods:");
            // Show only writes log lines and changes no state.
            if (_employment.EmploymentParsed == null || _employment.EmploymentParsed.Count() == 0)
            {
                log("  None.");
            }
            else
            {
                foreach (EmploymentParsed ep in _employment.EmploymentParsed)
                {
                    log("  '{0}' -> '{1}'", ep.StartDate.MyDate(), ep.FinishDate.MyDate());
                }
            }

            log("Presentation Periods:");
            if (_employment.PresentedEmployment == null || _employment.PresentedEmployment.Count() == 0 )
            {
                log("  None");
            }
            else
            {
                foreach (PresentedEmploymentPeriod pep in _employment.PresentedEmployment)
                {
                    log("  '{0}' -> '{1}'", pep.StartEmp.MyDate(), pep.FinishEmp.MyDate());
                }
            }

            // Range
            log("Range:");
            log("  From: '{0}'", _minMemberEmployment.MyDate());
            log("  To:   '{0}'", _maxMemberEmployment.MyDate());
        } // Show

        // Func
        void GetRange()
        {
            // Takes the first presented period's start and the last one's finish, so the range is
            // only right when the list is in date order. An open last period with a null finish
            // counts as running until today's UTC date.
            if (_employment is not null && _employment.PresentedEmployment is not null && _employment.PresentedEmployment.Count() > 0)
            {
                _minMemberEmployment = _employment.PresentedEmployment.First().StartEmp;
                _maxMemberEmployment = _employment.PresentedEmployment.Last().FinishEmp;

                if (_maxMemberEmployment == null)
                {
                    _maxMemberEmployment = DateTime.UtcNow.Date;
                }
            }
            else
            {
                _maxMemberEmployment = _minMemberEmployment = null;
            }

            // Within bounds?
            if (_minMemberEmployment < dtMM)
            {
                _minMemberEmployment = dtMM;
            }

            // Within bounds?
            if (_maxMemberEmployment < dtMM)
            {
                _maxMemberEmployment = dtMM;
            }

            log("--- Employment Bounds ---");
            logParam("minStart", _minMemberEmployment);
            logParam("maxFinish", _maxMemberEmployment);
        } // GetRange
    } // GetEmploymentPeriods

    /// <summary>
    /// Populates daysOutItems.
    /// </summary>
    private void BuildDays()
    {
        // Steps one day at a time with both ends inclusive, so a three-day window gives three
        // DayRecords; a start after the end gives none.
        for (DateTime dt = _dtStart; dt <= _dtEnd; dt += TimeSpan.FromDays(1.0))
        {
            // cLogic becomes the record's Logic, later stored in tg_employ_map_p; notReason
            // becomes the reason written to tg_not_employ_map.
            bool bSet = BuildDay(dt, out string sLogic, out char cLogic, out TgNotEmployMap.EReason? notReason);
            _daysOutItems.Add(new DayRecord(dt, bSet, cLogic, notReason));
        }
    } // BuildDays

    /// <summary>
    /// Rules are tried top to bottom and the first match wins, so moving a block changes which
    /// evidence overrides which. Days outside employment are never set. Inside employment, the
    /// listed positive sources set the day, while other-company work unsets it before the activity
    /// rule is reached; what is left falls into the dead zone.
    /// </summary>
    private bool BuildDay(DateTime dt, out string sLogic, out char cLogic, out TgNotEmployMap.EReason? notReason)
    {
        notReason = null;

        // Only the three out-of-employment results return here; any other period value falls
        // through to the evidence checks.
        switch (_employment.IsInEmployment(dt))
        {
            case EEmploymentPeriod.before_employment: sLogic = "!Empl"; cLogic = 'B'; notReason = TgNotEmployMap.EReason.beforeEmployment; return false;
            case EEmploymentPeriod.between_employment: sLogic = "!Empl"; cLogic = 'B'; notReason = TgNotEmployMap.EReason.betweenEmployment; return false;
            case EEmploymentPeriod.after_employment: sLogic = "!Empl"; cLogic = 'B'; notReason = TgNotEmployMap.EReason.afterEmployment; return false;
        }

        // Sets every in-employment day without looking at any data.
        if (_onDemo && _permanent)
        {
            sLogic = "Demo "; cLogic = 'd';
            return true;
        }

        // A tacho-plan day is set even for non-permanent members, ahead of the member-wide force
        // flag.
        if (_htTachoPlan.Contains(dt))
        {
            sLogic = "Plan "; cLogic = 'p';
            return true;
        }

        // Comes from member.tg_force_all_visible and is not per day, so it sets every remaining
        // in-employment day.
        if (_forceByMemberFlag)
        {
            sLogic = "FoMem"; cLogic = 'f';
            return true;
        }

        // Needs both a small company and a permanent member; a non-permanent member of a small
        // company goes on to the per-day checks.
        if (_smallCompany && _permanent)
        {
            sLogic = "Small"; cLogic = 's';
            return true;
        }

        // Notes
        if (_htNoteData.Contains(dt))
        {
            sLogic = "Note "; cLogic = 'n';
            return true;
        }

        // Force Map
        if (_htForceMap.Contains(dt))
        {
            sLogic = "FoMap"; cLogic = 'o';
            return true;
        }

        // Infringments
        if (_htInfringment.Contains(dt))
        {
            sLogic = "Infr "; cLogic = 'i';
            return true;
        }

        // Analogue Charts
        if (_htCharts.Contains(dt))
        {
            sLogic = "Analo"; cLogic = 'c';
            return true;
        }

        // Own vehicle
        if (_htVeh.Contains(dt))
        {
            sLogic = "Vehic"; cLogic = 'v';
            return true;
        }

        // Data from other company (and not our) => deprecate existing employment
        if (_htOtherComp.Contains(dt))
        {
            // Reached only when no setting source matched, so evidence for this company on the
            // same day outweighs work recorded for another company.
            sLogic = "Other"; cLogic = 'O';
            notReason = TgNotEmployMap.EReason.workOtherCompany;
            return false;
        }

        // Permanent
        if (_permanent || _neverSetMap)
        {
            // Any Data At All
            if (_htAnyData.Contains(dt))
            {
                sLogic = "Acts "; cLogic = 'a';
                return true;
            }

            sLogic = "!Acts"; cLogic = 'A';
            notReason = TgNotEmployMap.EReason.noActivity;
            return false;
        }

        // Non-permanent members whose map was set before get no default from activity and land
        // here.
        sLogic = "DeadZ"; cLogic = 'D';
        notReason = TgNotEmployMap.EReason.deadZone;
        return false;
    } // BuildDay

    /// <summary>
    /// Chunk size for BlockRecords, bounding the dates in each IN list and each bulk-insert batch;
    /// being public and static, a change affects every instance.
    /// </summary>
    public static int BlockSize = 100;

    /// <summary>
    /// Walks the input once. When the pre-increment counter equals BlockSize, the current chunk is
    /// closed and a new one starts with that record, and a trailing partial chunk is kept. Empty
    /// input gives an empty list, so no SQL runs for it.
    /// </summary>
    static List<List<DayRecord>> BlockRecords(IEnumerable<DayRecord> drItemsIn)
    {
        List<List<DayRecord>> ret = new();

        List<DayRecord> drRecords = new();
        int n = 0;
        foreach (DayRecord dr in drItemsIn)
        {
            if (n++ == BlockSize)
            {
                ret.Add(drRecords);
                drRecords = new List<DayRecord>();
                n = 0;
            }

            drRecords.Add(dr);
        }

        if (drRecords.Count != 0)
        {
            ret.Add(drRecords);
        }

        return ret;
    } // BlockRecords

    /// <summary>
    /// Writes to tg_data_map, tg_employ_map_P, tg_not_employ_map, tg_driver_count_mem.
    /// </summary>
    private void WriteDatabase()
    {
        // Split out days
        List<DayRecord> daysNotEmployed = new();
        List<DayRecord> daysEmployed = new();
        foreach (DayRecord dr in _daysOutItems)
        {
            if (dr.Set)
            {
                daysEmployed.Add( dr );
                // _daysEmployedItems is filled only here, so DaysEmployed depends on WriteDatabase
                // having run.
                _daysEmployedItems.Add(dr);
            }
            else
            {
                daysNotEmployed.Add(dr);
            }
        }

        // Do the days NOT employed
        DoNotEmployed();

        // Do the days employed
        DoEmployed();

        // Deprecate data that is outside of the employment period
        DeleteOutsideEmploymentBoundary();

        // Func
        void DoEmployed()
        {
            // Chunks are written one after another with separate statements, so a failure in one
            // chunk leaves the statements of earlier chunks already executed.
            foreach (List<DayRecord> drItemsInx in BlockRecords(daysEmployed))
            {
                DoEmployedItem( drItemsInx );
            }
        } // DoEmployed

        // Func
        void DoEmployedItem(List<DayRecord> drItems)
        {
            // Guards against an empty chunk, which would otherwise produce an empty IN list.
            if (drItems == null || drItems.Count == 0)
            {
                return;
            }

            // ----------------  tmxlive -----------------
            // tg_data_map
            List<TgDataMap> tgDataItems = new();

            // ----------------  tmxlive_par -----------------
            // tg_employ_map_p
            List<TgEmployMapP> tgEmployMapItems = new();

            // tg_driver_count_mem
            List<TgDriverCountMem> tgDriverCountMemItems = new();

            // Build val list
            string vals = string.Join(",", drItems.Select(x => SqlBase.escDate(x.T)).ToArray());
            // vals holds the chunk's escaped dates, comma-joined for the IN clause of the final
            // tg_not_employ_map delete.
            foreach (DayRecord dr in drItems)
            {
                // ----------------  tmxlive -----------------
                // tg_data_map
                if (_driverId.HasValue)
                {
                    // tg_data_map rows need a driver id, so without one only the tg_employ_map_p
                    // and tg_driver_count_mem rows are built.
                    tgDataItems.Add(new TgDataMap((uint)_driverId.Value, dr.T, _compCode));
                }

                // ----------------  tmxlive_par-----------------
                // tg_employ_map_p
                tgEmployMapItems.Add(new TgEmployMapP(_memCode, dr.T, true, _source.ToString(), dr.Logic.ToString()));

                // tg_driver_count_mem
                tgDriverCountMemItems.Add(new TgDriverCountMem(_memCode, TgDriverCountMem.EPeriod.day, dr.T, _compCode, _member.SiteNo, _member.TgCustomerContract, 1, true));
            }

            // ----------------  tmxlive -----------------
            // tg_data_map
            if (_driverId.HasValue)
            {
                foreach (TgDataMap tgDataMap in tgDataItems)
                {
                    log("INSERT IGNORE {0}", tgDataMap);
                }
                // Every bulk insert for employed days uses the ignore option, matching the INSERT
                // IGNORE lines logged just before it.
                TgDataMap.BulkInsert(_sqlMain, tgDataItems, true, SqlAtt.EInsertOption.ignore);
            }

            // ----------------  tmxlive_par-----------------
            // tg_driver_count_mem
            foreach (TgDriverCountMem tgDriverCountMem in tgDriverCountMemItems)
            {
                log("INSERT IGNORE {0}", tgDriverCountMem);
            }
            // Each row carries the member's company, site and contract, with one day-period row
            // per employed day.
            TgDriverCountMem.BulkInsert(_sqlPar, tgDriverCountMemItems, true, SqlAtt.EInsertOption.ignore);

            // tg_employ_map_p
            foreach (TgEmployMapP tgEmpMap in tgEmployMapItems)
            {
                log("INSERT IGNORE {0}", tgEmpMap);
            }
            TgEmployMapP.BulkInsert(_sqlPar, tgEmployMapItems, true, SqlAtt.EInsertOption.ignore);

            // Deprecate
            string cmd = string.Format("DELETE FROM tg_not_employ_map WHERE mem_code = {0} AND t IN ({1})", _memCode, vals);
            log("{0}", cmd);
            // Removing the not-employed rows for these days keeps a day from being recorded as
            // both employed and not employed.
            _sqlPar.ExecNon(cmd);

        } // DoEmployedItem

        // Func
        void DoNotEmployed()
        {
            // Get days where not employed, removing all days on tg_data_map AND tg_employ_map and tg_not_employ_map
            foreach (List<DayRecord> drItemsInx in BlockRecords(daysNotEmployed))
            {
                DoNotEmployedItem( drItemsInx );
            }
        } // DoNotEmployed

        // Func
        void DoNotEmployedItem(List<DayRecord> drItems)
        {
            //--------------------------------------------
            //-- TgNotEmploymap
            //--------------------------------------------
            if (drItems == null || drItems.Count == 0)
            {
                return;
            }

            List<TgNotEmployMap> tgNotEmplItems = new();

            string vals = string.Join(",", drItems.Select(x => SqlBase.escDate(x.T)).ToArray());
            foreach (DayRecord dr in drItems)
            {
                // Every false branch in BuildDay sets a reason, so unknown is only a fallback.
                tgNotEmplItems.Add(new TgNotEmployMap(_memCode, dr.T, dr.NotReason ?? TgNotEmployMap.EReason.unknown));
            }

            //--------------------------------------------
            // tg_data_map
            //--------------------------------------------
            if (_driverId.HasValue)
            {
                // Only this company's tg_data_map rows for the driver are removed, so rows other
                // companies hold for those days stay.
                string cmd = string.Format("DELETE FROM tg_data_map WHERE d_id = {0} AND comp_code = {1} AND t In ({2})", _driverId.Value, SqlBase.esc(_compCode), vals);
                log("{0}", cmd);
                _sqlMain.ExecNon(cmd);
            }

            //--------------------------------------------
            // tg_employ_map_p
            //--------------------------------------------
            string vCmd = string.Format("DELETE FROM tg_employ_map_p WHERE mem_code = {0} AND t IN ({1})", _memCode, vals);
            log("{0}", vCmd);
            _sqlPar.ExecNon(vCmd);

            //--------------------------------------------
            // tg_driver_count_mem
            //--------------------------------------------
            vCmd = string.Format("UPDATE tg_driver_count_mem SET tally = 0, dirty = TRUE WHERE mem_code = {0} AND period = 'day' AND t IN ({1})", _memCode, vals);
            log("{0}", vCmd);
            // Count rows are zeroed and flagged dirty rather than deleted.
            _sqlPar.ExecNon(vCmd);

            //--------------------------------------------
            // tg_not_employ_map
            //--------------------------------------------
            foreach (TgNotEmployMap tgNem in tgNotEmplItems)
            {
                log("INSERT IGNORE {0}", tgNem);
            }
            // Uses the replace option, unlike the ignore option used for the employed-day tables.
            TgNotEmployMap.BulkInsert(_sqlPar, tgNotEmplItems, true, SqlAtt.EInsertOption.replace);


        } // DoNotEmployedItem

        // Func
        void DeleteOutsideEmploymentBoundary()
        {
            //--------------------------------------------
            // tg_employ_map_p
            //--------------------------------------------
            if (_maxMemberEmployment != null)
            {
                // Covers every date of the member, not just the processed window, and runs after
                // the employed inserts, so any row outside the range is removed, including rows
                // just inserted. With no employment periods both bounds are null and nothing is
                // trimmed.
                string cmd = "DELETE FROM tg_employ_map_p WHERE mem_code = " + _memCode.ToString() + " AND t > " + SqlBase.escDate(_maxMemberEmployment.Value);
                log("{0}", cmd);
                _sqlPar.ExecNon(cmd);
            }

            if (_minMemberEmployment != null)
            {
                string cmd = "DELETE FROM tg_employ_map_p WHERE mem_code = " + _memCode.ToString() + " AND t < " + SqlBase.escDate(_minMemberEmployment.Value);
                log("{0}", cmd);
                _sqlPar.ExecNon(cmd);
            }

        } // DeleteOutsideEmploymentBoundary

    } // WriteDatabase

    /// <summary>
    /// Calculate the flags, _forceByMemberFlag, _smallCompany.
    /// </summary>
    private void GetFlags()
    {
        // Member
        _forceByMemberFlag = _sqlMain.ExecScBool("SELECT tg_force_all_visible FROM member WHERE mem_code = " + _memCode.ToString());
        logParam("ForceMember", _forceByMemberFlag);

        // Company
        int count = _sqlMain.ExecScInt("SELECT COUNT(*) FROM tg_card_comp WHERE mem_code IS NOT NULL AND comp_code = " + SqlBase.esc(_compCode));
        logParam("CountDrivers", count);

        int max = _sqlMain.ExecScInt("SELECT value FROM registry WHERE key_name = 'tg/max_d_force_map'");
        logParam("MaxDrivers", max);

        // A company is small when its count of member-linked cards is at or below the registry
        // maximum. For example, 4 linked cards with a maximum of 5 gives true, while 6 gives
        // false.
        _smallCompany = count <= max;

        logParam("=> SmallComp", _smallCompany);
    } // GetFlags

    /// <summary>
    /// Get driver id for member
    /// </summary>
    private void GetDriverId()
    {
        // Driver
        string cmd = "SELECT d_id FROM tg_card JOIN tg_card_comp ON tg_card.card_no = tg_card_comp.card_no WHERE mem_code = " + _memCode.ToString();
        _driverId = _sqlMain.ExecScIntN(cmd);

        // Driver ID doesn't exist for this mem_code.
        if (_driverId == 0)
        {
            // A zero result is treated like no result; a null _driverId turns off every
            // tg_data_map step.
            _driverId = null;
        }
    } // GetDriverId

    /// <summary>
    /// Has or has not driver has been on the map before.
    /// </summary>
    private bool HasMapNeverBeenSetBefore()
    {
        // Only whether the date is null matters; the value itself is never used.
        string cmd = "SELECT tg_last_employ_set_defaults_date FROM member WHERE mem_code = " + _memCode.ToString();
        DateTime? dt = _sqlMain.ExecScDateTimeN(cmd);
        return dt == null;
    } // HasMapNeverBeenSetBefore

    /// <summary>
    /// Add tacho plan
    /// </summary>
    private void TachoPlan_To_Map()
    {
        // BETWEEN makes both end dates inclusive; the reader is disposed when the loop ends.
        string cmd = "SELECT DISTINCT t FROM tg_tacho_plan WHERE mem_code = " + _memCode.ToString() +
                    " AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + "' AND '" + _dtEnd.ToString("yyyy-MM-dd") + "'";
        using (IRtMySqlDataReader dr = _sqlPar.Exec(cmd))
        {

            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0);
                log(" ** Found tacho-plan on '{0}' **", dt.MyDate());
                _htTachoPlan.Add(dt);
            }
        }
        logParam("TachoPlan", _htTachoPlan.Count);
    } // TachoPlan_To_Map

    /// <summary>
    /// forced map data?
    /// </summary>
    private void TgEmployMapForce_To_Map()
    {
        // Days listed in tg_employ_map_force are set in BuildDay after notes and before
        // infringements.
        string cmd = "SELECT DISTINCT t FROM tg_employ_map_force WHERE mem_code = " + _memCode.ToString() +
                    " AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + "' AND '" + _dtEnd.ToString("yyyy-MM-dd") + "'";
        using (IRtMySqlDataReader dr = _sqlPar.Exec(cmd))
        {

            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0);
                log(" ** Found force-map on '{0}' **", dt.MyDate());
                _htForceMap.Add(dt);
            }
        }
        logParam("ForceMap", _htForceMap.Count);
    } // TgEmployMapForce_To_Map

    /// <summary>
    /// Have we any infringments for this driver?
    /// </summary>
    private void Infringements_To_Map()
    {
        // Infringements only count for permanent members, so for others _htInfringment stays empty
        // and its BuildDay rule never fires.
        if (!_permanent)
        {
            return;
        }

        string cmd = "SELECT t FROM tg_story_p WHERE mem_code = " + _memCode.ToString() +
                    " AND rec_type = 'infringe' AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + "' AND '" + _dtEnd.ToString("yyyy-MM-dd") + "'";

        using (IRtMySqlDataReader dr = _sqlPar.Exec(cmd))
        {
            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0);
                log(" ** Found infringment on '{0}' **", dt.MyDate());
                _htInfringment.Add(dt);
            }
        }
        logParam("Infringement", _htInfringment.Count);
    } // Infringements_To_Map

    /// <summary>
    /// Have we any note data?
    /// </summary>
    private void Notes_To_Map()
    {
        // DATE(t) merges several notes on one day into one entry, and the time-stamped bounds
        // cover the whole of the end day.
        string cmd = "SELECT DISTINCT DATE(t) FROM tg_story_p WHERE mem_code = " + _memCode.ToString() +
                    " AND rec_type = 'note' AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd 00:00:00") + "' AND '" + _dtEnd.ToString("yyyy-MM-dd 23:59:59") + "'";
        using (IRtMySqlDataReader dr = _sqlPar.Exec(cmd))
        {
            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0);
                log(" ** Found 'Note' data on '{0}' **", dt.MyDate());
                _htNoteData.Add(dt);
            }
        }
        logParam("NoteData", _htNoteData.Count);
    } // Notes_To_Map

    /// <summary>
    /// Have we any activity data?
    /// </summary>
    private void Activity_To_Map()
    {
        // Records at hour 0 and minute 0 are excluded, so an activity stamped at midnight does not
        // by itself mark that day as having data.
        string cmd = "SELECT DISTINCT DATE(t) FROM tg_story_p WHERE mem_code = " + _memCode.ToString() +
                    " AND rec_type = 'act' AND (HOUR(t) != 0 || MINUTE(t) != 0) AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd 00:00:00") + "' AND '" + _dtEnd.ToString("yyyy-MM-dd 23:59:59") + "'";
        using (IRtMySqlDataReader dr = _sqlPar.Exec(cmd))
        {
            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0);
                log(" ** Found data on '{0}' **", dt.MyDate());
                _htAnyData.Add(dt);
            }
        }
        logParam("ActData", _htAnyData.Count);
    } // Activity_To_Map

    /// <summary>
    /// Driver doing multi comanies same day?
    /// </summary>
    private void OtherCompanyWork_To_Map()
    {
        // tg_data_map is keyed by d_id, so without a driver id no day is ever marked as
        // other-company work.
        if (!_driverId.HasValue)
        {
            return;
        }

        // Reads the main connection, where this driver's rows under any other comp_code give the
        // days counted as work elsewhere.
        string cmd = "SELECT DISTINCT t FROM tg_data_map WHERE comp_code != " + SqlBase.esc(_compCode) + " AND d_id = " + _driverId.Value.ToString() +
                    " AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + "' AND '" + _dtEnd.ToString("yyyy-MM-dd") + "'";
        using (IRtMySqlDataReader dr = _sqlMain.Exec(cmd))
        {
            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0);
                log(" ** Found other comp on '{0}' **", dt.ToString("yyyy-MM-dd"));
                _htOtherComp.Add(dt);
            }
        }
        logParam("OtherComp", _htOtherComp.Count);
    } // OtherCompanyWork_To_Map

    /// <summary>
    /// Have we any charts?
    /// </summary>
    private void Charts_To_Map()
    {
        // Charts come from a separate connection from SqlConnections.OpenBlob, opened and disposed
        // within this method.
        using (ISql sqlAnalogueTacho = SqlConnections.OpenBlob())
        {
            string cmd = "SELECT start_duty, end_duty FROM at_chart_img WHERE comp_code = " + SqlBase.esc(_compCode) + " AND mem_code = " + _memCode.ToString() +
                        " AND deleted = FALSE AND start_duty BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + _dtEnd.ToString("yyyy-MM-dd") + " 23:59:59'";
            using (IRtMySqlDataReader dr = sqlAnalogueTacho.Exec(cmd))
            {
                while (dr.Read())
                {
                    // Only the start and end dates of each chart are added. A chart spanning three
                    // days marks its first and last days but not the middle one, and a chart
                    // within one day adds the same date twice.
                    DateTime dt_1 = dr.GetDateTime(0).Date;
                    DateTime dt_2 = dr.GetDateTime(1).Date;
                    log(" ** Found chart from '{0}' to '{1}' **", dt_1.MyDate(), dt_2.MyDate());
                    _htCharts.Add(dt_1);
                    _htCharts.Add(dt_2);
                }
            }
        }
        logParam("ChartDates", _htCharts.Count);
    } // Charts_To_Map

    /// <summary>
    /// Own Vehicle used?
    /// </summary>
    private void Vehicle_To_Map()
    {
        string cmd = "SELECT DISTINCT DATE(t) FROM tg_vu_log JOIN tg_vehicle ON tg_vehicle.comp_code = tg_vu_log.comp_code AND tg_vehicle.veh_code = tg_vu_log.veh_code WHERE mem_code = " + _memCode.ToString() +
                    " AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + _dtEnd.ToString("yyyy-MM-dd") + " 23:59:59' AND hidden = FALSE";

        using (IRtMySqlDataReader dr = _sqlPar.Exec(cmd))
        {
            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0).Date;
                log(" ** Found own veh on '{0}' (tg_vu_log) **", dt.MyDate());
                _htVeh.Add(dt);
            }
        }

        // tg_vu_log_2
        cmd = "SELECT DISTINCT DATE(t) FROM tg_vu_log_2 JOIN tg_vehicle ON tg_vehicle.comp_code = tg_vu_log_2.comp_code AND tg_vehicle.veh_code = tg_vu_log_2.veh_code WHERE mem_code = " + _memCode.ToString() +
                    " AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + _dtEnd.ToString("yyyy-MM-dd") + " 23:59:59' AND hidden = FALSE";

        // Exclude source: SPC, DC3, Manual
        cmd += " AND (source_chart = TRUE OR source_card_veh_rec = TRUE OR source_card_place = TRUE)";
        // The second table counts only rows whose source is a chart, a card vehicle record or a
        // card place.
        using (IRtMySqlDataReader dr = _sqlPar.Exec(cmd))
        {
            while (dr.Read())
            {
                DateTime dt = dr.GetDateTime(0).Date;
                log(" ** Found own veh on '{0}' (tg_vu_log_2) **", dt.MyDate());
                // The Contains check keeps a day found in both tables as a single entry.
                if (!_htVeh.Contains(dt))
                {
                    _htVeh.Add(dt);
                }
            }
        }
        logParam("OwnVeh", _htVeh.Count);
    } // Vehicle_To_Map

    /// <summary>
    /// Copies the dates of the employed days into a new list in date order; it is empty when every
    /// day was unset.
    /// </summary>
    public List<DateTime> DaysEmployed()
    {
        List<DateTime> ret = new();

        foreach (DayRecord dr in _daysEmployedItems)
        {
            ret.Add(dr.T);
        }
        return ret;
    } // DaysEmployed

    public List<DayRecord> GetTgEmployMap()
    {
        // Returns the internal list itself, not a copy, so changes made by the caller also change
        // what DaysEmployed reports.
        return _daysEmployedItems;
    } // GetTgEmployMap

    [DebuggerStepThrough]
    private void logParam(string name, DateTime dt)
    {
        // Pads the name to 25 characters so the values in the log line up.
        log("  {0,25}: {1}", name, dt.MyDate());
    }

    [DebuggerStepThrough]
    private void logParam(string name, DateTime? dt)
    {
        log("  {0,25}: {1}", name, dt.MyDate());
    }

    [DebuggerStepThrough]
    private void logParam(string name, string val)
    {
        log("  {0,25}: {1}", name, val);
    }

    [DebuggerStepThrough]
    private void logParam(string name, int? val)
    {
        // A null value prints as the word null.
        log("  {0,25}: {1}", name, val == null ? "null" : val.Value.ToString());
    }

    [DebuggerStepThrough]
    private void logParam(string name, bool b)
    {
        log("  {0,25}: {1}", name, b);
    }

    [DebuggerStepThrough]
    private void log(string format, params object[] args)
    {
        try
        {
            // Every line gets the DefMap| prefix; with no delegate nothing is logged, and an
            // exception thrown by the delegate is recorded through RTException.AddException
            // instead of stopping the map build.
            _logDelegate?.Invoke("DefMap|" + format, args);
        }
        catch (Exception ex)
        {
            RTException.AddException(ex);
        }
    } // log
}
