using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// Creates a scania_file_log record, a bean to represent database row
    
    /// This class represents the scania_file_log table and its SQL name attribute is 'scania_file_log'
    [SqlName("scania_file_log")]
    public class ScaniaFileLog
    {
        ///
        /// This field is mapped to id in Mysql.

        [SqlName("id", true)]
        public int Id { get; private set; }

        ///
        /// This field is mapped to comp_id in Mysql.

        [SqlName("comp_id")]
        public int CompId { get; set; }

        ///
        /// This field is mapped to t in Mysql.
        /// The database type is timestamp. The Cs type is DateTime.

        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; set; }

        ///
        /// This field is mapped to file_name in Mysql.

        [SqlName("file_name")]
        public string FileName { get; set; }

        ///
        /// This field is mapped to file_type in Mysql.
        /// The FileType is stored in Mysql as varchar(max). When working with FileType the programmer can work with the prefered item and not have to worry about storage. The _fileType is the proxy.
        /// The data type in Mysql is varchar.

        [SqlName("file_type")]
        public string _fileType
        {
            // file_type holds the Description text rather than the enum number, for example
            // EFileType.vu is written as "vu".
            get => FileType.GetEnumDescription();
            // The stored text is parsed back into the enum. Rows read by SelectList pass through
            // here, because the private constructor assigns through this property.
            set => FileType = (EFileType)EnumExtension.Parse(typeof(EFileType), value);
        }

        ///
        /// FileType is stored through the field _fileType.
        /// This field is not mapped, ignored in Mysql
        /// The FileType is stored in Mysql as varchar(max). When working with FileType the programmer can work with the prefered item and not have to worry about storage. The _fileType is the proxy.

        public EFileType FileType { get; set; }

        ///
        /// This field is mapped to comp_code in Mysql.

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        ///
        /// This field is mapped to file_length in Mysql.
        /// The database type is int. The Cs type is int.

        [SqlName("file_length")]
        public int FileLength { get; set; }

        ///
        /// The generic toString()

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // FileType prints as the enum name. For both current values the name matches the
            // stored text.
            return $"[ScaniaFileLog Id='{Id}' CompId='{CompId}' FileName='{FileName}' FileType='{FileType}' CompCode='{CompCode}' FileLength='{FileLength}' ]";
        }



        /// Construct ScaniaFileLog - bean to represent scania_file_log
        /// Default empty constructor
        
        public ScaniaFileLog()
        {
        }

        /// Construct ScaniaFileLog - bean to represent scania_file_log
        /// Create class with primary key
        /// 
        /// The primary key

        public ScaniaFileLog(int id)
        {
            // Only the key is set, and every other field keeps its type default.
            this.Id = id;
        }

        /// Construct ScaniaFileLog - bean to represent scania_file_log
        /// Create class with all fields. Constructor should be used by the class only.
        /// 
        /// The id
        /// The comp_id
        /// The t
        /// The file_name
        /// The file_type
        /// The comp_code
        /// The file_length

        private ScaniaFileLog(int id, int compId, DateTime t, string fileName, string fileType, string compCode, int fileLength)
        {
            this.Id = id;
            this.CompId = compId;
            this.T = t;
            this.FileName = fileName;
            // The raw column text goes through _fileType, not FileType, so it is parsed into the
            // enum.
            this._fileType = fileType;
            this.CompCode = compCode;
            this.FileLength = fileLength;
        }

        /// Construct ScaniaFileLog - bean to represent scania_file_log
        /// Create class with business fields. Will have to be created in the database before this class can be used. Similar to adding a NEW item, it's not added until saved. This just creates the class in memory.
        /// 
        /// The comp_id
        /// The t
        /// The file_name
        /// The FileType
        /// The comp_code
        /// The file_length

        public ScaniaFileLog(int compId, DateTime t, string fileName, EFileType fileType, string compCode, int fileLength)
        {
            // Id stays 0 until Insert stores the generated key.
            this.CompId = compId;
            this.T = t;
            this.FileName = fileName;
            this.FileType = fileType;
            this.CompCode = compCode;
            this.FileLength = fileLength;
        }

        /// Persist ScaniaFileLog - bean to represent scania_file_log
        /// Update this class to the database using all SqlName Attributes
        /// 
        /// The SQL class
        /// The SQL update string generated by this class

        public string Update(ISql sql)
        {
            // Id must hold the row's key, set by Insert or read by a Select.
            string qy = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(qy);
            return qy;
        }

        /// Persist ScaniaFileLog - bean to represent scania_file_log
        /// Adds ScaniaFileLog to the database using all SqlName Attributes
        /// 
        /// The SQL class
        /// The SQL insert string generated by this class

        public string Insert(ISql sql)
        {
            string qy = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(qy);
            // The key is read from the same sql instance right after the insert, so no other
            // insert may run on that connection in between.
            Id = (int)sql.LastInsertID;
            return qy;
        }

        /// Select ScaniaFileLog
        /// Simple record recovery on Primary Key
        /// 
        /// The SQL class
        /// The value for field id
        /// null if no rows, else the first row

        public static ScaniaFileLog Select(ISql sql, int id)
        {
            string where = $"id = {id.ToString()}";
            List<ScaniaFileLog> aScaniaFileLogList = ScaniaFileLog.SelectList(sql, where);
            // At most one row per key. No rows gives null.
            if (aScaniaFileLogList.Count == 0) return null;
            return aScaniaFileLogList[0];
        }

        /// Select ScaniaFileLog
        /// 
        /// The SQL class
        /// String 'WHERE' condition (exclude the 'WHERE' word)

        public static List<ScaniaFileLog> SelectList(ISql sql, string where = null)
        {
            List<ScaniaFileLog> res = new List<ScaniaFileLog>();
            string qyS = "SELECT id, comp_id, t, file_name, file_type, comp_code, file_length FROM scania_file_log";
            // where is appended unchanged after " WHERE ", so it must be a complete condition.
            // Null or empty reads every row.
            if (!string.IsNullOrEmpty(where))
            {
                qyS += " WHERE " + where;
            }

            int dri;
            using IRtMySqlDataReader dr = sql.Exec(qyS);
            while (dr.Read())
            {
                // dri restarts at 0 for each row. C# evaluates arguments left to right, so the
                // dri++ calls read ordinals 0 to 6 in SELECT order.
                dri = 0;
                ScaniaFileLog n = new ScaniaFileLog(dr.GetInt32(dri++),
                    dr.GetInt32(dri++),
                    dr.GetDateTime(dri++),
                    dr.GetString(dri++),
                    dr.GetString(dri++),
                    dr.GetString(dri++),
                    dr.GetInt32(dri++));
                res.Add(n);
            }
            return res;
        }

        public enum EFileType
        {
            /// <summary>
            /// The _fileType getter writes this Description text to file_type, so changing it
            /// changes the value stored for new rows.
            /// </summary>
            [System.ComponentModel.Description("card")]
            card,

            [System.ComponentModel.Description("vu")]
            vu
        }

    }
}
