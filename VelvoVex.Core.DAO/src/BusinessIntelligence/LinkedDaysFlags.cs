/*
 * Holds a company's settings for correcting linked days: two columns from the company table plus
 * three boolean keys read through CompReg. Get serves them from a static per-company cache. It
 * rebuilds an entry from the database once the entry is more than an hour old, measured in local
 * time from when the object was constructed.
 */
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    /// <summary>
    /// Correction of linked_day made after dl-yesterday communication
    /// </summary>
    public class LinkedDaysFlags
    {
        public string CompCode { get; private set; }
        public bool CorrectLinkedDays { get; private set; }
        // Maximum period established to do the correction
        public TimeSpan CorrectActLength { get; private set; }
        // Controls the emission of LinkedDayWarning story (or not):
        public bool LinkDaysWarnings { get; private set; }
        public DateTime LastRead { get; private set; }
        // When true, process-card waits for part-time-end before firing off NightOut event. 
        // False means never, because gets fired off at 29 mins of AF:AS as soon as you walk away from vehicle.
        public bool FireOnRestOnly { get; private set; }
        public bool FixManualEntries { get; set; }
        /// <summary>
        /// LastRead is stamped here, so the cache age starts at construction, before Get_db does
        /// its CompReg reads.
        /// </summary>
        public LinkedDaysFlags(string compCode, bool correctLinkedDays, TimeSpan correctActLength, bool linkDaysWarnings, bool fireOnRestOnly)
        {
            CompCode = compCode;
            CorrectLinkedDays = correctLinkedDays;
            CorrectActLength = correctActLength;
            LinkDaysWarnings = linkDaysWarnings;
            FireOnRestOnly = fireOnRestOnly;
            LastRead = DateTime.Now;
        } // cTor
        public override string ToString()
        {
            return $"[LinkedDaysFlags comp='{CompCode}' correct='{CorrectLinkedDays}' correctLen='{CorrectActLength}' warnings='{LinkDaysWarnings}' fireOnRestOnly='{FireOnRestOnly}' FixManual='{FixManualEntries}']";

        } // ()

        private static Dictionary<string, LinkedDaysFlags> _htCache = new Dictionary<string, LinkedDaysFlags>();
        private static readonly TimeSpan _tsMaxRecordAge = TimeSpan.FromHours(1);
        /// <summary>
        /// For a stale entry, the old record is removed before Get_db runs. If Get_db then throws,
        /// the company has no cache entry and the exception reaches the caller.
        /// </summary>
        public static LinkedDaysFlags Get(ISql sqlMain, string compCode)
        {
            lock (_htCache)
            {
                LinkedDaysFlags ret = null;
                if (_htCache.ContainsKey(compCode))
                {
                    ret = _htCache[compCode];
                    bool recordTooOld = (DateTime.Now - ret.LastRead) > _tsMaxRecordAge;
                    if (recordTooOld)
                        _htCache.Remove(compCode);
                    else
                        return ret;
                } // if

                ret = Get_db(sqlMain, compCode);
                _htCache.Add(compCode, ret);
                return ret;

            } // lock 
        } // ()

        private static LinkedDaysFlags Get_db(ISql sqlMain, string compCode)
        {
            LinkedDaysFlags ret = null;
            string sql = "SELECT tg_auto_correct_night_out, tg_auto_correct_act_length FROM company WHERE comp_code = " + sqlMain.Esc(compCode);
            using (IRtMySqlDataReader reader = sqlMain.Exec(sql))
            {
                // An unknown company code throws rather than producing defaults.
                if (!reader.Read())
                    throw new Exception("Trying to access night-out flags on no such company: '" + compCode + "'");
                // The act length column is read as minutes, e.g. 90 gives a TimeSpan of 1:30:00.
                // The two true values are replaced by the registry reads below.
                ret = new LinkedDaysFlags(
                    compCode: compCode,
                    correctLinkedDays: reader.GetBoolean(0),
                    correctActLength: new TimeSpan(0, reader.GetInt32(1), 0),
                    linkDaysWarnings: true,
                    fireOnRestOnly: true);
            } // using

            // These reads run after the reader is disposed and go through CompReg, so they fall
            // back to company_reg_dict defaults. A key missing from both throws, and an empty
            // value throws inside Get_b.
            ret.LinkDaysWarnings  = CompReg.Get_b(sqlMain, compCode, "tm/parse/linked_day_warning");
            ret.FireOnRestOnly = CompReg.Get_b(sqlMain, compCode, "tm/parse/night_out_rest_only");
            ret.FixManualEntries = CompReg.Get_b(sqlMain, compCode, "tm/parse/fix_manual_entries");

            return ret;
        } // ()
    }
}
