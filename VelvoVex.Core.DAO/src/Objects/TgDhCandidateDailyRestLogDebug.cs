using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Individuelle Debug-Informationen für jeden Fahrer inklusive Teillisten der Timeframes für eine Tag.
    /// (Objekt aus Tabelle: tg_dh_candidate_daily_rest_log_debug)
    /// </summary>
    [SqlName("tg_dh_candidate_daily_rest_log_debug", false, true)]
    public class TgDhCandidateDailyRestLogDebug: IDbCrud
    {
        #region Properties

        /// <summary>
        /// Only SelectList or Insert (from LastInsertID) set this. A freshly constructed object has
        /// 0 here.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        /// <summary>
        /// The public constructor has no parameter for T, so a new object holds default(DateTime)
        /// here until the row is read back. Its SqlName uses the same five-argument form as the
        /// created columns of the other tables, and ToString leaves T out.
        /// </summary>
        [SqlName("t", false, true, false, true)]
        public DateTime T { get; private set; }

        [SqlName("comp_code", false, true)]
        public string CompCode { get; private set; }

        [SqlName("mem_code", false, true)]
        public int MemCode { get; private set; }

        [SqlName("t_first_act", false, true)]
        public DateTime TFirstAct { get; private set; }

        [SqlName("t_last_act", false, true)]
        public DateTime TLastAct { get; private set; }

        [SqlName("count_candidates", false, true)]
        public int CountCandidates { get; private set; }

        [SqlName("count_day_rest_hit", false, true)]
        public int CountDayRestHit { get; private set; }

        [SqlName("count_day_rest_miss", false, true)]
        public int CountDayRestMiss { get; private set; }
        
        #endregion

        #region ToString
        
        public override string ToString()
            => $"[TgDhCandidateDailyRestLogDebug " +
               $"Id='{Id}' " +
               $"CompCode='{CompCode}' " +
               $"MemCode='{MemCode}' " +
               $"TFirstAct='{TFirstAct.MyDt()}' " +
               $"TLastAct='{TLastAct.MyDt()}' " +
               $"CountCandidates='{CountCandidates}' " +
               $"CountDayRestHit='{CountDayRestHit}' " +
               $"CountDayRestMiss='{CountDayRestMiss}' ]";


        /// <summary>
        ///     Gibt eine Kurzliste der Primärschlüssel in einem Debug-Ausgabe-String aus.
        /// </summary>
        /// <returns> Spiegel. </returns>
        public string ToString_PrimaryKey()
            => $"[PK " +
               $"Id='{Id}' ]";

        #endregion
        
        #region ctors

        /// <param name="compCode"></param>
        /// <param name="memCode"></param>
        /// <param name="tFirstAct"></param>
        /// <param name="tLastAct"></param>
        /// <param name="countCandidates"></param>
        /// <param name="countDayRestHit"></param>
        /// <param name="countDayRestMiss"></param>
        public TgDhCandidateDailyRestLogDebug(string compCode, int memCode, DateTime tFirstAct, DateTime tLastAct, int countCandidates, int countDayRestHit, int countDayRestMiss)
        {
            // Nothing here checks that tFirstAct is before tLastAct or that the counts are
            // non-negative; values are stored as given.
            CompCode = compCode;
            MemCode = memCode;
            TFirstAct = tFirstAct;
            TLastAct = tLastAct;
            CountCandidates = countCandidates;
            CountDayRestHit = countDayRestHit;
            CountDayRestMiss = countDayRestMiss;
        }

        /// <summary>
        /// Intern für ORM.
        /// </summary>
        private TgDhCandidateDailyRestLogDebug(int id, DateTime t, string compCode, int memCode, DateTime tFirstAct, DateTime tLastAct, int countCandidates, int countDayRestHit, int countDayRestMiss)
        {
            Id = id;
            T = t;
            CompCode = compCode;
            MemCode = memCode;
            TFirstAct = tFirstAct;
            TLastAct = tLastAct;
            CountCandidates = countCandidates;
            CountDayRestHit = countDayRestHit;
            CountDayRestMiss = countDayRestMiss;
        }

        #endregion
        #region Database
        
        /// <summary>
        ///     Führt ein "Update" in der Datenbank für eine TgDhCandidateDailyRestLogDebug aus.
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

        public string Insert(ISql sql)
            => Insert(sql, SqlAtt.EInsertOption.Nothing);

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // This passes false, as in the other tables that take their id from the database; the
            // id is read back right after.
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // Id is read directly after ExecNon, before another statement on sql could change
            // LastInsertID. If ExecNon throws, Id is left unchanged.
            Id = (int)sql.LastInsertID;
            return q;
        }

        public static TgDhCandidateDailyRestLogDebug? Select(ISql sql, int id)
        {
            // The id is escaped with sql.Esc. No match returns null; otherwise only the first row
            // is used.
            string where = "id = " + sql.Esc(id);
            List<TgDhCandidateDailyRestLogDebug> a = SelectList(sql, where);
            if (a.Count == 0)
            {
                return null;
            }
            return a[0];
        }

        public static List<TgDhCandidateDailyRestLogDebug> SelectList(ISql sql, string? where = null)
        {
            List<TgDhCandidateDailyRestLogDebug> items = new List<TgDhCandidateDailyRestLogDebug>();
            // These columns must stay in the same order as the reader calls below, since each is
            // read by ordinal.
            string q = "SELECT id, " +
                             "t, " +
                             "comp_code, " +
                             "mem_code, " +
                             "t_first_act, " +
                             "t_last_act, " +
                             "count_candidates, " +
                             "count_day_rest_hit, " +
                             "count_day_rest_miss " +
                       "FROM tg_dh_candidate_daily_rest_log_debug";
            // The where text goes into the query verbatim, so callers must escape values
            // themselves. Null or empty selects every row.
            if (!String.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }
            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(q))
                while (reader.Read())
                {
                    // The ordinal restarts at 0 per row. Named arguments are evaluated in the
                    // order written, so the i++ calls follow the SELECT list.
                    i = 0;
                    TgDhCandidateDailyRestLogDebug item = new TgDhCandidateDailyRestLogDebug(
                        id: reader.GetInt32(i++),
                        t: reader.GetDateTime(i++),
                        compCode: reader.GetString(i++),
                        memCode: reader.GetInt32(i++),
                        tFirstAct: reader.GetDateTime(i++),
                        tLastAct: reader.GetDateTime(i++),
                        countCandidates: reader.GetInt32(i++),
                        countDayRestHit: reader.GetInt32(i++),
                        countDayRestMiss: reader.GetInt32(i++));
                    items.Add(item);
                }
            return items;
        }


        /// <summary>
        ///     Bulk-Insert von IEnumerable Objekten TgDhCandidateDailyRestLogDebug.
        /// 
        /// Hinweis:
        /// Um die 1M Limitierung von MariaDB zu überschreiten wird diese
        /// bei ca. 1,024 MiB automatisch abgetrennt. Dabei ist schon der
        /// reservierte Speicher mit eingeschlossen. Die Query ist eigentlich
        /// dann größer und muss geteilt werden. In einer solchen internen
        /// Anweisung wird auch bereits abgeschickt. (keine zusätzlichen Kosten)
        /// </summary>
        /// <param name="sql">ISql-Interface.</param>
        /// <param name="items">IEnumerable von gültigen Objekten der angegebenen Collection.</param>
        /// <param name="includePrimaryKey">(Optional) Manuell setzbar ob der PK mit angegeben werden soll (bspw. um Lücken in der Zählung des AI zu vermeiden.</param>
        /// <param name="insertOption"> Soll im Beefehl INTO auch INGORE, oder DELAYED stehen. </param>
        /// <example>
        ///     BulkInsert(mySql, items);
        /// </example>
        public static void BulkInsert(ISql sql, IEnumerable<TgDhCandidateDailyRestLogDebug> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Nothing)
        {
            // Count() walks the sequence once, and the loop walks it again, so a lazy sequence is
            // built twice.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (TgDhCandidateDailyRestLogDebug item in items)
            {
                if (sb.Length == 0)
                {
                    // A fresh header is written whenever the builder is empty, so every flushed
                    // chunk is a complete INSERT statement.
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // ReSharper disable once InvertIf
                if (sb.Length > SqlAtt.maxPacketSize - 1024)
                {
                    // The flush happens past 1048576 - 1024 = 1047552 characters. Because the
                    // check follows the append, a chunk can run one row over that mark. Each chunk
                    // is its own statement, so earlier ones stay executed if a later one fails.
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            if (sb.Length > 0)
            {
                // This sends the rows left after the last flush.
                sql.ExecNon(sb);
            }
        }

        #endregion
    }
}
