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
    ///     Default map of comp codes crossing instances.
    /// (Objekt aus Tabelle: tg_data_map)
    /// </summary>
    [SqlName("tg_data_map", false, true)]
    public class TgDataMap: IDbCrud
    {
        #region Properties

        /// <summary>
        /// d_id and t together form the key: Select filters on both, and ToString_PrimaryKey prints
        /// both.
        /// </summary>
        [SqlName("d_id", true, true)]
        public uint DId { get; private set; }

        [SqlName("t", true, true)]
        public DateTime T { get; private set; }

        [SqlName("comp_code", false, true)]
        public string CompCode { get; private set; }

        [SqlName("comp_code_cross1", false, true)]
        public string CompCodeCross1 { get; private set; }

        [SqlName("comp_code_cross2", false, true)]
        public string CompCodeCross2 { get; private set; }

        [SqlName("comp_code_cross3", false, true)]
        public string CompCodeCross3 { get; private set; }

        [SqlName("client_id", false, true)]
        public int? ClientId { get; private set; }


        /// <summary>
        /// The public constructor does not set this, so it stays default(DateTime) until the row is
        /// read back through SelectList. ToString leaves it out.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }


        #endregion

        #region ToString

        public override string ToString()
            => $"[TgDataMap " +
               $"DId='{DId}' " +
               $"T='{T.MyDt()}' " +
               $"CompCode='{CompCode}' " +
               $"CompCodeCross1='{CompCodeCross1}' " +
               $"CompCodeCross2='{CompCodeCross2}' " +
               $"CompCodeCross3='{CompCodeCross3}' " +
               $"ClientId='{ClientId}' ]";


        /// <summary>
        ///     Gibt eine Kurzliste der Primärschlüssel in einem Debug-Ausgabe-String aus.
        /// </summary>
        /// <returns> Spiegel. </returns>
        public string ToString_PrimaryKey()
            => $"[PK " +
               $"DId='{DId}' " +
               $"T='{T.MyDt()}' ]";

        #endregion

        #region ctors

        /// <param name="dId">(auto generated in database)</param>
        public TgDataMap(uint dId, DateTime t, string compCode, string compCodeCross1 = null, string compCodeCross2 = null, string compCodeCross3 = null, int? clientId = null)
        {
            DId = dId;
            T = t;
            CompCode = compCode;
            CompCodeCross1 = compCodeCross1;
            CompCodeCross2 = compCodeCross2;
            CompCodeCross3 = compCodeCross3;
            ClientId = clientId;
        }

        /// <summary>
        /// Intern für ORM.
        /// </summary>
        private TgDataMap(uint dId, DateTime t, string compCode, string compCodeCross1, string compCodeCross2, string compCodeCross3, int? clientId, DateTime created)
        {
            DId = dId;
            T = t;
            CompCode = compCode;
            CompCodeCross1 = compCodeCross1;
            CompCodeCross2 = compCodeCross2;
            CompCodeCross3 = compCodeCross3;
            ClientId = clientId;
            Created = created;
        }

        #endregion

        #region Database

        /// <summary>
        ///     Führt ein "Update" in der Datenbank für eine TgDataMap aus.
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
            // This passes true where the tables that read LastInsertID pass false. The caller's
            // DId is written as given and no generated id is read back.
            string q = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(q);
            return q;
        }

        public static TgDataMap? Select(ISql sql, uint dId, DateTime t)
        {
            // Both key values go through sql.Esc. If several rows match, only the first one
            // returned is used; if none match, the result is null.
            string where = "d_id = " + sql.Esc(dId) + " AND " +
                           "t = " + sql.Esc(t);
            List<TgDataMap> a = SelectList(sql, where);
            if (a.Count == 0)
            {
                return null;
            }
            return a[0];
        }

        /// <summary>
        /// The where text is appended verbatim after WHERE, so any values in it must already be
        /// escaped, as Select does. Null or empty returns every row.
        /// </summary>
        public static List<TgDataMap> SelectList(ISql sql, string? where = null)
        {
            List<TgDataMap> items = new List<TgDataMap>();
            // This column order must match the order of the reader calls below, because each value
            // is read by ordinal position.
            string q = "SELECT d_id, " +
                       "t, " +
                       "comp_code, " +
                       "comp_code_cross1, " +
                       "comp_code_cross2, " +
                       "comp_code_cross3, " +
                       "client_id, " +
                       "created " +
                       "FROM tg_data_map";
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }
            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(q))
                while (reader.Read())
                {
                    // The ordinal restarts at 0 for each row. C# evaluates the named arguments in
                    // the order they are written, so i++ runs top to bottom here, not in
                    // constructor parameter order.
                    i = 0;
                    TgDataMap item = new TgDataMap(
                        dId: reader.GetUInt32(i++),
                        t: reader.GetDateTime(i++),
                        compCode: reader.GetString(i++),
                        compCodeCross1: reader.GetStringN(i++),
                        compCodeCross2: reader.GetStringN(i++),
                        compCodeCross3: reader.GetStringN(i++),
                        clientId: reader.GetInt32N(i++),
                        created: reader.GetDateTime(i++));
                    items.Add(item);
                }
            return items;
        }


        /// <summary>
        ///     Bulk-Insert von IEnumerable Objekten TgDataMap.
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
        public static void BulkInsert(ISql sql, IEnumerable<TgDataMap> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Nothing)
        {
            // Count() enumerates the sequence once before the loop enumerates it again, so a
            // lazily built sequence is produced twice.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (TgDataMap item in items)
            {
                // An empty builder means a new statement starts here. This happens at the first
                // row and again after every flush, so each chunk gets its own INSERT header.
                if (sb.Length == 0)
                {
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
                    // The flush happens once the text passes 1048576 - 1024 = 1047552 characters.
                    // The check runs after the append, so a chunk can exceed that mark by one row.
                    // Each chunk is a separate statement; if a later one throws, earlier chunks
                    // have already been executed.
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // This sends the rows left over after the last flush.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }

        #endregion
    }
}
