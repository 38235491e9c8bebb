using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

// ReSharper disable once CheckNamespace
namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Blocks Fahrerkartenzeitblöcke die wegen morgen bereits begannener Fähr- und Ruhezeiten blockiert waren &amp; so nicht in der aktiven Tagesschicht-Ruhezeit-Logik analysiert wurden. Diese
    /// stellen Spezialfälle für "Nachbearbeitung" dar.
    /// (Objekt aus Tabelle: tg_dh_blocked_ferry_train_flag)
    /// </summary>
    [SqlName("tg_dh_blocked_ferry_train_flag", false, true)]
    public class TgDhBlockedFerryTrainFlag: IDbCrud
    {
        #region Properties

        /// <summary>
        /// Only SelectList or Insert (from LastInsertID) set this. An object built with the public
        /// constructor has 0 here.
        /// </summary>
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        [SqlName("mem_code", false, true)]
        public int MemCode { get; private set; }

        [SqlName("t", false, true)]
        public DateTime T { get; private set; }

        /// <summary>
        /// The reason column is mapped to this string property, not to Reason. The column holds the
        /// enum's Description text, not the member name.
        /// </summary>
        [SqlName("reason", false, true)]
        public string _reason
        {
            get => Reason.GetEnumDescription();
            set => Reason = (EReason)EnumExtension.Parse(typeof(EReason), value);
        }

        public EReason Reason { get; private set; }

        public enum EReason
        {
            /// <summary>
            /// The Description string is what gets written to and parsed from the database, so rows
            /// stored with an older text would no longer match it. ToString prints the member name
            /// instead.
            /// </summary>
            [Description("not_in_valid_daily_rest")]
            notInValidDailyRest,
            [Description("not_in_valid_daily_rest")]
            NotInDailyRest = notInValidDailyRest
        }

        /// <summary>
        /// This follows the same pattern as _reason: the mode column holds the Description text,
        /// e.g. "out_of_scope" for outOfScope.
        /// </summary>
        [SqlName("mode", false, true)]
        public string _mode
        {
            get => Mode.GetEnumDescription();
            set => Mode = (EMode)EnumExtension.Parse(typeof(EMode), value);
        }

        public EMode Mode { get; private set; }

        public enum EMode
        {
            [Description("resting")]
            resting,
            [Description("driving")]
            driving,
            [Description("other")]
            other,
            [Description("out_of_scope")]
            outOfScope,
            // Names DriversHours.Base uses for the same values (see EDrive).
            [Description("resting")] Rest = resting, [Description("driving")] Drive = driving,
            [Description("other")] Work = other, [Description("out_of_scope")] Availability = outOfScope
        }

        /// <summary>
        /// The value is stored as a plain int; nothing here checks its range against the mode.
        /// </summary>
        [SqlName("mode_mins", false, true)]
        public int ModeMins { get; private set; }
        
        /// <summary>
        /// The public constructor does not set this, so it holds default(DateTime) until the row is
        /// read back. ToString leaves it out.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }
        
        #endregion

        #region ToString
        
        public override string ToString()
            => $"[TgDhBlockedFerryTrainFlag " +
               $"Id='{Id}' " +
               $"MemCode='{MemCode}' " +
               $"T='{T.MyDt()}' " +
               $"Reason='{Reason}' " +
               $"Mode='{Mode}' " +
               $"ModeMins='{ModeMins}' ]";


        /// <summary>
        ///     Gibt eine Kurzliste der Primärschlüssel in einem Debug-Ausgabe-String aus.
        /// </summary>
        /// <returns> Spiegel. </returns>
        public string ToString_PrimaryKey()
            => $"[PK " +
               $"Id='{Id}' ]";

        #endregion
        
        #region ctors

        /// <param name="memCode"></param>
        public TgDhBlockedFerryTrainFlag(int memCode, DateTime t, EReason reason, EMode mode, int modeMins)
        {
            MemCode = memCode;
            T = t;
            Reason = reason;
            Mode = mode;
            ModeMins = modeMins;
        }

        /// <summary>
        /// Intern für ORM.
        /// </summary>
        private TgDhBlockedFerryTrainFlag(int id, int memCode, DateTime t, string reason, string mode, int modeMins, DateTime created)
        {
            Id = id;
            MemCode = memCode;
            T = t;
            // Assigning through the string setters parses the stored text into Reason and Mode.
            _reason = reason;
            _mode = mode;
            ModeMins = modeMins;
            Created = created;
        }

        #endregion
        #region Database
        
        /// <summary>
        ///     Führt ein "Update" in der Datenbank für eine TgDhBlockedFerryTrainFlag aus.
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
            // This passes false, unlike the tables whose key the caller supplies. The id is then
            // taken from the database.
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // Id is read immediately after ExecNon, before any other statement on sql could
            // replace LastInsertID. If ExecNon throws, Id keeps its previous value.
            Id = (int)sql.LastInsertID;
            return q;
        }

        public static TgDhBlockedFerryTrainFlag? Select(ISql sql, int id)
        {
            // The id goes through sql.Esc. If nothing matches, the result is null; otherwise only
            // the first row is returned.
            string where = "id = " + sql.Esc(id);
            List<TgDhBlockedFerryTrainFlag> a = SelectList(sql, where);
            if (a.Count == 0)
            {
                return null;
            }
            return a[0];
        }

        public static List<TgDhBlockedFerryTrainFlag> SelectList(ISql sql, string? where = null)
        {
            List<TgDhBlockedFerryTrainFlag> items = new List<TgDhBlockedFerryTrainFlag>();
            // This column order must match the order of the reader calls below, because values are
            // read by ordinal position.
            string q = "SELECT id, " +
                             "mem_code, " +
                             "t, " +
                             "reason, " +
                             "mode, " +
                             "mode_mins, " +
                             "created " +
                       "FROM tg_dh_blocked_ferry_train_flag";
            // The where text is appended verbatim, so the caller must escape its values. Null or
            // empty returns all rows.
            if (!String.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }
            int i = 0;
            using (IRtMySqlDataReader reader = sql.Exec(q))
                while (reader.Read())
                {
                    // The ordinal restarts at 0 for each row. Named arguments are evaluated in
                    // written order, so i++ follows the list top to bottom.
                    i = 0;
                    TgDhBlockedFerryTrainFlag item = new TgDhBlockedFerryTrainFlag(
                        id: reader.GetInt32(i++),
                        memCode: reader.GetInt32(i++),
                        t: reader.GetDateTime(i++),
                        reason: reader.GetString(i++),
                        mode: reader.GetString(i++),
                        modeMins: reader.GetInt32(i++),
                        created: reader.GetDateTime(i++));
                    items.Add(item);
                }
            return items;
        }


        /// <summary>
        ///     Bulk-Insert von IEnumerable Objekten TgDhBlockedFerryTrainFlag.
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
        public static void BulkInsert(ISql sql, IEnumerable<TgDhBlockedFerryTrainFlag> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Nothing)
        {
            // Count() enumerates once before the loop enumerates again. Bulk-inserted ids are
            // never copied back, so the objects passed in keep the Id they had.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (TgDhBlockedFerryTrainFlag item in items)
            {
                if (sb.Length == 0)
                {
                    // Each chunk starts with its own header, both at the first row and after every
                    // flush.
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
                    // The flush happens past 1047552 characters (1048576 - 1024), checked after
                    // the append, so a chunk may exceed that by one row. Earlier chunks are
                    // already executed if a later one throws.
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            if (sb.Length > 0)
            {
                // This sends whatever remains after the last flush.
                sql.ExecNon(sb);
            }
        }

        #endregion
    }
}
