///////////////////////////////////////////////////////////////////////////////
// This is a generated file. It needs to be edited!
///////////////////////////////////////////////////////////////////////////////
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Maps one row of tg_vu_compatibility. The column names in the SqlName attributes and the
    /// hand-written SELECT list in SelectList must change together.
    /// </summary>
    [SqlName("tg_vu_compatibility")]
    public class TgVuCompatibility : IDbCrud
    {
        #region Properties

        /// <summary>
        /// Stays 0 on objects built with the public constructor until Insert stores the generated
        /// key.
        /// </summary>
        [SqlName("rec_id", AutoIncrement: true)]
        public Int32 RecId { get; private set; }

        [SqlName("tacho")]
        public String Tacho { get; private set; }

        [SqlName("ver")]
        public String Ver { get; private set; }

        [SqlName("volt")]
        public String Volt { get; private set; }

        [SqlName("baud")]
        public String Baud { get; private set; }

        [SqlName("rdl")]
        public Boolean Rdl { get; private set; }

        [SqlName("rdl_actreq")]
        public Boolean RdlActreq { get; private set; }

        [SqlName("basic_dds")]
        public Boolean BasicDds { get; private set; }

        [SqlName("full_dds")]
        public Boolean FullDds { get; private set; }

        [SqlName("dds_actreq")]
        public Boolean DdsActreq { get; private set; }

        [SqlName("make")]
        public String Make { get; private set; }

        /// <summary>
        /// The only string column read with GetStringN in SelectList, so NULL is accepted here.
        /// </summary>
        [SqlName("note")]
        public String Note { get; private set; }

        /// <summary>
        /// Automatically stores DateTime.Now at insert
        /// </summary>
        [SqlName("created")]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Automatically stores DateTime.Now at UPDATE
        /// </summary>
        [SqlName("updated")]
        public DateTime Updated { get; private set; }


        #endregion Properties

        /* Ignore Compiler warning CA1305 at this code: because the output format is
         * defined and cultural invariant formatting is necessary and wanted */
        #region ToString()
#pragma warning disable 1305

        public override string ToString()
        {
            return $"[TgVuCompatibility RecId='{RecId}' Tacho='{Tacho}' Ver='{Ver}' Volt='{Volt}' Baud='{Baud}' Rdl='{Rdl}' " +
                $"RdlActreq='{RdlActreq}' BasicDds='{BasicDds}' FullDds='{FullDds}' DdsActreq='{DdsActreq}' Make='{Make}' Note='{Note}' ]";
        }

        public String ToString_PrimaryKey()
        {
            return $"[PK RecId='{RecId}' ]";
        }
#pragma warning restore 1305
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for user-defined table object. Use optional parameters as object filler for work without a valid DB connection
        /// </summary>
        /* default constructor should be created manyually and not by plugin 'dtoProxyCreator'*/
        public TgVuCompatibility(
            String tacho, String ver, String volt, String baud, Boolean rdl,
            Boolean rdlActreq, Boolean basicDds, Boolean fullDds, Boolean ddsActreq, String make, String note)
        {
            // RecId, Created and Updated keep their defaults on objects built here.
            Tacho = tacho; Ver = ver; Volt = volt; Baud = baud; Rdl = rdl;
            RdlActreq = rdlActreq; BasicDds = basicDds; FullDds = fullDds; DdsActreq = ddsActreq; Make = make; Note = note;
        }

        /// <summary>
        /// Used by SelectList only. Its parameter order must match the column order of the SELECT
        /// there.
        /// </summary>
        private TgVuCompatibility(Int32 recId, String tacho, String ver, String volt, String baud,
            Boolean rdl, Boolean rdlActreq, Boolean basicDds, Boolean fullDds, Boolean ddsActreq,
            String make, String note,
            DateTime created, DateTime updated)
        {
            RecId = recId; Tacho = tacho; Ver = ver; Volt = volt; Baud = baud; Rdl = rdl;
            RdlActreq = rdlActreq; BasicDds = basicDds; FullDds = fullDds; DdsActreq = ddsActreq; Make = make; Note = note;
            Created = created; Updated = updated;
        }

        #endregion

        #region Public Methods

        public String Update(ISql sql)
        {
            String query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);

            return query;
        }

        /// <summary>
        /// Inserts this instance into DB.
        /// </summary>
        public String Insert(ISql sql)
        {
            return Insert(sql, default(SqlAtt.EInsertOption));
        }

        /// <summary>
        /// Inserts this instance into DB.
        /// INSERT variants behaviour -> enum SqlElem.EInsertOption flags:
        /// INSERT (normal INSERT), INSERT_IGNORE (existing keys stay unchanged),
        /// INSERT_REPLACE (replace records with existing primary key - security is already deleted in DB)
        /// </summary>
        public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // The key column is left out so the database assigns it, and LastInsertID is read
            // right after on the same ISql.
            String query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption);
            sql.ExecNon(query);
            // Must directly follow ExecNon, because a later insert on the same connection replaces
            // the last insert id.
            RecId = (Int32)sql.LastInsertID;

            return query;
        }

        #endregion Public Methods

        #region Static

        public static TgVuCompatibility Select(ISql sql, Int32 recId)
        {
            // The key goes through sql.Esc before it enters the filter text.
            string where = "rec_id = " + sql.Esc(recId);
            List<TgVuCompatibility> queryResult = SelectList(sql, where);
            if (queryResult.Count == 0)
            {
                return null;
            }

            return queryResult[0];
        }

        /// <summary>
        /// Chosen by argument type: an int picks the key lookup above, a string picks this one.
        /// tacho is not the key, so several rows may match. Without ORDER BY, which of them is
        /// returned is not fixed.
        /// </summary>
        public static TgVuCompatibility Select(ISql sql, string tacho)
        {
            string where = "tacho = " + sql.Esc(tacho);
            List<TgVuCompatibility> queryResult = SelectList(sql, where);
            if (queryResult.Count == 0)
            {
                return null;
            }

            return queryResult[0];
        }

        /// <summary>
        /// where is appended after WHERE as it stands, so values in it must already be escaped.
        /// Null or empty returns all rows.
        /// </summary>
        public static List<TgVuCompatibility> SelectList(ISql sql, String? where = null)
        {
            List<TgVuCompatibility> result = new List<TgVuCompatibility>();
            // This column order fixes the reader positions below and must match the private
            // constructor, 14 columns ending with created and updated.
            String query = "SELECT rec_id, tacho, ver, volt, baud, rdl, rdl_actreq, basic_dds, full_dds, dds_actreq, make, note, created, updated FROM tg_vu_compatibility";
            if (!(String.IsNullOrEmpty(where)))
            {
                query += " WHERE " + where;
            }

            int pos = 0;
            using (IRtMySqlDataReader mySqlDataReader = sql.Exec(query))
            {
                while (mySqlDataReader.Read())
                {
                    pos = 0;
                    TgVuCompatibility newItem = new TgVuCompatibility(mySqlDataReader.GetInt32(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetBoolean(pos++), mySqlDataReader.GetBoolean(pos++), mySqlDataReader.GetBoolean(pos++), mySqlDataReader.GetBoolean(pos++), mySqlDataReader.GetBoolean(pos++), mySqlDataReader.GetString(pos++), mySqlDataReader.GetStringN(pos++), mySqlDataReader.GetDateTime(pos++), mySqlDataReader.GetDateTime(pos++));
                    result.Add(newItem);
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts all elements of list/enumeration in a performant way
        /// Splits into Slices for the query (to keep the transfer buffer at acceptable size)
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgVuCompatibility> items, Boolean includePrimaryKey = false, SqlAtt.EInsertOption insertOption = default(SqlAtt.EInsertOption))
        {
            // A null or empty sequence returns without sending a query. Count() and the loop each
            // enumerate items, so a lazy sequence runs twice.
            if (items == null || items.Count() == 0)
            {
                return;
            }

            StringBuilder query = new StringBuilder();

            foreach (TgVuCompatibility item in items)
            {
                // An empty builder marks a new batch, the first or one after a flush, which needs
                // the INSERT header.
                if (query.Length == 0)
                {
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    query.Append(", ");
                }
                // Appended before the character-count check, so a batch can exceed the limit by up
                // to one row.
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Take last possible moment to check if slice-size is reached
                if (query.Length > 1047552)
                {
                    // No transaction is opened here. Batches sent before a failing one stay
                    // applied unless the caller wraps the call.
                    sql.ExecNon(query);
                    query.Length = 0;   // fast reset query-'string'
                }
            }
            // execute the rest of the query
            if (query.Length > 0)
            {
                // Sends the last partial batch. It is skipped when the final row itself triggered
                // a flush.
                sql.ExecNon(query);
            }
        }

        #endregion Static
    }
}
