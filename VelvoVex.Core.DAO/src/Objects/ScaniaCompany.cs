using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// Creates a scania_company record, a bean to represent database row
    
    /// This class represents the scania_company table and its SQL name attribute is 'scania_company'
    [SqlName("scania_company")]
    public class ScaniaCompany
    {
        ///
        /// This field is mapped to id in Mysql.

        [SqlName("id", true)]
        public int Id { get; private set; }

        ///
        /// This field is mapped to comp_code in Mysql.

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        ///
        /// This field is mapped to is_live in Mysql.

        [SqlName("is_live")]
        public bool IsLive { get; set; }

        ///
        /// This field is mapped to scania_user in Mysql.

        [SqlName("scania_user")]
        public string ScaniaUser { get; set; }

        ///
        /// This field is mapped to scania_pass in Mysql.

        [SqlName("scania_pass")]
        public string ScaniaPass { get; set; }

        ///
        /// This field is mapped to last_run in Mysql.
        /// The database type is datetime. The Cs type is DateTime.

        [SqlName("last_run")]
        public DateTime? LastRun { get; set; }

        ///
        /// This field is mapped to total_runs in Mysql.
        /// The database type is int. The Cs type is int.

        [SqlName("total_runs")]
        public int TotalRuns { get; set; }

        ///
        /// This field is mapped to in_error in Mysql.

        [SqlName("in_error")]
        public bool InError { get; set; }

        ///
        /// This field is mapped to last_error in Mysql.

        [SqlName("last_error")]
        public string LastError { get; set; }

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
        /// This field is mapped to last_drvier_download_count in Mysql.
        /// The database type is int. The Cs type is int.

        [SqlName("last_drvier_download_count")]
        public int LastDrvierDownloadCount { get; set; }

        ///
        /// This field is mapped to last_vu_download_count in Mysql.
        /// The database type is int. The Cs type is int.

        [SqlName("last_vu_download_count")]
        public int LastVuDownloadCount { get; set; }

        ///
        /// This field is mapped to last_vu_count in Mysql.
        /// The database type is int. The Cs type is int.

        [SqlName("last_vu_count")]
        public int LastVuCount { get; set; }

        ///
        /// This field is mapped to last_driver_count in Mysql.
        /// The database type is int. The Cs type is int.

        [SqlName("last_driver_count")]
        public int LastDriverCount { get; set; }

        ///
        /// The generic toString()

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // The password is written as '***' so this text can be logged without the credential.
            // The user name is still included.
            return $"[ScaniaCompany Id='{Id}' CompCode='{CompCode}' IsLive='{IsLive}' ScaniaUser='{ScaniaUser}' ScaniaPass='***' LastRun='{LastRun.MyDt()}' TotalRuns='{TotalRuns}' InError='{InError}' LastError='{LastError}' LastDrvierDownloadCount='{LastDrvierDownloadCount}' LastVuDownloadCount='{LastVuDownloadCount}' LastVuCount='{LastVuCount}' LastDriverCount='{LastDriverCount}' ]";
        }



        /// Construct ScaniaCompany - bean to represent scania_company
        /// Default empty constructor
        
        public ScaniaCompany()
        {
        }

        /// Construct ScaniaCompany - bean to represent scania_company
        /// Create class with primary key
        /// 
        /// The primary key

        public ScaniaCompany(int id)
        {
            // Only the key is set. Every other field keeps its type default, for example CompCode
            // null and TotalRuns 0.
            this.Id = id;
        }

        /// Construct ScaniaCompany - bean to represent scania_company
        /// Create class with business fields. Will have to be created in the database before this class can be used. Similar to adding a NEW item, it's not added until saved. This just creates the class in memory.
        /// 
        /// The comp_code
        /// The is_live
        /// The scania_user
        /// The scania_pass

        public ScaniaCompany(string compCode, bool isLive, string scaniaUser, string scaniaPass)
        {
            // Id stays 0 until Insert stores the generated key. Created and Updated are read-only
            // columns, so they get values only when the row is read back through SelectList. A new
            // company starts with no last run, zero counters, no error and an empty LastError.
            this.CompCode = compCode;
            this.IsLive = isLive;
            this.ScaniaUser = scaniaUser;
            this.ScaniaPass = scaniaPass;
            this.LastRun = null;
            this.TotalRuns = 0;
            this.InError = false;
            this.LastError = string.Empty;
            this.LastDrvierDownloadCount = 0;
            this.LastVuDownloadCount = 0;
            this.LastVuCount = 0;
            this.LastDriverCount = 0;
        }

        /// Construct ScaniaCompany - bean to represent scania_company
        /// Create class with all fields. Constructor should be used by the class only.
        /// 
        /// The id
        /// The comp_code
        /// The is_live
        /// The scania_user
        /// The scania_pass
        /// The last_run
        /// The total_runs
        /// The in_error
        /// The last_error
        /// The created
        /// The updated
        /// The last_drvier_download_count
        /// The last_vu_download_count
        /// The last_vu_count
        /// The last_driver_count

        private ScaniaCompany(int id, string compCode, bool isLive, string scaniaUser, string scaniaPass, DateTime? lastRun, int totalRuns, bool inError, string lastError, DateTime created, DateTime updated, int lastDrvierDownloadCount, int lastVuDownloadCount, int lastVuCount, int lastDriverCount)
        {
            // Only SelectList calls this, passing the columns in SELECT order.
            this.Id = id;
            this.CompCode = compCode;
            this.IsLive = isLive;
            this.ScaniaUser = scaniaUser;
            this.ScaniaPass = scaniaPass;
            this.LastRun = lastRun;
            this.TotalRuns = totalRuns;
            this.InError = inError;
            this.LastError = lastError;
            this.Created = created;
            this.Updated = updated;
            this.LastDrvierDownloadCount = lastDrvierDownloadCount;
            this.LastVuDownloadCount = lastVuDownloadCount;
            this.LastVuCount = lastVuCount;
            this.LastDriverCount = lastDriverCount;
        }
        public string GetAuthString()
        {
            // Example: user "u" and password "p" give "u:p", which is sent as "Authorization:
            // Basic dTpw". ASCII encoding turns any non-ASCII character in either value into '?'.
            // The result already contains the header name, so callers must not add it again.
            return "Authorization: Basic " + System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(ScaniaUser + ":" + ScaniaPass));
        }

        /// Persist ScaniaCompany - bean to represent scania_company
        /// Update this class to the database using all SqlName Attributes
        /// 
        /// The SQL class
        /// The SQL update string generated by this class

        public string Update(ISql sql)
        {
            // Id must already hold the row's key, set by Insert or read by a Select, for the
            // generated statement to reach the right row.
            string qy = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(qy);
            return qy;
        }

        /// Persist ScaniaCompany - bean to represent scania_company
        /// Adds ScaniaCompany to the database using all SqlName Attributes
        /// 
        /// The SQL class
        /// The SQL insert string generated by this class

        public string Insert(ISql sql)
        {
            string qy = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(qy);
            // The key is read back from the same sql instance right after the insert. No other
            // insert may run on that connection in between, or Id gets the wrong value.
            Id = (int)sql.LastInsertID;
            return qy;
        }

        /// Select ScaniaCompany
        /// Simple record recovery on Primary Key
        /// 
        /// The SQL class
        /// The value for field id
        /// null if no rows, else the first row

        public static ScaniaCompany Select(ISql sql, int id)
        {
            // An int needs no quoting or escaping, unlike string keys, which go through sql.Esc.
            string where = $"id = {id.ToString()}";
            List<ScaniaCompany> aScaniaCompanyList = ScaniaCompany.SelectList(sql, where);
            // Id is the key, so at most one row comes back. No rows gives null, not an exception.
            if (aScaniaCompanyList.Count == 0) return null;
            return aScaniaCompanyList[0];
        }

        /// Select ScaniaCompany
        /// 
        /// The SQL class
        /// String 'WHERE' condition (exclude the 'WHERE' word)

        public static List<ScaniaCompany> SelectList(ISql sql, string where = null)
        {
            List<ScaniaCompany> res = new List<ScaniaCompany>();
            string qyS = "SELECT id, comp_code, is_live, scania_user, scania_pass, last_run, total_runs, in_error, last_error, created, updated, last_drvier_download_count, last_vu_download_count, last_vu_count, last_driver_count FROM scania_company";
            // where is appended unchanged after " WHERE ", so it must be a complete condition with
            // string values already escaped. Null or empty reads every row in the table.
            if (!string.IsNullOrEmpty(where))
            {
                qyS += " WHERE " + where;
            }

            using IRtMySqlDataReader dr = sql.Exec(qyS);
            // Ordinals 0 to 14 follow the column order of the SELECT above, so adding or moving a
            // column means changing both.
            while (dr.Read())
            {
                // last_run is read with the nullable getter to match DateTime? LastRun. Every
                // other column uses a non-nullable getter.
                ScaniaCompany n = new ScaniaCompany(dr.GetInt32(0),
                    dr.GetString(1),
                    dr.GetBoolean(2),
                    dr.GetString(3),
                    dr.GetString(4),
                    dr.GetDateTimeN(5),
                    dr.GetInt32(6),
                    dr.GetBoolean(7),
                    dr.GetString(8),
                    dr.GetDateTime(9),
                    dr.GetDateTime(10),
                    dr.GetInt32(11),
                    dr.GetInt32(12),
                    dr.GetInt32(13),
                    dr.GetInt32(14));
                res.Add(n);
            }
            return res;
        }

    }
}
