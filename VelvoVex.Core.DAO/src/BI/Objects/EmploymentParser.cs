/*
 * Rebuilds a member's employment periods from their raw employment records, stores them in the
 * employment_parsed table, and answers whether a given day falls in, between or after employment.
 * The constructor loads the member and the raw records. ParseData then runs inside an optional
 * transaction: it folds the records one by one into a list of periods, replaces the stored
 * periods, and writes the furlough flag and presentation start date derived from them. It then
 * reloads the periods by start date and builds PresentedEmployment, which is all IsInEmployment
 * reads. Furlough status at a finish date comes from audit log entries, or from a test set
 * supplied beforehand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Core.DAO.Cache;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Foundation.BaseException;
using _ = VelvoVex.Core.DAO.Objects.SQL_COLUMN;

namespace VelvoVex.Core.DAO.BI.Objects
    {
    /// <summary>
    /// MemCode and _member are fixed at construction, so each instance serves a single member.
    /// </summary>
    public class EmploymentParser
        {
        /// <summary>
        /// Static, so switching it off affects every instance; when false, ParseData's deletes,
        /// inserts and updates run without a transaction and nothing is rolled back on failure.
        /// </summary>
        public static bool UseTransactions = true;
        /// <summary>
        /// When null, log does nothing and the constructor skips listing the loaded records.
        /// </summary>
        public Log.LogDelegate _logDelegate;
        public int MemCode { get; private set; }
        readonly Member _member;
        public List<Employment> EmploymentItems { get; private set; }
        public List<EmploymentParsed> EmploymentParsed { get; private set; }
        public List<PresentedEmploymentPeriod> PresentedEmployment { get; private set; }
        /// <summary>
        /// Finish dates that GetFurloughed reports as furloughed without querying the audit log;
        /// null unless SetFurloughTestData was called.
        /// </summary>
        HashSet<DateTime> _htFurthoughTestData;
        /// <summary>
        /// Months searched on each side of a finish date in the audit log.
        /// </summary>
        const int FurloughMonthSearchTolerance = 24;

        public EmploymentParser (ISql sqlMain, int memCode, Log.LogDelegate logDelegate = null)
            {
            MemCode = memCode;
            _member = MemberCache.Get (sqlMain, memCode, true, false);
            _logDelegate = logDelegate;

            log ("EmploymentParser(memCode='{0}')", memCode);

            // Rows arrive ordered by creation time, which is the order DoParse folds them in; it
            // also makes the first row the source of the fallback start date.
            EmploymentItems = GetEmploymentItems (sqlMain);
            if (_logDelegate != null)
                {
                log ("Items: '{0}'", EmploymentItems.Count ());
                foreach (var e in EmploymentItems)
                    log ("  {0}", e);
                }

            // Stays null until ParseData or SetEmploymentPeriods assigns it.
            EmploymentParsed = null;
            }

        [System.Diagnostics.DebuggerStepThrough]
        void log (string format, params object[] args)
            {
            if (_logDelegate == null)
                return;

            // Every message gets this prefix; args go to the delegate unformatted.
            format = $"EmpPar| {format}";
            _logDelegate (format, args);
            }

        List<Employment> GetEmploymentItems (ISql sqlMain)
            {
            var _w = $"{_.mem_code} = {MemCode} ORDER BY {_.created}";
            return Employment.SelectList (sqlMain, _w);
            }

        /// <summary>
        /// Exceptions are not rethrown. After a rollback they are logged and handed to RTException,
        /// and PresentedEmployment keeps its previous value, which is null on a first run.
        /// </summary>
        public void ParseData (ISql sqlMain)
            {
            log ("ParseData()");

            try
                {
                if (UseTransactions)
                    sqlMain.TransactionStart ();

                // The order matters: DoParse writes the table, the reload reads back what was
                // written, and the presentation dates are built from that reload.
                DoParse (sqlMain);
                GetEmploymentParsedItems (sqlMain);
                CreatePresentationDates ();

                if (UseTransactions)
                    sqlMain.TransactionCommit ();
                }
            catch (Exception e)
                {
                if (UseTransactions)
                    {
                    // Rollback failures are swallowed so the original exception is the one logged
                    // and recorded.
                    try
                        {
                        sqlMain.TransactionRollback ();
                        }
                    catch
                        {
                        }
                    }

                log ("{0}", e);
                RTException.AddException (e);
                }
            }

        /// <summary>
        /// Builds one PresentedEmploymentPeriod per stored period, in start-date order; the finish
        /// is copied as stored.
        /// </summary>
        void CreatePresentationDates ()
            {
            var markedFirst = true;
            PresentedEmployment = new List<PresentedEmploymentPeriod> ();
            foreach (var e in EmploymentParsed)
                {
                if (markedFirst)
                    {
                    // A period's StartDatePresentation is used when set, its StartDate otherwise.
                    var _do = e.StartDatePresentation == null ? e.StartDate : e.StartDatePresentation.Value;
                    PresentedEmployment.Add (new PresentedEmploymentPeriod (_do, e.FinishDate));
                    }
                else
                    {
                    PresentedEmployment.Add (new PresentedEmploymentPeriod (e.StartDate, e.FinishDate));
                    }
                }
            }

        /// <summary>
        /// Reads back what DoParse inserted, or the earlier rows when DoParse had nothing to parse,
        /// replacing anything set through SetEmploymentPeriods.
        /// </summary>
        void GetEmploymentParsedItems (ISql sqlMain)
            {
            var _w = $"{_.mem_code} = {MemCode} ORDER BY {_.start_date}";
            EmploymentParsed = VelvoVex.Core.DAO.Objects.EmploymentParsed.SelectList (sqlMain, _w);
            return;
            }

        /// <summary>
        /// Replaces any earlier test set, and duplicate dates collapse; GetFurloughed matches on
        /// the exact DateTime, time of day included.
        /// </summary>
        public void SetFurloughTestData (IEnumerable<DateTime> data)
            {
            _htFurthoughTestData = new HashSet<DateTime> ();
            foreach (var e in data)
                _htFurthoughTestData.Add (e);
            }

        /// <summary>
        /// The list is used as given; ParseData overwrites it with the stored rows.
        /// </summary>
        public void SetEmploymentPeriods (List<EmploymentParsed> periods)
            {
            EmploymentParsed = periods;
            }

        /// <summary>
        /// Throws unless PresentedEmployment has been built. An empty list, or a day before the
        /// first start, counts as employed. Example: with periods day 10 to day 40 and an open
        /// period from day 60, day 50 passes the early checks, matches neither period and returns
        /// between_employment.
        /// </summary>
        public EEmploymentPeriod IsInEmployment (DateTime day)
            {
            // Drops the time of day so the finish day counts as employed for all of its hours.
            day = day.Date;
            if (PresentedEmployment == null)
                throw new Exception ($"{nameof (PresentedEmployment)} is null.");

            if (PresentedEmployment.Count () == 0)
                return EEmploymentPeriod.employed;

            var first = PresentedEmployment.First ();
            var last = PresentedEmployment.Last ();

            if (PresentedEmployment.Count == 0)
                return EEmploymentPeriod.employed;

            // An open-ended last period means no day is ever after employment.
            if (last.FinishEmp != null)
                if (day > last.FinishEmp.Value)
                    return EEmploymentPeriod.after_employment;

            if (day < first.StartEmp)
                return EEmploymentPeriod.employed;

            var bEmployed = false;
            for (int i = 0; i < PresentedEmployment.Count; i++)
                {
                var item = PresentedEmployment[i];
                // The first period needs no start check because days before its start have already
                // returned.
                if (i == 0)
                    {
                    if (item.FinishEmp == null)
                        {
                        bEmployed = true;
                        }
                    else
                        {
                        if (day <= item.FinishEmp.Value)
                            bEmployed = true;
                        }
                    }
                else
                    {
                    if (item.FinishEmp == null)
                        {
                        if (day >= item.StartEmp)
                            bEmployed = true;
                        }
                    else
                        {
                        if (day >= item.StartEmp)
                            if (day <= item.FinishEmp.Value)
                                bEmployed = true;
                        }
                    }

                // The first matching period ends the search.
                if (bEmployed)
                    return EEmploymentPeriod.employed;
                }

            return EEmploymentPeriod.between_employment;
            }

        /// <summary>
        /// Folds the raw records in creation order into parsedItems, each record adding a period,
        /// replacing later periods, or amending the last one. Each processed record is marked
        /// parsed with a snapshot of the list. The member's stored periods are then replaced
        /// wholesale, and the furlough flag and presentation date are written. With no records it
        /// returns before any of this, leaving stored periods untouched.
        /// </summary>
        void DoParse (ISql sqlMain)
            {
            if (EmploymentItems == null || EmploymentItems.Count () == 0)
                return;

            var parsedItems = new List<EmploymentParsed> ();

            var empZero = EmploymentItems.First ();
            // A creation date before 2000 is treated as unset and replaced by the day the row was
            // created.
            if (empZero.CreationDate.Year < 2000)
                empZero.CreationDate = empZero.Created.Date;
            // Start used for any record without StartDate; for example, a creation date on day 40
            // gives day 12.
            var startDateFromCreationDate = (empZero.CreationDate).AddDays (-28);

            foreach (Employment employment in EmploymentItems)
                {
                log ("  Parse: [id='{0}' startDate='{1}' finishDate='{2}']", employment.Id, employment.StartDate.MyDate (), employment.FinishDate.MyDate ());

                // Skipped records are neither marked parsed nor written back.
                if (employment.DoNotParse == true)
                    continue;

                // Recreate all periods
                // The strategy is to remove all previous employment periods and
                // create a new set.
                // The process is reliable enough to re-create the whole set.

                void createParsedSet ()
                    {
                    // curParsingIntent collects the flags describing how this record's dates were
                    // interpreted; they go onto whichever period the record creates or amends.
                    void addIntentionality (EEmploymentParsedFlags curParsingIntent)
                        {
                        var startDatePresented = employment.StartDate ?? startDateFromCreationDate;

                        DateTime? finishDateParsed = employment.FinishDate;
                        // A finish before the start is dropped here and resolved just below.
                        if (employment.FinishDate == null || employment.FinishDate < startDatePresented)
                            {
                            finishDateParsed = null;
                            }
                        EmploymentParsed lastPeriodParsed = parsedItems.Count () == 0 ? null : parsedItems.Last ();
                        if (finishDateParsed == null)
                            {
                            if (employment.FinishDate != null)
                                {
                                if (employment.FinishDate < startDatePresented)
                                    {
                                    curParsingIntent |= EEmploymentParsedFlags.FinishBeforeStart;
                                    // With no previous period, or one that is open or ends before
                                    // this start, the finish is re-derived from this record's own
                                    // dates; otherwise the previous period's finish is reused.
                                    if (lastPeriodParsed == null || lastPeriodParsed.FinishDate == null || lastPeriodParsed.FinishDate < startDatePresented)
                                        {
                                        // A: What if this employee was taken right on, see 2017-07-3 & 2017-07-17 intake
                                        //    Then real creation date (CreationDate) is 2017-07-10, mark as employment date
                                        if (employment.Created.Date >= employment.StartDate)
                                            {
                                            // Example: start day 10, finish day 3, row created day
                                            // 12, so the period finishes on day 12. A record
                                            // without StartDate compares false and takes the
                                            // branch below.
                                            finishDateParsed = employment.Created.Date;
                                            curParsingIntent |= EEmploymentParsedFlags.FinishSetToDateOfEntry;
                                            }
                                        else
                                            {
                                            // Collapses the period to its single start day.
                                            finishDateParsed = startDatePresented;
                                            curParsingIntent |= EEmploymentParsedFlags.FinishSetToStartDate;
                                            }
                                        }
                                    else
                                        {
                                        // The previous finish is not null here, because a null
                                        // finish took the branch above.
                                        finishDateParsed = lastPeriodParsed.FinishDate;
                                        curParsingIntent |= EEmploymentParsedFlags.FinishIgnored;
                                        }
                                    }
                                }
                            }

                        if (employment.FinishDate != null && finishDateParsed == null)
                            {
                            // ignore early finish on employment
                            return;
                            }

                        // Looked up before it is known which period, if any, will use it.
                        bool finishFurloughed = GetFurloughed (sqlMain, finishDateParsed);

                        // there are two sets of starting dates, one with a mask and one without.
                        var startDate_orig = GetStartDate_Orig (employmentAmend: false);

                        // The first period starts at the presented start and gets the
                        // 28-day-earlier value from GetStartDate_Orig.
                        if (parsedItems.Count == 0)
                            {
                            var eItem = new EmploymentParsed (MemCode, _member.SiteNo, _member.CompCode, startDatePresented, startDate_orig, finishDateParsed, finishFurloughed, flags: 0);
                            eItem.SetEFlags (curParsingIntent);
                            parsedItems.Add (eItem);
                            return;
                            }

                        if (lastPeriodParsed.FinishDate != null)
                            {
                            // A record starting after the last period's finish opens a new period;
                            // a record without StartDate never does, and falls through to
                            // amending.
                            if (employment.StartDate != null && employment.StartDate > lastPeriodParsed.FinishDate.Value)
                                {
                                // new employmnet record
                                var eItem = new EmploymentParsed (MemCode, _member.SiteNo, _member.CompCode, employment.StartDate.Value, startDate_orig, finishDateParsed, finishFurloughed, flags: 0);
                                eItem.SetEFlags (curParsingIntent);
                                parsedItems.Add (eItem);
                                return;
                                }
                            }

                        if (employment.StartDate != null)
                            {
                            // A start earlier than the last period's start removes every period
                            // starting on or after it, and a new period replaces them.
                            if (employment.StartDate < lastPeriodParsed.StartDate)
                                {
                                // remove all employment periods after the start date
                                for (int i = 0; i < parsedItems.Count; ++i)
                                    {
                                    if (parsedItems[i].StartDate >= employment.StartDate.Value)
                                        {
                                        // RemoveAt shifts later items down, so --i revisits the
                                        // same index. startDate_orig is recomputed because
                                        // emptying the list makes the new period the first one.
                                        // Example: one period starting day 20 and a record
                                        // starting day 10 leave an empty list, so the value
                                        // becomes day 10 minus 28.
                                        parsedItems.RemoveAt (i);
                                        startDate_orig = GetStartDate_Orig (employmentAmend: false);
                                        --i;
                                        }
                                    }

                                var eItem = new EmploymentParsed (MemCode, _member.SiteNo, _member.CompCode, employment.StartDate.Value, startDate_orig, finishDateParsed, finishFurloughed, flags: 0);
                                eItem.SetEFlags (curParsingIntent);
                                parsedItems.Add (eItem);
                                return;
                                }
                            }

                        // They want correction, amend last entry

                        lastPeriodParsed.FinishDate = finishDateParsed;
                        // Reaching here means the record neither opens a new period nor predates
                        // the last one, so it corrects the last period in place; a null finish
                        // reopens it.
                        lastPeriodParsed.SetEFlags (curParsingIntent);

                        // An open record clears the furlough flag; when a finish was derived, the
                        // looked-up flag is copied instead.
                        if (employment.FinishDate == null)
                            {
                            lastPeriodParsed.Furloughed = false;
                            }
                        else if (finishDateParsed != null)
                            {
                            lastPeriodParsed.Furloughed = finishFurloughed;
                            }

                        if (employment.StartDate != null)
                            {
                            // A later start moves onto the last period only while the period stays
                            // open or its new finish is after that start. Example: last period
                            // starting day 10, record starting day 15 with finish day 30, so the
                            // start moves to day 15; a finish of day 15 would leave it at day 10.
                            if (employment.StartDate > lastPeriodParsed.StartDate)
                                {
                                if (finishDateParsed == null || finishDateParsed.Value > employment.StartDate)
                                    {
                                    var startDate_masked = GetStartDate_Orig (employmentAmend: true);
                                    lastPeriodParsed.StartDate = employment.StartDate.Value;
                                    lastPeriodParsed.StartDatePresentation = startDate_masked;
                                    lastPeriodParsed.SetEFlags (curParsingIntent);
                                    }
                                }
                            }
                        }

                    // The first period is presented 28 days before its recorded start date.
                    DateTime GetStartDate_Orig (bool employmentAmend)
                        {
                        // When amending, the period being amended is already in the list, so the
                        // count is compared with 1. Example: a start of day 50 gives day 22 for
                        // the first period, and stays day 50 for any later one.
                        if (parsedItems.Count != (employmentAmend ? 1 : 0))
                            return employment.StartDate ?? startDateFromCreationDate;
                        return (employment.StartDate ?? startDateFromCreationDate).AddDays (-28);
                        }
                    // Each record starts with no flags.
                    addIntentionality (EEmploymentParsedFlags.None);
                    }

                createParsedSet ();
                log ("    Recreating employment_parsed as:");
                foreach (var x in parsedItems)
                    log ("      [start='{0}' startPresentaion='{1}' finish='{2}' furloughed='{3}' flags='{4}']", x.StartDate.MyDate (), x.StartDatePresentation.MyDate (), x.FinishDate.MyDate (), x.Furloughed, x.GetEFlags ());

                // ParseOut holds the whole list as it stands after this record, not just the
                // record's own period.
                employment.Parsed = true;
                employment.ParseOut = $"{string.Join (',', parsedItems.Select (x => x.ParseOut ()).ToArray ())}";
                // Each record is written back straight away, inside ParseData's transaction when
                // enabled.
                employment.Update (sqlMain);
                }

            // Stored periods are deleted and reinserted from scratch rather than merged.
            Insert (sqlMain, MemCode, parsedItems);

            // store furlough at employment finish
            StoreFurloughedAtFinish (sqlMain, parsedItems);

            UpdateStartDatePresentation (sqlMain, parsedItems);
            }

        /// <summary>
        /// Copies the StartDatePresentation of the list's first item onto the member row. The write
        /// is skipped when the stored value already matches, and the member's cache entry is
        /// cleared after a write.
        /// </summary>
        void UpdateStartDatePresentation (ISql sqlMain, List<EmploymentParsed> parsedItems)
            {
            var lastParse = parsedItems.FirstOrDefault ();
            if (lastParse == null)
                return;

            var pStatement = $"SELECT start_date_presentation FROM member WHERE {_.mem_code} = {MemCode}";
            var timeStartPresentationDate = sqlMain.ExecScDateTimeN (pStatement);
            if (timeStartPresentationDate != null)
                if (timeStartPresentationDate.Value == lastParse.StartDatePresentation)
                    return;

            pStatement = $"UPDATE member SET {_.start_date_presentation} = {SqlBase.escDate (lastParse.StartDatePresentation)} WHERE {_.mem_code} = {MemCode}";
            sqlMain.ExecNon (pStatement);
            MemberCache.Clear (MemCode);
            }

        /// <summary>
        /// Deletes before checking the list, so an empty or null list clears the member's stored
        /// periods.
        /// </summary>
        void Insert (ISql sqlMain, int memCode, List<EmploymentParsed> lineItems)
            {
            var pRemoveList = $"DELETE FROM employment_parsed WHERE mem_code = {memCode}";
            sqlMain.ExecNon (pRemoveList);

            if (lineItems == null || lineItems.Count () == 0)
                return;

            VelvoVex.Core.DAO.Objects.EmploymentParsed.BulkInsert (sqlMain, lineItems, false, SqlAtt.EInsertOption.Insert);
            }

        /// <summary>
        /// Returns false for no finish and true for a date in the test set. Otherwise it fetches
        /// audit entries within the tolerance either side of the finish and prefers those whose
        /// details mention the finish date. It falls back to entries logged on the finish day
        /// through an interface containing "cmdb".
        /// </summary>
        bool GetFurloughed (ISql sqlMain, DateTime? finishDate)
            {
            if (finishDate == null)
                return false;

            if (_htFurthoughTestData != null)
                if (_htFurthoughTestData.Contains (finishDate.Value))
                    return true;

            var start = finishDate.Value.Date.AddMonths (-FurloughMonthSearchTolerance);
            var end = finishDate.Value.Date.AddMonths (FurloughMonthSearchTolerance);
            var _W = $"{_.mem_code} = {MemCode} AND {_.t} BETWEEN {SqlBase.esc (start)} AND {SqlBase.esc (end)} AND {_.area} = 'worker' " +
                $"AND {_.descript} IN ('mark_as_left', 'update_wtd_worker') AND {_.details} LIKE '%furlough=1%'";
            var items = TmAuditLog.SelectList (sqlMain, _W, false);
            // A plain substring test on the MyDate form of the finish date.
            var query = items.Where (x => x.Details.Contains (finishDate.Value.MyDate ()));
            if (query.Count () == 0)
                {
                query = items.Where (x => (x.T.Date == finishDate.Value.Date) && x.Interface.Contains ("cmdb"));
                }

            return query.Count () != 0;
            }

        /// <summary>
        /// Records whether the worker was furloughed when the last employment period finished.
        /// </summary>
        void StoreFurloughedAtFinish (ISql sqlMain, List<EmploymentParsed> items)
            {
            // With no periods the flag is reset to false rather than left as it was.
            if (items == null || items.Count () == 0)
                {
                UpdateFurloughedAtFinish (sqlMain, furloughed: false);
                return;
                }

            var lastParse = items.Last ();
            UpdateFurloughedAtFinish (sqlMain, lastParse.Furloughed);
            }

        void UpdateFurloughedAtFinish (ISql sqlMain, bool furloughed)
            {
            // Keyed by the cached member's MemCode rather than the MemCode property.
            var pUpdateFurloghed = $"UPDATE {_.wtd_worker} SET {_.furloghed_at_employment_finish} = {SqlBase.esc (furloughed)} WHERE {_.mem_code} = {_member.MemCode}";
            sqlMain.ExecNon (pUpdateFurloghed);
            }
        }
    }
