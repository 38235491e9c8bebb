/*
 * Maps rows of the tg_dh_day_rest_log table to objects whose properties can only be set from
 * inside the class. The public constructor builds a new row in memory, and the private one is used
 * by SelectList to rebuild rows read from the database, including created. Update and Insert take
 * the SQL text from SqlAtt, send it through ISql and return the statement that was sent. Select
 * turns the two key values into a WHERE clause and passes it to SelectList. The event column is
 * held as a string and converted to and from EEvent through _event.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// (Objekt aus Tabelle: tg_dh_day_rest_log)
    /// </summary>
    [SqlName("tg_dh_day_rest_log", false, true)]
    public class TgDhDayRestLog
    {

        #region Properties

        /// <summary>
        /// Select looks a row up by this column together with t, so the pair is meant to identify
        /// one row.
        /// </summary>
        [SqlName("mem_code", true, true)]
        public int MemCode { get; private set; }

        [SqlName("t", true, true)]
        public DateTime T { get; private set; }

        [SqlName("t_int", false, true)]
        public int TInt { get; private set; }

        /// <summary>
        /// String form of Event for the event column: the getter produces the enum's description
        /// text and the setter parses a stored string back into Event.
        /// </summary>
        [SqlName("event", false, true)]
        public string _event
        {
            get => Event.GetEnumDescription();
            set => Event = (EEvent) EnumExtension.Parse(typeof(EEvent), value);
        }

        public EEvent Event { get; private set; }

        /// <summary>
        /// The Description strings are the values stored in the column, not the member names; for
        /// example byShortNightRest1 is stored as "byShortNightRest_1". Changing a Description
        /// changes what is written and what existing rows parse back to.
        /// </summary>
        public enum EEvent
        {
            [Description("unknown")]
            unknown,
            [Description("by24h")]
            by24h,
            [Description("byLongNightRest")]
            byLongNightRest,
            [Description("byShortNightRest")]
            byShortNightRest,
            [Description("byShortNightRest_1")]
            byShortNightRest1,
            [Description("byShortNightRest_2")]
            byShortNightRest2,
            [Description("byShortNightRest_3")]
            byShortNightRest3,
            [Description("bySplitRest")]
            bySplitRest,
            [Description("byCrewRest")]
            byCrewRest,
            [Description("byWeekRestEnd")]
            byWeekRestEnd,
        }

        [SqlName("tg_story_rec_id", false, true)]
        public ulong TgStoryRecId { get; private set; }
        
        [SqlName("l_minute", false, true)]
        public int LMinute { get; private set; }

        [SqlName("l_text", false, true)]
        public string LText { get; private set; }

        /// <summary>
        /// The 24h and 30h values are nullable; SelectList reads them with GetInt32N and
        /// GetStringN, so NULL columns come back as null.
        /// </summary>
        [SqlName("l_in_24h_minute", false, true)]
        public int? LIn24hMinute { get; private set; }

        [SqlName("l_in_24h_text", false, true)]
        public string? LIn24hText { get; private set; }

        [SqlName("l_in_30h_minute", false, true)]
        public int? LIn30hMinute { get; private set; }

        [SqlName("l_in_30h_text", false, true)]
        public string? LIn30hText { get; private set; }

        /// <summary>
        /// Both day bounds are read with GetDateTimeN, so either can be null.
        /// </summary>
        [SqlName("t_start_day", false, true)]
        public DateTime? TStartDay { get; private set; }

        [SqlName("t_max_end_day_rest", false, true)]
        public DateTime? TMaxEndDayRest { get; private set; }

        /// <summary>
        /// Only the private constructor sets this, so an object built with the public constructor
        /// keeps default(DateTime) here until it is read back from the table.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }
        
        #endregion

        #region ToString
        
        /// <summary>
        /// Created is left out of this debug text.
        /// </summary>
        public override string ToString()
            => $"[TgDhDayRestLog " +
               $"MemCode='{MemCode}' " +
               $"T='{T.MyDt()}' " +
               $"TInt='{TInt}' " +
               $"Event='{Event}' " +
               $"TgStoryRecId='{TgStoryRecId}' " +
               $"LMinute='{LMinute}' " +
               $"LText='{LText}' " +
               $"LIn24hMinute='{LIn24hMinute}' " +
               $"LIn24hText='{LIn24hText}' " +
               $"LIn30hMinute='{LIn30hMinute}' " +
               $"LIn30hText='{LIn30hText}' " +
               $"TStartDay='{TStartDay.MyDt()}' " +
               $"TMaxEndDayRest='{TMaxEndDayRest.MyDt()}' ]";

        #endregion

        #region ctors

        /// <param name="memCode"></param>
        /// <param name="t"></param>
        /// <param name="tInt"></param>
        /// <param name="event"></param>
        /// <param name="tgStoryRecId"></param>
        /// <param name="lMinute"></param>
        /// <param name="lText"></param>
        /// <param name="lIn24hMinute"></param>
        /// <param name="lIn24hText"></param>
        /// <param name="lIn30hMinute"></param>
        /// <param name="lIn30hText"></param>
        /// <param name="tStartDay"></param>
        /// <param name="tMaxEndDayRest"></param>
        public TgDhDayRestLog(int memCode, DateTime t, int tInt, EEvent @event, ulong tgStoryRecId, int lMinute, string lText, int? lIn24hMinute, string? lIn24hText, int? lIn30hMinute, string? lIn30hText, DateTime? tStartDay, DateTime? tMaxEndDayRest)
        {
            // Created is not among the parameters and stays at its default value.
            MemCode = memCode;
            T = t;
            TInt = tInt;
            Event = @event;
            TgStoryRecId = tgStoryRecId;
            LMinute = lMinute;
            LText = lText;
            LIn24hMinute = lIn24hMinute;
            LIn24hText = lIn24hText;
            LIn30hMinute = lIn30hMinute;
            LIn30hText = lIn30hText;
            TStartDay = tStartDay;
            TMaxEndDayRest = tMaxEndDayRest;
        }

        /// <summary>
        /// Intern für ORM.
        /// </summary>
        private TgDhDayRestLog(int memCode, DateTime t, int tInt, string @event, ulong tgStoryRecId, int lMinute, string lText, int? lIn24hMinute, string? lIn24hText, int? lIn30hMinute, string? lIn30hText, DateTime? tStartDay, DateTime? tMaxEndDayRest, DateTime created)
        {
            MemCode = memCode;
            T = t;
            TInt = tInt;
            // Assigning through _event rather than Event makes the stored description string go
            // through the enum parse. How an unmatched string is handled depends on
            // EnumExtension.Parse.
            _event = @event;
            TgStoryRecId = tgStoryRecId;
            LMinute = lMinute;
            LText = lText;
            LIn24hMinute = lIn24hMinute;
            LIn24hText = lIn24hText;
            LIn30hMinute = lIn30hMinute;
            LIn30hText = lIn30hText;
            TStartDay = tStartDay;
            TMaxEndDayRest = tMaxEndDayRest;
            Created = created;
        }

        #endregion

        #region Database


        /// <summary>
        ///     Führt ein "Update" in der Datenbank für eine TgDhDayRestLog aus.
        /// (Geupdatete Werte sind bereits in fields-Objekt
        /// </summary>
        /// <param name="sql"></param>
        /// <returns> Der gültige SQL-Befehl der letztendlich abgeschickt wurde. </returns>
        public string Update(ISql sql)
        {
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Passes true as the second argument with no overload to change it. Nothing is read back
        /// afterwards because the key columns hold values the caller already set.
        /// </summary>
        public string Insert(ISql sql)
        {
            string q = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Nothing);
            sql.ExecNon(q);
            return q;
        }

        /// <summary>
        /// Both key values pass through sql.Esc before being put into the WHERE text. If several
        /// rows match, only the first one returned is used, and null means no row matched.
        /// </summary>
        public static TgDhDayRestLog? Select(ISql sql, int memCode, DateTime t)
        {
            string where = "mem_code = " + sql.Esc(memCode) + " AND " +
                           "t = " + sql.Esc(t);
            List<TgDhDayRestLog> a = SelectList(sql, where);
            if (a.Count == 0)
            {
                return null;
            }
            return a[0];
        }

        /// <summary>
        /// where is appended to the query exactly as given, so the caller must escape any values in
        /// it. A null or empty where reads the whole table.
        /// </summary>
        public static List<TgDhDayRestLog> SelectList(ISql sql, string? where = null)
        {
            List<TgDhDayRestLog> items = new List<TgDhDayRestLog>();
            // The column order here must match the order of the reader calls below, because the
            // values are read by position, not by name.
            string q = "SELECT mem_code, " +
                             "t, " +
                             "t_int, " +
                             "event, " +
                             "tg_story_rec_id, " +
                             "l_minute, " +
                             "l_text, " +
                             "l_in_24h_minute, " +
                             "l_in_24h_text, " +
                             "l_in_30h_minute, " +
                             "l_in_30h_text, " +
                             "t_start_day, " +
                             "t_max_end_day_rest, " +
                             "created " +
                       "FROM tg_dh_day_rest_log";
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }
            // i is declared once outside the loop but reset for each row.
            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(q))
                while (reader.Read())
                {
                    // Resetting i here means every row is read from position 0 through 13, in the
                    // same order as the SELECT list.
                    i = 0;
                    // The event string at position 3 goes into the private constructor, which
                    // parses it into EEvent.
                    TgDhDayRestLog item = new TgDhDayRestLog(
                        memCode: reader.GetInt32(i++),
                        t: reader.GetDateTime(i++),
                        tInt: reader.GetInt32(i++),
                        @event: reader.GetString(i++),
                        tgStoryRecId: reader.GetUInt64(i++),
                        lMinute: reader.GetInt32(i++),
                        lText: reader.GetString(i++),
                        lIn24hMinute: reader.GetInt32N(i++),
                        lIn24hText: reader.GetStringN(i++),
                        lIn30hMinute: reader.GetInt32N(i++),
                        lIn30hText: reader.GetStringN(i++),
                        tStartDay: reader.GetDateTimeN(i++),
                        tMaxEndDayRest: reader.GetDateTimeN(i++),
                        created: reader.GetDateTime(i++));
                    // Rows are added in the order the reader returns them, and no ORDER BY is
                    // added to the query.
                    items.Add(item);
                }
            return items;
        }

        #endregion
    }
}
