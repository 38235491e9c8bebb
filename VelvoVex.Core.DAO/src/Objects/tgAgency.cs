/*
 * Maps rows of the tg_agency table to TgAgency objects, using SqlName attributes so the SqlAtt
 * helpers can build UPDATE and INSERT text from an instance. A caller builds a new record with the
 * public constructor and calls Insert, which writes it and copies the database-assigned id into
 * RecId. Update builds its query from the same attributes. Reads all go through SelectList, which
 * adds an optional WHERE clause to a fixed column list and builds one object per row through the
 * private constructor. Both Select overloads wrap SelectList and return its first row, and
 * BulkInsert packs many records into multi-row INSERT statements that it sends in batches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.MySqlConnector;
using srt = global::VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects
{
    [srt.SqlName("tg_agency")]
    public class TgAgency : IDbCrud
    {
        /// <summary>
        /// Flagged as the primary key. The setter is private, so the value only arrives from a read
        /// of the table or from Insert.
        /// </summary>
        [srt.SqlName("rec_id", PrimaryKey: true)]
        public int RecId { get; private set; }

        [srt.SqlName("comp_code")]
        public string CompCode { get; private set; }

        [srt.SqlName("agency")]
        public string Agency { get; private set; }

        [srt.SqlName("contact_name")]
        public string ContactName { get; private set; }

        [srt.SqlName("address_1")]
        public string Address1 { get; private set; }

        [srt.SqlName("address_2")]
        public string Address2 { get; private set; }

        [srt.SqlName("address_3")]
        public string Address3 { get; private set; }

        [srt.SqlName("town")]
        public string Town { get; private set; }

        [srt.SqlName("county")]
        public string County { get; private set; }

        [srt.SqlName("post_code")]
        public string PostCode { get; private set; }

        [srt.SqlName("country")]
        public string Country { get; private set; }

        [srt.SqlName("phone_1")]
        public string Phone1 { get; private set; }

        [srt.SqlName("fax")]
        public string Fax { get; private set; }

        [srt.SqlName("email")]
        public string Email { get; private set; }

        [srt.SqlName("deleted")]
        public sbyte Deleted { get; private set; }

        [srt.SqlName("agency_comp_code")]
        public string AgencyCompCode { get; private set; }

        /// <summary>
        /// Marked ReadOnly for the SqlAtt helpers. The public constructor does not take it, so a
        /// new object holds default(DateTime) here until it is read back from the table.
        /// </summary>
        [srt.SqlName("last_update", ReadOnly: true)]
        public DateTime LastUpdate { get; private set; }

        [srt.SqlName("created")]
        public DateTime Created { get; private set; }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // LastUpdate is left out of this text, and Created is formatted through the MyDt
            // extension.
            return $"[TgAgency RecId='{RecId}' CompCode='{CompCode}' Agency='{Agency}' ContactName='{ContactName}' Address1='{Address1}' Address2='{Address2}' Address3='{Address3}' Town='{Town}' County='{County}' PostCode='{PostCode}' Country='{Country}' Phone1='{Phone1}' Fax='{Fax}' Email='{Email}' Deleted='{Deleted}' AgencyCompCode='{AgencyCompCode}' Created='{Created.MyDt()}' ]";
        }

        [DebuggerStepThrough]
	    public string ToString_PrimaryKey()
        {
            return $"[PK RecId='{RecId}' ]";
        }

        /// <summary>
        /// Builds a record that is not yet stored. RecId stays 0 until Insert sets it.
        /// </summary>
        [DebuggerStepThrough]
	    public TgAgency(string compCode, string agency, string contactName, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string fax, string email, sbyte deleted, string agencyCompCode, DateTime created)
	    {
            CompCode = compCode;
            Agency = agency;
            ContactName = contactName;
            Address1 = address1;
            Address2 = address2;
            Address3 = address3;
            Town = town;
            County = county;
            PostCode = postCode;
            Country = country;
            Phone1 = phone1;
            Fax = fax;
            Email = email;
            Deleted = deleted;
            AgencyCompCode = agencyCompCode;
            Created = created;
        }

	    /// <summary>
	    /// Only for SelectList
	    /// </summary>
        [DebuggerStepThrough]
	    private TgAgency(int recId, string compCode, string agency, string contactName, string address1, string address2, string address3, string town, string county, string postCode, string country, string phone1, string fax, string email, sbyte deleted, string agencyCompCode, DateTime lastUpdate, DateTime created)
	    {
            RecId = recId;
            CompCode = compCode;
            Agency = agency;
            ContactName = contactName;
            Address1 = address1;
            Address2 = address2;
            Address3 = address3;
            Town = town;
            County = county;
            PostCode = postCode;
            Country = country;
            Phone1 = phone1;
            Fax = fax;
            Email = email;
            Deleted = deleted;
            AgencyCompCode = agencyCompCode;
            LastUpdate = lastUpdate;
            Created = created;
        }

        /// <summary>
	    /// Updates the DB with this record using primary or unique key as WHERE clause
	    /// </summary>
        [DebuggerStepThrough]
        public string Update(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            // The statement text is built from this instance's attributed properties and returned
            // after it runs, so the caller can log exactly what was executed.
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
            // Uses EInsertOption.Error as the default insert behaviour.
            return Insert(sql, srt.SqlAtt.EInsertOption.Error);
        }

        [DebuggerStepThrough]
	    public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql, srt.SqlAtt.EInsertOption insertOption)
        {
            // The primary key is left out of the statement so the database assigns rec_id itself.
            string query = srt.SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption: insertOption);
            sql.ExecNon(query);
            // Copies the new key into the object, so it refers to the stored row; the value is
            // cast from LastInsertID to int.
            RecId = (int)sql.LastInsertID;
            return query;
        }


	    /// <returns>null if no record matched</returns>
        [DebuggerStepThrough]
        public static TgAgency Select(VelvoVex.Data.DataClients.Interface.ISql sql, int recId)
        {
            // col: RecId
            string where = "rec_id = "+sql.Esc(recId);
            // rec_id is the primary key, so at most one row can match; an empty list becomes null.
            List<TgAgency> items = SelectList(sql, where);
            if (items.Count == 0) {
                return null;
            } else {
                return items[0];
            }
        }

	    /// <returns>null if no record matched</returns>
        [DebuggerStepThrough]
        public static TgAgency Select(VelvoVex.Data.DataClients.Interface.ISql sql, string compCode, string agency)
        {
            // cols: CompCode, Agency
            string where = "comp_code = "+sql.Esc(compCode)+" AND agency = "+sql.Esc(agency);
            // If several rows share this comp_code and agency pair, only the first row the
            // database returns is kept.
            List<TgAgency> items = SelectList(sql, where);
            if (items.Count == 0) {
                return null;
            } else {
                return items[0];
            }
        }


	    /// <param name="where">Don't include "WHERE" prefix</param>
	    /// <returns>Empty List if no matches found</returns>
        [DebuggerStepThrough]
	    public static List<TgAgency> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, string where = null)
        {
            List<TgAgency> items = new List<TgAgency>();

            // The column order here must match the private constructor's parameter order, because
            // each row is read by position.
            string query = "SELECT rec_id, comp_code, agency, contact_name, address_1, address_2, address_3, " +
                           "town, county, post_code, country, phone_1, fax, email, deleted, agency_comp_code, " +
                           "last_update, created FROM tg_agency";
            // The where text is appended as given. Null or empty means every row in the table is
            // returned.
            if (!string.IsNullOrEmpty(where)) {
                query += " WHERE "+ where;
            }

            int colIx = 0;
            using (VelvoVex.Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query)) {
                while (reader.Read()) {
                    // Resets the index for each row. C# evaluates arguments left to right, so the
                    // 18 reads below take columns 0 to 17 in the same order as the SELECT list.
                    colIx = 0;
                    // agency_comp_code is the only string column read with GetStringN; every other
                    // string column uses GetString.
                    TgAgency rec = new TgAgency(reader.GetInt32(colIx++), reader.GetString(colIx++), reader.GetString(colIx++), 
                        reader.GetString(colIx++), reader.GetString(colIx++), reader.GetString(colIx++), reader.GetString(colIx++), 
                        reader.GetString(colIx++), reader.GetString(colIx++), reader.GetString(colIx++), reader.GetString(colIx++), 
                        reader.GetString(colIx++), reader.GetString(colIx++), reader.GetString(colIx++), reader.GetSByte(colIx++), 
                        reader.GetStringN(colIx++), reader.GetDateTime(colIx++), reader.GetDateTime(colIx++) );
                    items.Add(rec);
                }
            }

            return items;
        }

        [DebuggerStepThrough]
	    public static void BulkInsert(VelvoVex.Data.DataClients.Interface.ISql sql, IEnumerable<TgAgency> items, bool includePrimaryKey = false, srt.SqlAtt.EInsertOption insertOption = srt.SqlAtt.EInsertOption.Error)
	    {
            // A null or empty sequence returns without sending any statement. Count() makes one
            // extra pass over the sequence.
            if (items == null || items.Count() == 0) {
                return;
            }

	        StringBuilder sb = new StringBuilder();
            foreach (TgAgency item in items)
            {
	            // An empty builder means a new statement is starting, so the INSERT header comes
	            // first; every later row is separated by a comma.
	            if (sb.Length == 0) {
	                sb.Append(srt.SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
	            } else {
	                sb.Append(", ");
	            }
	            sb.Append(srt.SqlAtt.GetInsertRow(item, includePrimaryKey));
                // Once the text grows past SqlAtt.maxPacketSize less 1024, the statement is sent
                // and the builder is cleared. The check runs after each row is added, so the next
                // item starts a fresh header.
                if (sb.Length > SqlAtt.maxPacketSize - 1024) {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            } // foreach

            // Sends the last partial batch. It is skipped when the final row had just triggered a
            // send inside the loop.
            if (sb.Length > 0) {
                sql.ExecNon(sb);
            }
        } // BulkInsert
    } //Class

}
