/*
 * Builds an agency member's daily employment map from vehicle-unit log activity: a day counts as
 * employed only when the member appears in a log against a vehicle that is not deleted and had not
 * left yet. All the work runs in the constructor in a fixed order. The driver id and the start and
 * end dates are resolved first, and a report line is appended. Qualifying days are then gathered
 * into _htVeh, old map rows are purged and rebuilt, and finally the member row records how far the
 * map was set. The methods share one _query builder, and each clears it before use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.EmploymentMap;

internal class BuildEmploymentMap_UnnatendedAgency
{
    private readonly ISql _sqlMain;
    private readonly ISql _sqlPar;
    /// <summary>
    /// Static, so turning the report off or changing ReportFileName affects every instance in the
    /// process.
    /// </summary>
    public static bool WriteReportLog = true;
    public static string ReportFileName = "/var/log/sdi/unattended_employ_map.txt";
    /// <summary>
    /// Serialises appends to the shared report file across threads.
    /// </summary>
    private static readonly object reportLock = new object();

    private readonly StringBuilder _query = new StringBuilder();
    private readonly int _memCode;
    private readonly string _compCode;
    private readonly int _driverId;
    private readonly Member _member;
    private readonly DateTime _dtStart;
    private readonly DateTime _dtEnd;
    private readonly char _cSource;
    private DateTime? _maxDriverData;
    private DateTime? _memberLastEmploySetDefaultsDate;
    private DateTime? _memberStartDate;
    private DateTime? _memberCreationDate;
    private DateTime? _memberStartDatePresenation;
    private Log.LogDelegate _logDelegate;
    /// <summary>
    /// Days on which the member used a qualifying vehicle; filled by GetValidVehicles and read by
    /// PopulateTgEmployMap, so it must be filled first.
    /// </summary>
    private DayHashSet _htVeh = new DayHashSet();

    public BuildEmploymentMap_UnnatendedAgency(ISql sqlMain, ISql sqlPar, int memCode, char cSource, Log.LogDelegate logDelegate = null)
    {
        _sqlMain = sqlMain;
        _sqlPar = sqlPar;
        _memCode = memCode;
        _cSource = cSource;
        _logDelegate = logDelegate;
        // Fetched before the date queries because _compCode, and later the site number and
        // contract, come from this member.
        _member = MemberCache.Get(sqlMain, memCode, true, false);
        _compCode = _member.CompCode;
        _driverId = GetDriverId();
        _dtStart = GetStartDate();
        _dtEnd = GetEndDate();

        log("#####  Unattended Agency Employment Map  #####");
        log("memCode   '{0}'", _memCode);
        log("source:   '{0}'", _cSource);
        log("compCode: '{0}'", _compCode);
        log("driverId: '{0}'", _driverId);
        log("dtStart:  '{0}'", _dtStart.MyDate());
        log("dtEnd:    '{0}'", _dtEnd.MyDate());

        // Runs after the date lookups because it prints the fields they set.
        WriteReport();
        GetValidVehicles();
        PopulateTgEmployMap();
        SetMemberDates();
    }

    /// <summary>
    /// Purges, then rewrites map rows for every day from _dtStart through _dtEnd inclusive. Each
    /// day with a vehicle adds a row to one multi-row INSERT IGNORE for tg_employ_map_p (set TRUE,
    /// logic 'v') and one for tg_data_map, plus a tally of 1 in tg_driver_count_mem. A day without
    /// a vehicle becomes an agencyVehMiss not-employed record. For a three-day range with a vehicle
    /// only on the middle day, each insert carries one row and two not-employed records are
    /// written.
    /// </summary>
    private void PopulateTgEmployMap()
    {
        //delete existing data first...
        EmploymentMap_Purge.DoPurge(_sqlMain, _sqlPar, _memCode, _driverId);

        var qPar = new StringBuilder(
            "INSERT IGNORE INTO tg_employ_map_p (mem_code, t, is_set, source, logic) VALUES ");
        var qMain = new StringBuilder(
            "INSERT IGNORE INTO tg_data_map (d_id, t, comp_code) VALUES ");
        var qCount = new StringBuilder(
            "INSERT IGNORE INTO tg_driver_count_mem (mem_code, period, t, comp_code, site_no, contract, tally) VALUES ");

        // The flags record whether a first row was appended, so commas go only between rows and an
        // empty statement is never executed.
        bool parNeedsInsert = false
            , countNeedsInsert = false;

        var nem = new List<TgNotEmployMap>();
        string sCompCode = SqlBase.esc(_compCode);
        for (DateTime dtNext = _dtStart; dtNext <= _dtEnd; dtNext = dtNext.AddDays(1))
        {
            string escDt = SqlBase.escDate(dtNext);
            if (!_htVeh.Contains(dtNext))
            {
                nem.Add(
                    new TgNotEmployMap(_memCode, dtNext, TgNotEmployMap.EReason.agencyVehMiss));
                continue;
            }

            // qMain grows row for row with qPar, so one flag places the commas for both.
            if (parNeedsInsert)
            {
                qPar.Append(',');
                qMain.Append(',');
            }
            else parNeedsInsert = true;

            qPar.Append($"({_memCode},{escDt},TRUE,'{_cSource}','v')");

            qMain.Append($"({_driverId},{escDt},{sCompCode})");

            // Days before year 2008 get map rows but no count row, so countNeedsInsert can stay
            // false while parNeedsInsert is true.
            if (dtNext.Year >= 2008)
            {
                if (countNeedsInsert) qCount.Append(',');
                else countNeedsInsert = true;

                qCount.AppendFormat("({0},'day',{1},{2},{3},{4},1)",
                    _memCode, escDt, sCompCode,
                    _member.SiteNo, SqlBase.esc(_member.TgCustomerContract)
                );
            }
        }

        if (parNeedsInsert)
        {
            log("{0}", qPar);
            _sqlPar.ExecNon(qPar);

            // A zero driver id writes no tg_data_map rows; the member-keyed rows are still
            // written.
            if (_driverId != 0)
            {
                log("{0}", qMain);
                _sqlMain.ExecNon(qMain);
            }
        }

        foreach (var item in nem)
        {
            log("INSERT IGNORE {0}", item);
        }

        TgNotEmployMap.BulkInsert(_sqlPar, nem);

        if (countNeedsInsert)
        {
            log("{0}", qCount);
            _sqlPar.ExecNon(qCount);
        }
    }

    /// <summary>
    /// Stores the day before _dtEnd as both the set-defaults date and the data date. GetStartDate
    /// starts from the stored set-defaults date, so the next run begins one day before this run's
    /// end. Any failure is rethrown with the member code and end date added for context.
    /// </summary>
    private void SetMemberDates()
    {
        try
        {
            DateTime toDate = _dtEnd.AddDays(-1);
            _query.Length = 0;
            _query.AppendFormat("UPDATE member " +
                                "SET tg_last_employ_set_defaults_date = {0}, " +
                                "tg_last_employ_data_date = {0} " +
                                "WHERE mem_code = {1}",
                SqlBase.escDate(toDate), _memCode);
            _sqlMain.ExecNon(_query);
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format("mem='{0}' endDate='{1}'\r\n{2}", _memCode, _dtEnd.MyDt(), ex));
        }
    }

    /// <summary>
    /// Collects distinct days from tg_vu_log and tg_vu_log_2 using the same filter and merges both
    /// into _htVeh. A log row counts only if its time lies between the start day at 00:00:00 and
    /// the end day at 23:59:59, the vehicle is neither deleted nor hidden, and the vehicle has no
    /// leaving date or the log time comes before it.
    /// </summary>
    private void GetValidVehicles()
    {
        _query.Length = 0;
        _query.Append(
            "SELECT DISTINCT DATE(t) " +
            "FROM tg_vu_log JOIN tg_vehicle ON tg_vehicle.comp_code = tg_vu_log.comp_code AND tg_vehicle.veh_code = tg_vu_log.veh_code " +
            "WHERE mem_code = " + _memCode +
                  " AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + _dtEnd.ToString("yyyy-MM-dd") + " 23:59:59'" +
                  " AND (tg_vehicle.date_left IS NULL OR tg_vu_log.t < tg_vehicle.date_left) " +
                  " AND tg_vehicle.deleted = FALSE " +
                  " AND hidden = FALSE");

        DateTime dt;
        using (IRtMySqlDataReader q = _sqlPar.Exec(_query))
            while (q.Read())
            {
                dt = q.GetDateTime(0).Date;
                log(" ** Found own veh on '{0}' (tg_vu_log) **", dt.ToString("yyyy-MM-dd"));
                _htVeh.Add(dt);
            }

        _query.Length = 0;
        _query.Append(
            "SELECT DISTINCT DATE(t) " +
            "FROM tg_vu_log_2 JOIN tg_vehicle ON tg_vehicle.comp_code = tg_vu_log_2.comp_code AND tg_vehicle.veh_code = tg_vu_log_2.veh_code " +
            "WHERE mem_code = " + _memCode +
                  " AND t BETWEEN '" + _dtStart.ToString("yyyy-MM-dd") + " 00:00:00' AND '" + _dtEnd.ToString("yyyy-MM-dd") + " 23:59:59'" +
                  " AND (tg_vehicle.date_left IS NULL OR tg_vu_log_2.t < tg_vehicle.date_left) " +
                  " AND tg_vehicle.deleted = FALSE " +
                  " AND hidden = FALSE");

        using (IRtMySqlDataReader q = _sqlPar.Exec(_query))
            while (q.Read())
            {
                dt = q.GetDateTime(0).Date;
                log(" ** Found own veh on '{0}' (tg_vu_log_2) **", dt.ToString("yyyy-MM-dd"));
                if (!_htVeh.Contains(dt))
                    _htVeh.Add(dt);
            }

        log("OwnVehCount {0}", _htVeh.Count);
    }

    /// <summary>
    /// Looks up the member's d_id through the card tables; the value is passed to the purge and
    /// written into tg_data_map rows.
    /// </summary>
    private int GetDriverId()
    {
        _query.Length = 0;
        _query.Append("SELECT d_id FROM tg_card JOIN tg_card_comp ON tg_card.card_no = tg_card_comp.card_no " +
                      "WHERE mem_code = " + _memCode);
        return _sqlMain.ExecScInt(_query);
    }

    /// <summary>
    /// The end is tomorrow in UTC, pulled back to the day of max_driver_data when that is earlier;
    /// MinValue counts as no value. If today is day 10, the end starts at day 11, and a
    /// max_driver_data on day 5 moves it to day 5.
    /// </summary>
    private DateTime GetEndDate()
    {
        DateTime ret;

        var today = DateTime.UtcNow.Date;
        ret = today.AddDays(1);

        _query.Length = 0;
        _query.AppendFormat("SELECT max_driver_data FROM member WHERE mem_code = '{0}'", _memCode);
        _maxDriverData = _sqlMain.ExecScDateTimeN(_query);

        if (_maxDriverData == DateTime.MinValue)
            _maxDriverData = null;

        if (_maxDriverData.HasValue)
        {
            if (_maxDriverData.Value.Date < ret)
            {
                ret = _maxDriverData.Value.Date;
            }
        }

        return ret;
    }

    /// <summary>
    /// The start is tg_last_employ_set_defaults_date, else start_date_presentation, else 28 days
    /// before creation_date. Any failure, including an unknown member or a null creation date
    /// reached by the last branch, is logged and recorded. When no start was picked, it falls back
    /// to 28 days before the current UTC time.
    /// </summary>
    private DateTime GetStartDate()
    {
        DateTime? ret = null;
        _query.Length = 0;
        _query.Append("SELECT tg_last_employ_set_defaults_date, creation_date, start_date, start_date_presentation " +
                      "FROM member " +
                      "WHERE mem_code = " + _memCode);

        try
        {
            using (IRtMySqlDataReader q = _sqlMain.Exec(_query))
            {
                if (!q.Read())
                    throw new RTException("Unknown member code '" + _memCode + "' passed to TgEmployMap.GetStartDate()");

                _memberLastEmploySetDefaultsDate = q.GetDateTimeN(0);
                // MinValue is treated as null so the next source is tried.
                if (_memberLastEmploySetDefaultsDate == DateTime.MinValue)
                    _memberLastEmploySetDefaultsDate = null;

                _memberCreationDate = q.GetDateTimeN(1);
                _memberStartDate = q.GetDateTimeN(2);
                _memberStartDatePresenation = q.GetDateTimeN(3);

                if (_memberLastEmploySetDefaultsDate.HasValue)
                {
                    ret = _memberLastEmploySetDefaultsDate.Value;
                }
                else if (_memberStartDatePresenation.HasValue)
                {
                    ret = _memberStartDatePresenation.Value;
                }
                else
                {
                    ret = _memberCreationDate.Value;
                    ret -= TimeSpan.FromDays(28);
                }
            }
        }
        catch (Exception ex)
        {
            log("Error for mem_code='{0}':\r\n{1}", _memCode, ex);
            RTException.AddException(ex);

            //Set to default value
            if (ret == null)
            {
                DateTime today = DateTime.UtcNow;
                ret = today.AddDays(-28);
            }
        }

        return ret.Value;
    }

    /// <summary>
    /// Appends one line per run with the chosen range and the member dates behind it. Errors are
    /// recorded, not rethrown, so a file that cannot be written does not stop the map build.
    /// </summary>
    private void WriteReport()
    {
        if (!WriteReportLog)
            return;

        try
        {
            lock (reportLock)
            {
                using (var sw = new StreamWriter(ReportFileName, true))
                {
                    sw.WriteLine("{0}| mem='{1}' startParse='{2}' endParse='{3}' " +
                                 "| maxDriverData='{4}' memberLastEmploySetDefaultsDate='{5}' memberStartDate='{6}', memberCreationDate='{7}'",
                        DateTime.UtcNow.MyDt(), _memCode, _dtStart.MyDate(), _dtEnd.MyDate(),
                        _maxDriverData.MyDt(), _memberLastEmploySetDefaultsDate.MyDate(), _memberStartDate.MyDate(), _memberCreationDate.MyDate());
                }
            }
        }
        catch (Exception ex)
        {
            RTException.AddException(ex);
        }
    }

    /// <summary>
    /// Prefixes each message with "UnAt| " and does nothing when no delegate was given.
    /// </summary>
    private void log(string format, params object[] args)
    {
        if (_logDelegate == null) return;
        format = $"UnAt| {format}";
        _logDelegate(format, args);
    }

}//cls
