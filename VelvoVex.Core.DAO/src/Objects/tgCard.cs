/*
 * Maps tg_card rows to TgCard objects and stores the card type as text in the ctype column. The
 * _ctype property carries the SqlName attribute and converts between that text and the ECtype
 * enum. SelectList passes the raw column string to the private constructor, which assigns it
 * through _ctype, and the enum's Description texts are the values that get converted. Insert
 * writes the record with its key column and then reads back the inserted id. Reads are by card
 * number or by a free WHERE clause.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.MySqlConnector;
using srt = global::VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects
{
    [srt.SqlName("tg_card")]
    public class TgCard
    {
        [srt.SqlName("card_no")]
        public string CardNo { get; private set; }

        /// <summary>
	    /// Is use by sql field reader only
	    /// </summary>
        [srt.SqlName("ctype")]
        public string _ctype
        {
            // Returns the Description text of the current enum value; for example, ECtype.workshop
            // gives "workshop".
            get {
                return Ctype.GetEnumDescription();
            }
            set {
                #pragma warning disable CS8601 // Possible null reference assignment.
                // Turns column text back into an enum value. The nullable warning is suppressed
                // because Parse's result is cast straight to ECtype.
                Ctype = (ECtype)srt.EnumExtension.Parse(typeof(ECtype), value);
                #pragma warning restore CS8601 // Possible null reference assignment.
            }
        }

        /// <summary>
	    /// Holds the type of tacho card
	    /// </summary>
        public ECtype Ctype { get; private set; }

        /// <summary>
        /// Unlike in the other tables, created is not marked ReadOnly here.
        /// </summary>
        [srt.SqlName("created")]
        public DateTime Created { get; private set; }

        [srt.SqlName("last_update", ReadOnly: true)]
        public DateTime LastUpdate { get; private set; }

        /// <summary>
        /// Marked as both primary key and auto-increment, and the value is only set from a read of
        /// the table or from Insert.
        /// </summary>
        [srt.SqlName("d_id", PrimaryKey: true, AutoIncrement: true)]
        public uint DId { get; private set; }

        [srt.SqlName("db_host")]
        public string DbHost { get; private set; }

        [srt.SqlName("db_name")]
        public string DbName { get; private set; }

        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[TgCard CardNo='{CardNo}' Ctype='{Ctype}' Created='{Created.MyDt()}' DId='{DId}' DbHost='{DbHost}' DbName='{DbName}' ]";
        }

        /// <summary>
        /// Builds a card that is not yet stored. DId stays 0 and LastUpdate stays at its default.
        /// </summary>
        [DebuggerStepThrough]
	    public TgCard(string cardNo, ECtype ctype, DateTime created, string dbHost, string dbName)
	    {
            CardNo = cardNo;
            Ctype = ctype;
            Created = created;
            DbHost = dbHost;
            DbName = dbName;
        }

	    /// <summary>
	    /// Only for SelectList
	    /// </summary>
        [DebuggerStepThrough]
	    private TgCard(string cardNo, string ctype, DateTime created, DateTime lastUpdate, uint dId, string dbHost, string dbName)
	    {
            CardNo = cardNo;
            // Assigned through _ctype so the stored text is parsed into Ctype.
            _ctype = ctype;
            Created = created;
            LastUpdate = lastUpdate;
            DId = dId;
            DbHost = dbHost;
            DbName = dbName;
        }

        /// <summary>
	    /// Updates the DB with this record using primary or unique key as WHERE clause
	    /// </summary>
        [DebuggerStepThrough]
        public string Update(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            string query = srt.SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
	    /// Inserts the DB with this record filling any auto inc or timestamp fields
	    /// </summary>
        [DebuggerStepThrough]
        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            // Unlike TgAgency and TgApiKeys, this passes includePrimaryKey: true. After the
            // statement runs, DId is set from LastInsertID.
            string query = srt.SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption: srt.SqlAtt.EInsertOption.Error);
            sql.ExecNon(query);
            DId = (uint)sql.LastInsertID;
            return query;
        }


	    /// <returns>null if no record matched</returns>
        [DebuggerStepThrough]
        public static TgCard? Select(VelvoVex.Data.DataClients.Interface.ISql sql, string cardNo)
        {
            // col: CardNo
            string where = "card_no = "+sql.Esc(cardNo);
            // card_no is not flagged as a key, so several rows may match; only the first is
            // returned.
            List<TgCard> items = SelectList(sql, where);
            if (items.Count == 0) {
                return null;
            } else {
                return items[0];
            }
        }


	    /// <param name="where">Don't include "WHERE" prefix</param>
	    /// <returns>Empty List if no matches found</returns>
        [DebuggerStepThrough]
	    public static List<TgCard> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, string where = null)
        {
            List<TgCard> items = new List<TgCard>();

            // The column order must match the private constructor's parameters. d_id is read with
            // GetUInt32.
            string query = "SELECT card_no, ctype, created, last_update, d_id, db_host, db_name FROM tg_card";
            if (!string.IsNullOrEmpty(where)) {
                query += " WHERE "+ where;
            }

            int colIx = 0;
            using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query)) {
                while (reader.Read()) {
                    colIx = 0;
                    TgCard rec = new TgCard(reader.GetString(colIx++), reader.GetString(colIx++), reader.GetDateTime(colIx++), reader.GetDateTime(colIx++), reader.GetUInt32(colIx++), reader.GetString(colIx++), reader.GetString(colIx++) );
                    items.Add(rec);
                }
            }

            return items;
        }

        /// <summary>
        /// The Description texts are what _ctype writes to and parses from the ctype column, so
        /// changing one changes the stored value it matches.
        /// </summary>
        public enum ECtype
        {
            [Description("analogue")]
            analogue = 0,
            [Description("driver")]
            driver = 1,
            [Description("workshop")]
            workshop = 2,
            [Description("company")]
            company = 3,
            [Description("control")]
            control = 4,
            [Description("vehicle")]
            vehicle = 5
        }
    } //Class
}
