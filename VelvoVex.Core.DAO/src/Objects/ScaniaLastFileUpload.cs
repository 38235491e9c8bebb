using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// Creates a scania_last_file_upload record, a bean to represent database row
    
    /// This class represents the scania_last_file_upload table and its SQL name attribute is 'scania_last_file_upload'
    [SqlName("scania_last_file_upload")]
    public class ScaniaLastFileUpload
    {
        ///
        /// This field is mapped to comp_code in Mysql.

        [SqlName("comp_code", true)]
        public string CompCode { get; private set; }

        ///
        /// This field is mapped to entity in Mysql.

        [SqlName("entity", true)]
        public string Entity { get; private set; }

        ///
        /// This field is mapped to last_upload in Mysql.
        /// The database type is timestamp. The Cs type is DateTime.

        [SqlName("last_upload")]
        public DateTime LastUpload { get; set; }

        ///
        /// This field is mapped to created in Mysql.
        /// The database type is timestamp. The Cs type is DateTime.

        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        ///
        /// This field is mapped to updated in Mysql.
        /// The database type is timestamp. The Cs type is DateTime.

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        ///
        /// The generic toString()

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // Created and Updated are not included in the text.
            return $"[ScaniaLastFileUpload CompCode='{CompCode}' Entity='{Entity}' LastUpload='{LastUpload.MyDt()}' ]";
        }



        /// Construct ScaniaLastFileUpload - bean to represent scania_last_file_upload
        /// Create class with primary key

        [System.Diagnostics.DebuggerStepThrough]
        public ScaniaLastFileUpload(string compCode, string entity, DateTime lastUpload)
        {
            // The key is comp_code plus entity. Both have private setters, so they are fixed once
            // the object is built.
            this.CompCode = compCode;
            this.Entity = entity;
            this.LastUpload = lastUpload;
        }

        /// Construct ScaniaLastFileUpload - bean to represent scania_last_file_upload
        /// Create class with all fields. Constructor should be used by the class only.

        [System.Diagnostics.DebuggerStepThrough]
        private ScaniaLastFileUpload(string compCode, string entity, DateTime lastUpload, DateTime created, DateTime updated)
        {
            // Only SelectList calls this, passing the columns in SELECT order.
            this.CompCode = compCode;
            this.Entity = entity;
            this.LastUpload = lastUpload;
            this.Created = created;
            this.Updated = updated;
        }

        /// Persist ScaniaLastFileUpload - bean to represent scania_last_file_upload
        /// Update this class to the database using all SqlName Attributes

        [System.Diagnostics.DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // CompCode and Entity together identify the row this statement targets.
            string qy = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(qy);
            return qy;
        }

        /// Persist ScaniaLastFileUpload - bean to represent scania_last_file_upload
        /// Adds ScaniaLastFileUpload to the database using all SqlName Attributes

        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Both key columns come from the caller and are not generated, so they are put in the
            // statement and no insert id is read back.
            string qy = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(qy);
            return qy;
        }

        /// Select ScaniaLastFileUpload
        /// Simple record recovery on Primary Key
        /// 
        /// The SQL class
        /// The value for field comp_code
        /// The value for field entity
        /// null if no rows, else the first row

        [System.Diagnostics.DebuggerStepThrough]
        public static ScaniaLastFileUpload Select(ISql sql, string compCode, string entity)
        {
            // Each Esc result is placed without quotes around it, so it must already be a complete
            // SQL literal.
            string where = $"comp_code = {sql.Esc(compCode)}" +
                $" AND entity = {sql.Esc(entity)}";
            List<ScaniaLastFileUpload> aScaniaLastFileUploadList = ScaniaLastFileUpload.SelectList(sql, where);
            // comp_code and entity form the key, so at most one row comes back. No rows gives
            // null.
            if (aScaniaLastFileUploadList.Count == 0) return null;
            return aScaniaLastFileUploadList[0];
        }

        /// Select ScaniaLastFileUpload
        /// 
        /// The SQL class
        /// String 'WHERE' condition (exclude the 'WHERE' word)

        [System.Diagnostics.DebuggerStepThrough]
        public static List<ScaniaLastFileUpload> SelectList(ISql sql, string where = null)
        {
            List<ScaniaLastFileUpload> res = new List<ScaniaLastFileUpload>();
            string qyS = "SELECT comp_code, entity, last_upload, created, updated FROM scania_last_file_upload";
            // where is appended unchanged after " WHERE ", so it must be a complete condition with
            // string values already escaped.
            if (!string.IsNullOrEmpty(where))
            {
                qyS += " WHERE " + where;
            }

            int dri;
            using IRtMySqlDataReader dr = sql.Exec(qyS);
            while (dr.Read())
            {
                // dri restarts at 0 for each row. Arguments are evaluated left to right, so
                // ordinals 0 to 4 follow the SELECT order.
                dri = 0;
                ScaniaLastFileUpload n = new ScaniaLastFileUpload(dr.GetString(dri++),
                    dr.GetString(dri++),
                    dr.GetDateTime(dri++),
                    dr.GetDateTime(dri++),
                    dr.GetDateTime(dri++));
                res.Add(n);
            }
            return res;
        }

    }
}
