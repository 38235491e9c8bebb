/*
 * Maps rows of the tg_dh_week_rest_log table to TgDhWeekRestLog objects and writes them back.
 * SelectList builds one SELECT, reads each row by position into the string-taking constructor, and
 * Select narrows it to a mem_code/t pair, the two columns whose SqlName has true as its second
 * argument. The four enum-backed columns pass through string properties whose setters parse into
 * the enum properties, so objects from the reader and from the constructor go through the same
 * conversion. Insert and Update hand the whole object to SqlAtt to build a statement, run it with
 * ExecNon and return the SQL text.
 */
namespace VelvoVex.Core.DAO.Objects {
    using System.Text;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ComponentModel;
    using VelvoVex.Data.DataClients.Interface;
    using VelvoVex.Data.DataClients.MySqlConnector;

    /// <summary>
    /// All properties have private setters, so after construction only the string wrapper
    /// properties, whose setters are public, can change values, and then only the enum-backed ones.
    /// </summary>
    [SqlName("tg_dh_week_rest_log", false, true, false, false, false)]
    public class TgDhWeekRestLog {

        public enum ECompensatedFor {
            [Description("na")]
            na,
            [Description("unmatched")]
            unmatched,
            [Description("matched")]
            matched,
            [Description("infringe")]
            infringe,
        }
        public enum ERState {
            [Description("current")]
            current,
            [Description("old")]
            old,
        }
        public enum ERType {
            [Description("normal")]
            normal,
            [Description("reduced")]
            reduced,
        }
        /// <summary>
        /// Unlike the other enums in this class, these Description texts differ from the member
        /// names (mid_week for midWeek, to_prev_week for toPrevWeek), so the text and the member
        /// name are not interchangeable.
        /// </summary>
        public enum ESpanWeek {
            [Description("mid_week")]
            midWeek,
            [Description("to_prev_week")]
            toPrevWeek,
            [Description("to_next_week")]
            toNextWeek,
            [Description("to_undefined")]
            toUndefined,
        }
        [SqlName("mem_code", true, true, false, false, false)]
        public int MemCode { get; private set; }

        [SqlName("t", true, true, false, false, false)]
        public DateTime T { get; private set; }

        [SqlName("t_int", false, true, false, false, false)]
        public int TInt { get; private set; }

        [SqlName("l_minute", false, true, false, false, false)]
        public int LMinute { get; private set; }

        [SqlName("l_text", false, true, false, false, false)]
        public string LText { get; private set; }

        /// <summary>
        /// _rType is the member carrying the column's SqlName: its getter renders RType with
        /// GetEnumDescription, and its setter runs EnumExtension.Parse and casts the result to
        /// ERType. RType itself has no SqlName. The same pattern holds for _rState, _spanWeek and
        /// _compensatedFor.
        /// </summary>
        [SqlName("r_type", false, true, false, false, false)]
        public string _rType { get { return RType.GetEnumDescription(); } set { RType = (ERType)EnumExtension.Parse(typeof(ERType), value); } }
        public ERType RType { get; private set; }

        [SqlName("r_state", false, true, false, false, false)]
        public string _rState { get { return RState.GetEnumDescription(); } set { RState = (ERState)EnumExtension.Parse(typeof(ERState), value); } }
        public ERState RState { get; private set; }

        [SqlName("span_week", false, true, false, false, false)]
        public string _spanWeek { get { return SpanWeek.GetEnumDescription(); } set { SpanWeek = (ESpanWeek)EnumExtension.Parse(typeof(ESpanWeek), value); } }
        public ESpanWeek SpanWeek { get; private set; }

        /// <summary>
        /// Nullable, so SelectList reads it with GetInt64N; WeekAllocatedTo is read the same way
        /// with GetDateTimeN.
        /// </summary>
        [SqlName("tg_story_rec_id", false, true, false, false, false)]
        public long? TgStoryRecId { get; private set; }

        [SqlName("used_for_week_rest", false, true, false, false, false)]
        public sbyte UsedForWeekRest { get; private set; }

