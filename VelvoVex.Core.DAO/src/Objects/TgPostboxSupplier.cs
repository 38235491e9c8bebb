/*
 * Maps rows of the tg_postbox_supplier table to objects, using column attributes on each property.
 * The public constructor builds a new row in memory, and Insert or Update turn that object into
 * SQL through SqlAtt, run it on the given ISql and return the text. Select narrows SelectList to
 * one supplier code. SelectList runs a fixed SELECT whose column order matches the private
 * constructor, which is the only place Created and Updated get set.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using Newtonsoft.Json;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("tg_postbox_supplier", false, true, false, false, false)]
    public class TgPostboxSupplier
    {
        [SqlNameAttribute("supplier_comp_code", true, true, false, false, false)]
        public string SupplierCompCode { get; private set; }

        [SqlNameAttribute("supplier_desc")]
        public string SupplierDesc { get; set; }

        [SqlNameAttribute("supplier_contact")]
        public string SupplierContact { get; set; }

        [SqlNameAttribute("live")]
        public bool Live { get; set; }

        [SqlNameAttribute("created", false, true, false, true)]
        public System.DateTime Created { get; private set; }

        [SqlNameAttribute("updated", false, true, false, true)]
        public System.DateTime Updated { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TgPostboxSupplier SupplierCompCode='{0}' SupplierDesc='{1}' SupplierContact='{2}' Live='{3}' ]", 
                                        SupplierCompCode, SupplierDesc, SupplierContact, Live);
        }

        //The single constructor for all required 'insertable' fields in database
        [System.Diagnostics.DebuggerStepThrough]
        public TgPostboxSupplier(string supplierCompCode, string supplierDesc, string supplierContact, bool live)
        {
            // Created and Updated stay at default(DateTime) here; only rows read back through
            // SelectList carry real timestamps.
            SupplierCompCode = supplierCompCode;
            SupplierDesc = supplierDesc;
            SupplierContact = supplierContact;
            Live = live;
        }

        //Use for select where all data populated from database
        [System.Diagnostics.DebuggerStepThrough]
        private TgPostboxSupplier(string supplierCompCode, string supplierDesc, string supplierContact, bool live, System.DateTime created, System.DateTime updated)
        {
            SupplierCompCode = supplierCompCode;
            SupplierDesc = supplierDesc;
            SupplierContact = supplierContact;
            Live = live;
            Created = created;
            Updated = updated;
        }

        /// <summary>
        /// Creates a database update query for all fields flagged as updatable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>updateQuery</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The query text comes from SqlAtt reading this object's attributed properties; it is
            // executed first and then handed back to the caller.
            string updateQuery = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(updateQuery);
            return updateQuery;
        }

        /// <summary>
        /// Creates a database insert query for all fields flagged as insertable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>insertQuery</returns>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            string insertQuery = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(insertQuery);
            return insertQuery;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static TgPostboxSupplier Select(ISql sql, string supplierCompCode)
        {
            // The code is passed through sql.Esc before being concatenated. No match gives null,
            // and if several rows match only the first is returned.
            string whereClause = "supplier_comp_code = " + sql.Esc(supplierCompCode);
            List<TgPostboxSupplier> list = SelectList(sql, whereClause);
            if (list.Count == 0)
                return null;
            return list[0];
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static List<TgPostboxSupplier> SelectList(ISql sql, string where = null)
        {
            List<TgPostboxSupplier> list = new List<TgPostboxSupplier>();
            // The column order here must match both the reader indexes below and the private
            // constructor's parameter order, so adding a column means changing all three together.
            string query = @"SELECT supplier_comp_code, supplier_desc, supplier_contact, live, created, updated FROM tg_postbox_supplier";
            // A null or empty filter returns every row. Any other filter is appended as given, so
            // values inside it must already be escaped, as Select does with sql.Esc.
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            int row = 0; //Not Used!
            // The using block disposes the reader even if a read or a constructor call throws
            // partway through the rows.
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Resetting to 0 makes the post-increments read columns 0 to 5 for each row;
                    // for example supplier_contact is index 2 and is read with GetStringN, unlike
                    // the other two strings.
                    row = 0; //Reset Each Time
                    TgPostboxSupplier item = new TgPostboxSupplier(
                        reader.GetString(row++),
                        reader.GetString(row++),
                        reader.GetStringN(row++),
                        reader.GetBoolean(row++),
                        reader.GetDateTime(row++),
                        reader.GetDateTime(row++)
                    );
                    list.Add(item);
                }
            }
            return list;
        }

    }
}
