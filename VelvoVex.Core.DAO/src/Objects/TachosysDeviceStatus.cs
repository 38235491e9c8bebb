/*
 * Maps rows of tachosys_device_status, one per serial number, to objects and back. The key is a
 * string the caller supplies, so Insert reads no generated id, and Delete and Select both match on
 * serial_number. Reset and Ackd are the only properties with public setters, so they are the only
 * values a caller can change on a loaded record before calling Update. SelectList reads rows by
 * ordinal into the private constructor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("tachosys_device_status")]
    public partial class TachosysDeviceStatus {
        // Properties

        [SqlName("serial_number", true, true)]
        public string SerialNumber { get; private set; }

        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        [SqlName("last_download")]
        public DateTime? LastDownload { get; private set; }

        [SqlName("last_access")]
        public DateTime LastAccess { get; private set; }

        [SqlName("last_can")]
        public DateTime? LastCan { get; private set; }

        [SqlName("last_auth")]
        public DateTime? LastAuth { get; private set; }

        [SqlName("source")]
        public string Source { get; private set; }

        /// <summary>
        /// Because this setter is public, a caller can change the flag on a loaded record and then
        /// write it back with Update.
        /// </summary>
        [SqlName("reset")]
        public bool Reset { get; set; }

        [SqlName("ackd")]
        public bool Ackd { get; set; }

        [SqlName("error")]
        public string Error { get; private set; }

        /// <summary>
        /// Read with GetInt16 to match the short type.
        /// </summary>
        [SqlName("task")]
        public short Task { get; private set; }

        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }


        // Rec Overrides

        [DebuggerStepThrough]
        public override string ToString() {
            return $"[TachosysDeviceStatus SerialNumber='{SerialNumber}' CompCode='{CompCode}' LastDownload='{LastDownload.MyDt()}' LastAccess='{LastAccess.MyDt()}' LastCan='{LastCan.MyDt()}' LastAuth='{LastAuth.MyDt()}' Source='{Source}' Reset='{Reset}' Ackd='{Ackd}' Error='{Error}' Task='{Task}' ]";
        }




        // Constructors
        [DebuggerStepThrough]
        public TachosysDeviceStatus(string serialNumber, string compCode, DateTime? lastDownload, DateTime lastAccess, DateTime? lastCan, DateTime? lastAuth, string source, bool reset, bool ackd, string error, short task) {
            // Created and Updated keep the default DateTime on records built here.
            SerialNumber = serialNumber;
            CompCode = compCode;
            LastDownload = lastDownload;
            LastAccess = lastAccess;
            LastCan = lastCan;
            LastAuth = lastAuth;
            Source = source;
            Reset = reset;
            Ackd = ackd;
            Error = error;
            Task = task;
        }

        [DebuggerStepThrough]
        private TachosysDeviceStatus(string serialNumber, string compCode, DateTime? lastDownload, DateTime lastAccess, DateTime? lastCan, DateTime? lastAuth, string source, bool reset, bool ackd, string error, short task, DateTime created, DateTime updated) {
            // Called only from SelectList, with the created and updated columns read from the
            // database.
            SerialNumber = serialNumber;
            CompCode = compCode;
            LastDownload = lastDownload;
            LastAccess = lastAccess;
            LastCan = lastCan;
            LastAuth = lastAuth;
            Source = source;
            Reset = reset;
            Ackd = ackd;
            Error = error;
            Task = task;
            Created = created;
            Updated = updated;
        }

        // Object Methods

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            // The query comes from the attributes and the current values; the executed text is
            // returned.
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            // true is passed where the other classes pass false. No LastInsertID is read, because
            // the caller supplies the key.
            string q = SqlAtt.GetInsertQuery(this, true);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Delete(ISql sql) {
            // The serial number is escaped and every row with that key is removed.
            string q = string.Format("DELETE FROM tachosys_device_status WHERE serial_number = {0}", sql.Esc(SerialNumber));
            sql.ExecNon(q);
            return q;
        }

        // Static Methods

        [DebuggerStepThrough]
        public static TachosysDeviceStatus Select(ISql sql, string serialNumber) {
            // The first row for the escaped serial number is returned, or null when there is none.
            string where = "serial_number = " + sql.Esc(serialNumber);
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<TachosysDeviceStatus> SelectList(ISql sql, string where = null) {
            List<TachosysDeviceStatus> list = new List<TachosysDeviceStatus>();
            // The column order must match the argument order of the private constructor.
            string query = "SELECT serial_number, comp_code, last_download, last_access, last_can, last_auth, source, reset, ackd, error, task, created, updated FROM tachosys_device_status";
            // where is appended as raw SQL; null or empty returns all rows.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            int p = 0;
            using(IRtMySqlDataReader r = sql.Exec(query)) {
                while(r.Read()) {
                    // Resetting p makes each row start at ordinal 0.
                    p = 0;
                    // Arguments run left to right, so ordinals 0 through 12 follow the column
                    // list. last_download, last_can, last_auth, source and error use the N
                    // getters.
                    TachosysDeviceStatus rec = new TachosysDeviceStatus(r.GetString(p++), r.GetString(p++), r.GetDateTimeN(p++), r.GetDateTime(p++), r.GetDateTimeN(p++), r.GetDateTimeN(p++), r.GetStringN(p++), r.GetBoolean(p++), r.GetBoolean(p++), r.GetStringN(p++), r.GetInt16(p++), r.GetDateTime(p++), r.GetDateTime(p++));
                    list.Add(rec);
                }
            }
            return list;
        }
    }
}
