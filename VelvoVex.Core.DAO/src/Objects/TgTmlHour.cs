using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Create a line of tachomaster mode for each hour of the day from 00:00 to 24:00 for each member.   
    /// </summary>
    [SqlName("tg_tml_hour")]
    public class TgTmlHour
    {
       

        /// <summary>
        /// A space marks a minute with no mode, and AccountHitRate skips such minutes. AddRawEvent
        /// throws unless ModeTml is exactly 60 characters, so this string must keep one character
        /// per minute of the hour.
        /// </summary>
        private static readonly string EmptyHour = "                                                            ";
        /// <summary>
        /// Maximum number of characteristics to update at once in single bulk insert statement.
        /// </summary>
        public static readonly int MaxBulkInserts = 100;

        /// <summary>
        /// Record identifier.
        /// </summary>
        [SqlName("id")]
        public Int64 Id { get; private set; }

        /// <summary>
        /// Company code identifying which company owns the mode information.
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        /// <summary>
        /// Member (driver) code.  Identifies the driver for whom this mode information applies.
        /// </summary>
        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        /// <summary>
        /// Time of hour rounded down to exactly that hour HH:00:00.000.   Mode Time.
        /// </summary>
        [SqlName("t_hour")]
        public DateTime THour { get; private set; }

        /// <summary>
        /// Mode string that represents the tachomaster mode for this hour.
        /// </summary>
        [SqlName("mode_tml")]
        public string ModeTml { get; private set; }

        /// <summary>
        /// Mode string thar represents the tacho mode for this hour.
        /// </summary>
        [SqlName("mode_tacho")]
        public string ModeTacho { get; private set; }

        /// <summary>
        /// Number of minutes where the tachomaster mode equals the tacho mode for the hour.
        /// </summary>
        [SqlName("hit_count")]
        public int? HitCount { get; private set; }

        /// <summary>
        /// Number of minutes where the tachomaster mode does not matched tacho mode for the hour.
        /// </summary>
        [SqlName("miss_count")]
        public int? MissCount { get; private set; }

       /// <summary>
       /// Has this item been summarised yet?
       /// </summary>
        [SqlName("summarised")]
        public bool Summarised { get; set; }

        /// <summary>
        /// Initialise a new an empty object.
        /// Used to save creating a new object.
        /// </summary>
        /// <param name="compCode"></param>
        /// <param name="memCode"></param>
        /// <param name="tHour"></param>
        public TgTmlHour(string compCode, int memCode, DateTime tHour)
        {
            // New, unsaved hour. Id stays 0, so InsertOrUpdate will insert it. Both mode strings
            // start empty and the counts are null until AccountHitRate runs.
            CompCode = compCode;
            MemCode = memCode;
            THour = tHour;
            ModeTml = EmptyHour;
            ModeTacho = EmptyHour;
            MissCount = null;
            HitCount = null;
            Summarised = false;
        }

        /// <summary>
        /// Populated a td mode.
        /// Used for when creating a new object from database.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="compCode"></param>
        /// <param name="memCode"></param>
        /// <param name="tHour"></param>
        /// <param name="modeTml"></param>
        private TgTmlHour(Int64 id, string compCode, int memCode, DateTime tHour, string modeTml )
        {
            // Only id, company, hour and ModeTml come from the row. ModeTacho and the counts take
            // the same defaults as a new hour, and Summarised is set to true.
            Id = id;
            CompCode = compCode;
            MemCode = memCode;
            THour = tHour;
            ModeTml = modeTml;
            ModeTacho = EmptyHour;
            MissCount = null;
            HitCount = null;
            Summarised = true;
        }

        /// <summary>
        /// Fully populated td mode.
        /// Used for when Reading from database.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="compCode"></param>
        /// <param name="memCode"></param>
        /// <param name="tHour"></param>
        /// <param name="modeTml"></param>
        /// <param name="hitCount"></param>
        /// <param name="missCount"></param>
        private TgTmlHour(Int64 id, string compCode, int memCode, DateTime tHour, string modeTml, string modeTacho, int hitCount, int missCount, bool summarised)
        {
            // Rows from GetListUnsummrised arrive with null counts already turned into 0 by
            // IFNULL, so HitCount and MissCount are never null here.
            Id = id;
            CompCode = compCode;
            MemCode = memCode;
            THour = tHour;
            ModeTml = modeTml;
            ModeTacho = modeTacho;
            HitCount = hitCount;
            MissCount = missCount;
            Summarised = summarised;
        }


        /// <summary>
        /// Debug output.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "[TgTmlHour id='{0}' comp='{1}' mem='{2}' t='{3}' modeTml='{4}' ]",
                Id, CompCode, MemCode, THour.MyDtMin(), ModeTml);
        }


        /// <summary>
        /// Set hit count and miss count from hour stings.
        /// </summary>
        public void AccountHitRate()
        {
            // Only positions present in both strings are compared. Extra characters in the longer
            // string are ignored.
            var maxL = ModeTml.Length < ModeTacho.Length ? ModeTml.Length : ModeTacho.Length;
            HitCount = MissCount = 0;
            for (var i = 0; i < maxL; i++)
            {
                // A minute counts only when both strings hold a mode there. For example, ModeTml
                // "DD r" against ModeTacho "DrDr" gives hit at 0, miss at 1, skip at 2 and hit at
                // 3, so HitCount 2 and MissCount 1.
                if (ModeTml[i] != ' ' && ModeTacho[i] != ' ')
                {
                    if (ModeTml[i] == ModeTacho[i])
                        HitCount++;
                    else
                        MissCount++;
                }
            }

            // With no minute compared, both counts become null rather than 0. This keeps "nothing
            // to compare" apart from a real zero score.
            if (HitCount == 0 && MissCount == 0)
                HitCount = MissCount = null;
        }

        /// <summary>
        /// If this record has an id then update, else insert.
        /// </summary>
        /// <param name="sqlPar"></param>
        public void InsertOrUpdate(ISql sqlPar)
        {
            // Id 0 means the row has never been saved. Insert sets Id, so a second call on the
            // same object updates instead of inserting again.
            if (Id == 0)
            {
                Insert(sqlPar);
                return;
            }
            Update(sqlPar);
        }

        private void Update(ISql sqlPar)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sqlPar.ExecNon(query);
        }

        /// <summary>
        /// Create a new 
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <returns></returns>
        private void Insert(ISql sqlPar)
        {

            var query = SqlAtt.GetInsertQuery(this, true);
            // Insert
            sqlPar.ExecNon(query);
            // Id is kept so that later InsertOrUpdate calls on this object go to Update.
            Id = sqlPar.LastInsertID;
        }


        /// <summary>
        /// Adds the raw event into this hour object.
        /// The event can span minute boundries.
        /// </summary>
        /// <param name="me"></param>
        public void AddRawEvent(BusinessIntelligence.ModeEvent me)
        {
            // Only the character for the event's start minute (0–59) is written. That index always
            // falls inside a 60-character string.
            var mi = me.StartMinute.Minute;
            var modeChars = ModeTml.ToCharArray();
            // The length is checked before writing so that a malformed stored string fails with
            // the member and hour in the message.
            if (modeChars.Length != 60)
            {
                throw new Exception(string.Format(
                    "Record for member '{0}' @ '{1}' does not contain a string of 60 chars.  Length = '{2}'",
                    MemCode, THour.MyDtMin(), modeChars.Length));

            }
            // Characters come from GetHourChar, so ModeTml shares its alphabet with ModeTacho,
            // which AccountHitRate relies on.
            modeChars[mi] = GetHourChar(me.Mode);
            ModeTml = new string(modeChars);
        }


        /// <summary>
        /// Adds the legal mode events while they are spanning minute boundries in the created hour.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="mode"></param>
        public void AddLegalEvent(DateTime dt, ETachoMode mode)
        {
            // The minute of dt picks the position. The date and hour of dt are not used.
            var mi = dt.Minute;
            var modeChars = (ModeTacho.Length == 0 ? EmptyHour : ModeTacho).ToCharArray();
            if (modeChars.Length != 0 && modeChars.Length != 60)
            {
                throw new Exception(string.Format(
                    "Record for member '{0}' @ '{1}' does not contain a string of 60 chars.  Length = '{2}'",
                    MemCode, THour.MyDtMin(), modeChars.Length));

            }
            // Same character mapping as ModeTml, so the two strings can be compared minute by
            // minute.
            modeChars[mi] = GetHourChar(mode);
            ModeTacho = new string(modeChars);
        }


        /// <summary>
        /// Fetch the list of unsummarised hour data items.
        /// Optionally specify chunk size.  chunk size = 0 means we will fetch all items.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="chunkSize"></param>
        /// <returns></returns>
        public static List<TgTmlHour> GetListUnsummrised(ISql sqlPar, int? chunkSize = null)
        {
            var l = new List<TgTmlHour>();
            // IFNULL is needed because the counts are read with GetInt32. A null hit_count or
            // miss_count therefore reads back as 0.
            var query = "SELECT id, comp_code, mem_code, t_hour, mode_tml, mode_tacho, " +
                "IFNULL(hit_count,0), IFNULL(miss_count,0), summarised " +
                "FROM tg_tml_hour WHERE summarised = FALSE";
            // A null chunkSize adds no LIMIT, so every unsummarised row is read in one query.
            if (chunkSize != null)
                query += " LIMIT " + chunkSize.Value.ToString();
            using (var dr = sqlPar.Exec(query))
            {
                while (dr.Read())
                {
                    var ctlh = new TgTmlHour(
                        dr.GetInt64(0), dr.GetString(1), dr.GetInt32(2), dr.GetDateTime(3), 
                        dr.GetString(4), dr.GetString(5), 
                        dr.GetInt32(6), dr.GetInt32(7), dr.GetBoolean(8));
                    l.Add(ctlh);
                }
            }
            return l;
        }

        /// <summary>
        /// Set each of the items that we just read to being summarized.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="hourItems"></param>
        public static void SetSummaried(ISql sqlPar, List<TgTmlHour> hourItems)
        {
            // An empty list sends no statement at all.
            if (hourItems.Count == 0)
                return;
            var count = 0;
            var query = new StringBuilder();
            foreach (var tti in hourItems)
            {
                if (query.Length == 0)
                    query.AppendFormat(
                        "UPDATE tg_tml_hour SET summarised = TRUE WHERE id IN ({0}", tti.Id);
                else
                    query.AppendFormat(",{0}", tti.Id);
                // Ids are flushed in batches of MaxBulkInserts. For example, 250 items give three
                // UPDATEs with 100, 100 and 50 ids.
                if (++count == MaxBulkInserts)
                {
                    count = 0;
                    query.Append(")");
                    sqlPar.ExecNon(query.ToString());
                    // Clearing the builder makes the next id start a fresh "UPDATE ... IN ("
                    // prefix.
                    query.Length = 0;
                }
            }
            // Sends the last partial batch, which is anything under MaxBulkInserts left after the
            // loop.
            if (query.Length != 0)
            {
                query.Append(")");
                sqlPar.ExecNon(query.ToString());
            }
        }


        /// <summary>
        /// Fetch specific member for a particular driver and hour.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="tHour"></param>
        /// <returns></returns>
        public static TgTmlHour Get(ISql sqlPar, int memCode, DateTime tHour)
        {
            // t_hour is matched by equality, so the time is normalised with ZeroSecondsMins before
            // the query is built.
            tHour = tHour.ZeroSecondsMins();
            var query = "SELECT id, comp_code, t_hour, mode_tml " +
                "FROM tg_tml_hour WHERE mem_code = " + sqlPar.Esc(memCode) +
                " AND t_hour = " + sqlPar.Esc(tHour);
            using (var dr = sqlPar.Exec(query))
            {
                // Returns null when the member has no row for that hour.
                if (!dr.Read())
                    return null;
                // mem_code is not selected, so the argument is used. The five-argument constructor
                // leaves ModeTacho empty and the counts null.
                return new TgTmlHour(
                    dr.GetInt32(0), dr.GetString(1), memCode, dr.GetDateTime(2), dr.GetString(3));
            }
        }

        /// <summary>
        /// Convert a legal mode into the character representation.
        /// </summary>
        /// <param name="eTachoMode"></param>
        /// <returns></returns>
        public static char GetHourChar(ETachoMode eTachoMode)
        {
            // GetHourChar and GetHourMode must stay exact inverses. A new mode needs a case in
            // both, or stored strings cannot be read back.
            switch (eTachoMode)
            {
                case ETachoMode.drive:
                    return 'D';
                case ETachoMode.rest:
                    return 'r';
                case ETachoMode.poa:
                    return '.';
                case ETachoMode.work:
                    return '_';
                default:
                    // Unmapped modes throw rather than write a character that GetHourMode would
                    // reject.
                    throw new Exception("Unknown tacho mode: '" + eTachoMode.ToString() + "'");
            }
        }

        /// <summary>
        /// Convert a character into td ETachoMode representation.
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public static ETachoMode GetHourMode(char mode)
        {
            switch (mode)
            {
                case 'D':
                    return ETachoMode.drive;
                case 'r':
                    return ETachoMode.rest;
                case '.':
                    return ETachoMode.poa;
                case '_':
                    return ETachoMode.work;
                default:
                    throw new Exception($"Unknown mode: '{mode}'");
            }
        }

        /// <summary>
        /// Delete all entries for td member code.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        public static void DeleteAll(ISql sqlPar, int memCode)
        {
            // Removes every hour row for the member, whatever the company or date.
            sqlPar.ExecNon("DELETE FROM tg_tml_hour WHERE mem_code = " + memCode.ToString());
        }
    }
}
