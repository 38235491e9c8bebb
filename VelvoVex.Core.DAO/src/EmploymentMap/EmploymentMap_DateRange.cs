/*
 * Works out the first and last day an employment map run should cover for one member. It draws on
 * forced dates, the member's stored employ dates, the presentation and creation dates, the archive
 * age and the current UTC day. The constructor loads the member row and computes DateStart and
 * DateEnd immediately, so both are ready when construction returns.
 */
using System;
using VelvoVex.Core.DAO.AutoPurge;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.EmploymentMap;

public class EmploymentMap_DateRange
{
    public DateTime DateStart { get; private set; }

    public DateTime DateEnd { get; private set; }

    private readonly ISql _sqlMain;
    private readonly int _memCode;
    private readonly DateTime? _forceStartDate;
    private readonly DateTime? _forceEndDate;
    private readonly DateTime? _forceSingleTestDate;
    private readonly Log.LogDelegate _logDelegate;
    private readonly string _compCode;

    /// <summary>
    /// Loaded from the member row, then adjusted in place by DefineDateRange before the start is
    /// chosen.
    /// </summary>
    private DateTime? _lastEmploySetDefaultsDate;
    private DateTime? _lastEmployDataDate;
    private IRtMySqlDateTime _creationDate_My;
    private DateTime? _startDatePresentation;

    public EmploymentMap_DateRange(ISql sqlMain, int memCode, DateTime? forceStartDate = null,
        DateTime? forceEndDate = null, DateTime? forceSingleTestDate = null, Log.LogDelegate logDelegate = null)
    {
        _sqlMain = sqlMain;
        _memCode = memCode;
        _forceStartDate = forceStartDate;
        _forceEndDate = forceEndDate;
        _forceSingleTestDate = forceSingleTestDate;
        _logDelegate = logDelegate;
        _compCode = MemberCache.Get(_sqlMain, _memCode).CompCode;
        DefineDateRange();
    }