        [SqlName("compensated_for", false, true, false, false, false)]
        public string _compensatedFor { get { return CompensatedFor.GetEnumDescription(); } set { CompensatedFor = (ECompensatedFor)EnumExtension.Parse(typeof(ECompensatedFor), value); } }
        public ECompensatedFor CompensatedFor { get; private set; }

        [SqlName("week_allocated_to", false, true, false, false, false)]
        public DateTime? WeekAllocatedTo { get; private set; }

        [DebuggerStepThrough]
        public override string ToString() {
            return $"[TgDhWeekRestLog MemCode='{MemCode}' T='{T.MyDt()}' TInt='{TInt}' LMinute='{LMinute}' LText='{LText}' RType='{RType}' RState='{RState}' SpanWeek='{SpanWeek}' TgStoryRecId='{TgStoryRecId}' UsedForWeekRest='{UsedForWeekRest}' CompensatedFor='{CompensatedFor}' WeekAllocatedTo='{WeekAllocatedTo.MyDt()}' ]";
        }

        public TgDhWeekRestLog() { }

        /// <summary>
        /// The four enum columns arrive as text and are assigned through the wrapper setters, so
        /// each string is parsed here. SelectList passes reader strings straight in.
        /// </summary>
        public TgDhWeekRestLog(int memCode, DateTime t, int tInt, int lMinute, string lText, string rType, string rState, string spanWeek, long? tgStoryRecId, sbyte usedForWeekRest, string compensatedFor, DateTime? weekAllocatedTo) {
            MemCode = memCode;
            T = t;
            TInt = tInt;
            LMinute = lMinute;
            LText = lText;
            _rType = rType;
            _rState = rState;
            _spanWeek = spanWeek;
            TgStoryRecId = tgStoryRecId;
            UsedForWeekRest = usedForWeekRest;
            _compensatedFor = compensatedFor;
            WeekAllocatedTo = weekAllocatedTo;
        }

        /// <summary>
        /// Returns the SQL text only after ExecNon has run it, so a caller can log what was
        /// executed.
        /// </summary>
        public string Update(ISql sql) {
            string uSql = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(uSql);
            return uSql;
        }

        /// <summary>
        /// Passes true as the second argument, as TgDriverCountMem does. TgDhWr2Overflow passes
        /// false and then reads its id back.
        /// </summary>
        public string Insert(ISql sql) {
            string iSql = SqlAtt.GetInsertQuery(this, true, default(SqlAtt.EInsertOption));
            sql.ExecNon(iSql);
            return iSql;
        }

        public static TgDhWeekRestLog Select(ISql sql, int memCode, DateTime t) {
            // t goes through sql.Esc so the DateTime is rendered by the SQL client; memCode is
            // interpolated as an int.
            string where = $"mem_code = {memCode} AND t = {sql.Esc(t)}";
            var list = SelectList(sql, where);
            // No match returns null. If several rows match, only the first one the reader yields
            // is returned.
            if (list.Count == 0)
                return null;
            return list[0];
        }

        public static List<TgDhWeekRestLog> SelectList(ISql sql, string where = null) {
            var list = new List<TgDhWeekRestLog>();
            // The column order here must match the constructor's parameter order, because each row
            // is read by position with i++.
            string cmd = "SELECT mem_code, t, t_int, l_minute, l_text, r_type, r_state, span_week, tg_story_rec_id, used_for_week_rest, compensated_for, week_allocated_to FROM tg_dh_week_rest_log";
            if (!string.IsNullOrEmpty(where))
                cmd += $" WHERE {where}";

            int i = 0;
            using (var rdr = sql.Exec(cmd)) {
                while (rdr.Read()) {
                    // i is reset for every row, so each row's twelve reads use indices 0 to 11.
                    i = 0;
                    var item = new TgDhWeekRestLog(
                        rdr.GetInt32(i++)
,
                        rdr.GetDateTime(i++)
,
                        rdr.GetInt32(i++)
,
                        rdr.GetInt32(i++)
,
                        rdr.GetString(i++)
,
                        rdr.GetString(i++)
,
                        rdr.GetString(i++)
,
                        rdr.GetString(i++)
,
                        rdr.GetInt64N(i++)
,
                        rdr.GetSByte(i++)
,
                        rdr.GetString(i++)
,
                        rdr.GetDateTimeN(i++)

                    );
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
