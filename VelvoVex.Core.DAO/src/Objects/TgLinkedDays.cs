/*
 * Stores linked-day ranges per member in tg_linked_days. Objects are built either from explicit
 * values or from a LinkedDaysFlags instance, then written with Insert or Update, which take their
 * statements from SqlAtt. Get loads a member's ranges that start at or after a given time.
 * DeleteAllFrom passes a member filter and a t_start bound to SqlHelper. Both constructors stamp
 * Created with the current UTC time, and Get overwrites that with the stored value.
 */
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_linked_days")]
    public class TgLinkedDays
    {
        [SqlName("mem_code", true)] public int MemCode { get; private set; }
        [SqlName("t_start", true)] public DateTime TStart { get; private set; }
        [SqlName("t_end")] public DateTime TEnd { get; private set; }
        [SqlName("comp_code")] public string CompCode { get; private set; }
        [SqlName("site_no")] public int SiteNo { get; private set; }
        [SqlName("act_type")] public string ActType { get; private set; }
        /// <summary>
        /// This value is nullable and is read with GetBooleanN.
        /// </summary>
        [SqlName("manual_entries")] public bool? ManualEntries { get; private set; }
        [SqlName("auto_correct_trigger_length")] public int AutoCorrectTriggerLength { get; private set; }
        [SqlName("auto_corrected")] public bool AutoCorrected { get; private set; }
        [SqlName("warning_issued")] public bool WarningIssued { get; private set; }
        [SqlName("created")] public DateTime Created { get; private set; }

        public override string ToString()
        {
            return $"[TgLinkedDays mem='{MemCode}' start='{TStart.MyDtShort()}' end='{TEnd.MyDtShort()}']";
        }

        /// <summary>
        /// Stores each value as given. Get uses this constructor, passing the raw column values.
        /// </summary>
        public TgLinkedDays(int memCode, DateTime tStart, DateTime tEnd, string compCode, int siteNo, int autoCorrectTriggerLength, bool autoCorrected, bool warningIssued, string actType, bool? manualEntries)
        {
            MemCode = memCode;
            TStart = tStart;
            TEnd = tEnd;
            CompCode = compCode;
            SiteNo = siteNo;
            AutoCorrectTriggerLength = autoCorrectTriggerLength;
            AutoCorrected = autoCorrected;
            WarningIssued = warningIssued;
            Created = DateTime.Now.ToUniversalTime();
            ActType = actType;
            ManualEntries = manualEntries;
        }

        /// <summary>
        /// Start and end go through ZeroSeconds. CorrectActLength is cast from TotalMinutes to int,
        /// which drops the fraction: 90 minutes 45 seconds gives 90.75, which is stored as 90.
        /// </summary>
        public TgLinkedDays(int memCode, DateTime tStart, DateTime tEnd, string compCode, int siteNo, LinkedDaysFlags ldf, bool correctedRecord, string actType, bool? manualEntries)
        {
            MemCode = memCode;
            TStart = tStart.ZeroSeconds();
            TEnd = tEnd.ZeroSeconds();
            CompCode = compCode;
            SiteNo = siteNo;
            AutoCorrectTriggerLength = (int)ldf.CorrectActLength.TotalMinutes;
            AutoCorrected = correctedRecord;
            WarningIssued = ldf.LinkDaysWarnings;
            Created = DateTime.Now.ToUniversalTime();
            ActType = actType;
            ManualEntries = manualEntries;
        }

        /// <summary>
        /// Unlike the infringement table class, Insert and Update here do not return the query
        /// text.
        /// </summary>
        public void Insert(ISql sqlPar)
        {
            string query = SqlAtt.GetInsertQuery(this);
            sqlPar.ExecNon(query);
        }

        public void Update(ISql sqlPar)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// Hands SqlHelper.ExecuteTimeRangedQuery the base DELETE statement, a filter built
        /// directly from memCode, the t_start column name and dtStart.
        /// </summary>
        public static void DeleteAllFrom(ISql sqlPar, int memCode, DateTime dtStart)
        {
            SqlHelper.ExecuteTimeRangedQuery(sqlPar, "DELETE FROM tg_linked_days", $"mem_code = {memCode}", "t_start", dtStart);
        }

        public static List<TgLinkedDays> Get(ISql sqlPar, int memCode, DateTime dtStart)
        {
            List<TgLinkedDays> list = new();

            // mem_code is not selected, and each result takes it from the memCode argument
            // instead. The t_start bound is inclusive, so a row starting exactly at dtStart is
            // returned.
            string query = "SELECT t_start, t_end, comp_code, site_no, auto_correct_trigger_length, auto_corrected, warning_issued, created, act_type, manual_entries FROM tg_linked_days WHERE mem_code = " + memCode + " AND t_start >= " + sqlPar.Esc(dtStart);
            using (IRtMySqlDataReader rdr = sqlPar.Exec(query))
            {
                while (rdr.Read())
                {
                    // Columns are read by fixed index. act_type (8) and manual_entries (9) fill
                    // the constructor's last two arguments, and created (7) is skipped at this
                    // step.
                    TgLinkedDays tld = new(memCode, rdr.GetDateTime(0), rdr.GetDateTime(1), rdr.GetString(2), rdr.GetInt32(3), rdr.GetInt32(4), rdr.GetBoolean(5), rdr.GetBoolean(6), rdr.GetString(8), rdr.GetBooleanN(9));

                    // The constructor stamped Created with the current time, so this step replaces
                    // it with the value stored in the row.
                    tld.Created = rdr.GetDateTime(7);
                    list.Add(tld);
                }
            }
            return list;
        }
    }
}