    private void DefineDateRange()
    {
        GetMemberDetails();
        log("forceStart                    '{0}'", _forceStartDate.MyDate());
        log("forceEnd                      '{0}'", _forceEndDate.MyDate());
        log("setDefaultsDate               '{0}'", _lastEmploySetDefaultsDate.MyDate());
        log("employDataDate                '{0}'", _lastEmployDataDate.MyDate());
        log("startDatePresentation         '{0}'", _startDatePresentation.MyDate());

        DateTime creationDate = GetCreationDate();
        log("creationDate                  '{0}'", creationDate.MyDate());
        // When both forced dates are given, they are used as they are, and every other rule below,
        // including the archive clamp, is skipped.
        if (_forceEndDate.HasValue && _forceStartDate.HasValue)
        {
            DateStart = _forceStartDate.Value;
            DateEnd = _forceEndDate.Value;
        }
        else
        {
            // A forced start earlier than the set-defaults date, or with no such date, moves
            // set-defaults to the day before it. With set-defaults on day 10 and a forced start on
            // day 5, set-defaults becomes day 4, and the start becomes day 5.
            if (_forceStartDate.HasValue && (_lastEmploySetDefaultsDate == null || _forceStartDate.Value < _lastEmploySetDefaultsDate.Value))
            {
                _lastEmploySetDefaultsDate = _forceStartDate.Value.AddDays(-1);
                log("setDefaultsDate (from force)  '{0}'", _lastEmploySetDefaultsDate.MyDate());
            }

            // The data date is first raised to the presentation date and then replaces
            // set-defaults when later; a null presentation date makes the comparison false and
            // leaves it as it is.
            if (_lastEmployDataDate.HasValue)
            {
                if (_lastEmployDataDate < _startDatePresentation)
                    _lastEmployDataDate = _startDatePresentation;

                if (_lastEmploySetDefaultsDate == null || _lastEmployDataDate > _lastEmploySetDefaultsDate)
                    _lastEmploySetDefaultsDate = _lastEmployDataDate;
            }

            // The start is the presentation date when it comes after set-defaults, else the day
            // after set-defaults, else 28 days before creation.
            if (_startDatePresentation.HasValue && (_lastEmploySetDefaultsDate == null || _lastEmploySetDefaultsDate.Value < _startDatePresentation))
            {
                DateStart = _startDatePresentation.Value;
                log("Start Logic: From startDatePresentation");
            }
            else if (_lastEmploySetDefaultsDate != null)
            {
                DateStart = _lastEmploySetDefaultsDate.Value.AddDays(1);
                log("Start Logic: From setDefaultsDate");
            }
            else
            {
                DateStart = creationDate.AddDays(-28);
                log("Start Logic: From creationDate");
            }

            // Only for demo companies can a forced start pull the start earlier than the rules
            // above chose.
            if (BuildEmploymentMap.IsDemo(_sqlMain, _compCode) && _forceStartDate.HasValue && DateStart > _forceStartDate.Value)
            {
                DateStart = _forceStartDate.Value;
                log("Start Logic: From demo & forceStart");
            }

            // The end is tomorrow in UTC unless a forced end is given.
            DateTime curDate = DateTime.UtcNow.Date;
            DateEnd = curDate;
            DateEnd += TimeSpan.FromDays(1);

            if (_forceEndDate.HasValue)
                DateEnd = _forceEndDate.Value;

            // The start is never earlier than the age Purge.GetOldestRecAge returns for
            // tg_employ_map_p.
            DateTime archiveAge = Purge.GetOldestRecAge(_sqlMain, ETableName.tg_employ_map_p);
            if (archiveAge > DateStart)
            {
                DateStart = archiveAge;
                log("Start Login:  From AutoPurge table age '{0}'", archiveAge.MyDt());
            }

            // A single test date collapses the range to that one day, overriding everything above
            // in this branch.
            if (_forceSingleTestDate.HasValue)
            {
                DateEnd = curDate = _forceSingleTestDate.Value;
                DateStart = curDate;
                log("Start Logic: Testing force date value");
            }
        }

        log("=> dtStart   '{0}'", DateStart.MyDate());
        log("=> dtEnd     '{0}'", DateEnd.MyDate());
    }

    private void GetMemberDetails()
    {
        string sql = "SELECT tg_last_employ_set_defaults_date, tg_last_employ_data_date, creation_date, start_date_presentation FROM member WHERE mem_code = " + _memCode;
        using (var q = _sqlMain.Exec(sql))
        {
            if (!q.Read())
                throw new Exception("Unknown member code '" + _memCode + "'");

            _lastEmploySetDefaultsDate = q.GetDateTimeN(0);
            _lastEmployDataDate = q.GetDateTimeN(1);
            // Read as a MySQL date value so that an invalid stored date can be detected in
            // GetCreationDate.
            _creationDate_My = q.GetMySqlDateTime(2);
            _startDatePresentation = q.GetDateTimeN(3);
        }
    }

    /// <summary>
    /// Uses the stored creation date unless it is invalid or in year 2000 or earlier. In that case
    /// today in UTC is used and written back to the member row.
    /// </summary>
    private DateTime GetCreationDate()
    {
        DateTime dt;
        if (_creationDate_My.IsValidDateTime)
        {
            dt = _creationDate_My.GetDateTime();
            if (dt.Year <= 2000)
                SetNow();
        }
        else
        {
            SetNow();
        }

        return dt;

        void SetNow()
        {
            dt = DateTime.UtcNow.Date;
            _sqlMain.ExecNon("UPDATE member SET creation_date = " + SqlBase.escDate(dt) + " WHERE mem_code = " + _memCode);
        }
    }

    /// <summary>
    /// Prefixes messages with "DateRge|" and does nothing without a delegate.
    /// </summary>
    private void log(string format, params object[] args)
    {
        if (_logDelegate == null) return;
        format = "DateRge|" + format;
        _logDelegate(format, args);
    }
}//cls
