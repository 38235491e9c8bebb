/*
 * Maps rows of tachosys_device_driver_change to objects and back. Every property has a private
 * setter, so values come only through the constructors. The public constructor builds a new record
 * for Insert or BulkInsert; the private one is filled by SelectList. Select by id is a SelectList
 * call with a WHERE clause, and no cache is involved. BulkInsert batches rows by size in the same
 * way as TachosysDeviceCommand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("tachosys_device_driver_change")]
    public partial class TachosysDeviceDriverChange : IDbCrud {
        // Properties

        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }

        [SqlName("serial_number")]
        public string SerialNumber { get; private set; }

        [SqlName("t", false, true, false, true)]
        public DateTime T { get; private set; }

        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        [SqlName("driver_card_number")]
        public string DriverCardNumber { get; private set; }

        [SqlName("mem_code")]
        public int? MemCode { get; private set; }

        [SqlName("registration")]
        public string Registration { get; private set; }

        [SqlName("slot")]
        public byte? Slot { get; private set; }

        // Rec Overrides

        [DebuggerStepThrough]
        public override string ToString() {
            return $"[TachosysDeviceDriverChange Id='{Id}' SerialNumber='{SerialNumber}' CompCode='{CompCode}' DriverCardNumber='{DriverCardNumber}' MemCode='{MemCode}' Registration='{Registration}' Slot='{Slot}' ]";
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey() {
            return $"[PK Id='{Id}' ]";
        }

        // Constructors
        [DebuggerStepThrough]
        public TachosysDeviceDriverChange(string serialNumber, string compCode, string driverCardNumber, int? memCode, string registration, byte? slot) {
            // Id stays 0 until Insert sets it, and T is left at the default DateTime.
            SerialNumber = serialNumber;
            CompCode = compCode;
            DriverCardNumber = driverCardNumber;
            MemCode = memCode;
            Registration = registration;
            Slot = slot;
        }

        [DebuggerStepThrough]
        private TachosysDeviceDriverChange(int id, string serialNumber, DateTime t, string compCode, string driverCardNumber, int? memCode, string registration, byte? slot) {
            // Called only from SelectList, with every column read from the database.
            Id = id;
            SerialNumber = serialNumber;
            T = t;
            CompCode = compCode;
            DriverCardNumber = driverCardNumber;
            MemCode = memCode;
            Registration = registration;
            Slot = slot;
        }

        // Object Methods

        [DebuggerStepThrough]
        public string Update(ISql sql) {
            // The query is built from the attributes and the current values, run, and its text
            // returned.
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q);
            return q;
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql) {
            return Insert(sql, SqlAtt.EInsertOption.None);
        }

        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            string q = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(q);
            // Id comes from LastInsertID right after the insert, so nothing else may insert on
            // this sql object in between.
            Id = (int) sql.LastInsertID;
            return q;
        }

        // Static Methods

        [DebuggerStepThrough]
        public static TachosysDeviceDriverChange Select(ISql sql, int id) {
            // The column name is unqualified and the id is escaped. The first matching row is
            // returned, or null when there is none.
            string where = "id = " + sql.Esc(id);
            var list = SelectList(sql, where);
            if (list.Count == 0) return null;
            return list[0];
        }

        [DebuggerStepThrough]
        public static List<TachosysDeviceDriverChange> SelectList(ISql sql, string where = null) {
            List<TachosysDeviceDriverChange> list = new List<TachosysDeviceDriverChange>();
            // The column order here must match the argument order of the private constructor.
            string query = "SELECT id, serial_number, t, comp_code, driver_card_number, mem_code, registration, slot FROM tachosys_device_driver_change";
            // where is raw SQL appended unchanged; null or empty returns every row.
            if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
            int p = 0;
            using(IRtMySqlDataReader r = sql.Exec(query)) {
                while(r.Read()) {
                    // p is reset for each row so that every row is read from ordinal 0.
                    p = 0;
                    // C# evaluates arguments left to right, so p++ yields 0 through 7 in column
                    // order. The nullable columns comp_code, driver_card_number, mem_code,
                    // registration and slot use the N getters.
                    TachosysDeviceDriverChange rec = new TachosysDeviceDriverChange(r.GetInt32(p++), r.GetString(p++), r.GetDateTime(p++), r.GetStringN(p++), r.GetStringN(p++), r.GetInt32N(p++), r.GetStringN(p++), r.GetByteN(p++));
                    list.Add(rec);
                }
            }
            return list;
        }

        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TachosysDeviceDriverChange> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None) {
            // A null or empty sequence does nothing; Count() enumerates items before the loop
            // does.
            if (items == null || items.Count() == 0) return;
            StringBuilder sb = new StringBuilder();
            foreach (var item in items) {
                // The first row of each batch carries the header, and later rows are joined with
                // ", ".
                if (sb.Length == 0) {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // A batch is sent once it passes 1024 characters below maxPacketSize, and the
                // cleared builder starts a new header for the next row.
                if (sb.Length > (SqlAtt.maxPacketSize - 1024)) {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Any rows left after the loop are sent in one last statement.
            if (sb.Length > 0) {
                sql.ExecNon(sb);
            }
        }
    }
}
