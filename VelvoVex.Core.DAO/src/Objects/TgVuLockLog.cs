/*
 * Represents a row of tg_vu_lock_log with a public constructor for new rows, a private positional
 * constructor fed by SelectList, and Insert, Update and BulkInsert calls that hand SQL text built
 * by SqlAtt to ISql. LockOutTime and TgCardImg have public setters, unlike the other properties,
 * so a caller can load a row, set these two values and persist them with Update. Insert stores the
 * generated rec_id back into RecId, while created and updated become known only after a row is
 * read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    /// <summary>
    /// The table and column names in these attributes are also written out literally in
    /// SelectList's SELECT text.
    /// </summary>
    [SqlName("tg_vu_lock_log")]
    public class TgVuLockLog : IDbCrud {
        /* All getters are public but setters are private.
         * Use constructors and methods to set the values.
         */
        [SqlName("rec_id", PrimaryKey: true)]
        public int RecId { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("veh_code")]
        public string VehCode { get; private set; }
        [SqlName("vin")]
        public string Vin { get; private set; }
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }
        [SqlName("lock_in_time")]
        public DateTime LockInTime { get; private set; }
        /// <summary>
        /// Can be null; SelectList reads it with GetDateTimeN, and it can be assigned after
        /// construction because its setter is public.
        /// </summary>
        [SqlName("lock_out_time")]
        public DateTime? LockOutTime { get; set; }
        [SqlName("company_name")]
        public string CompanyName { get; private set; }
        [SqlName("company_address")]
        public string CompanyAddress { get; private set; }
        [SqlName("company_card_type")]
        public string CompanyCardType { get; private set; }
        [SqlName("company_card_member_state")]
        public int CompanyCardMemberState { get; private set; }
        [SqlName("company_card_number")]
        public string CompanyCardNumber { get; private set; }
        [SqlName("company_card_generation")]
        public byte CompanyCardGeneration { get; private set; }
        /// <summary>
        /// Nullable and read with GetInt64N; like LockOutTime, it can be assigned after
        /// construction.
        /// </summary>
        [SqlName("tg_card_img")]
        public long? TgCardImg { get; set; }
        /// <summary>
        /// Updated, like Created, is filled only by the private constructor used by SelectList; the
        /// public constructor leaves both at DateTime.MinValue.
        /// </summary>
        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        public override string ToString() {
            // Omits Created and Updated; the date values are formatted through MyDt.
            return $"[{nameof(TgVuLockLog)}" +
                   $" {nameof(RecId)}='{RecId}'" +
                   $" {nameof(CompCode)}='{CompCode}'" +
                   $" {nameof(VehCode)}='{VehCode}'" +
                   $" {nameof(Vin)}='{Vin}'" +
                   $" {nameof(LockInTime)}='{LockInTime.MyDt()}'" +
                   $" {nameof(LockOutTime)}='{LockOutTime.MyDt()}'" +
                   $" {nameof(CompanyName)}='{CompanyName}'" +
                   $" {nameof(CompanyAddress)}='{CompanyAddress}'" +
                   $" {nameof(CompanyCardType)}='{CompanyCardType}'" +
                   $" {nameof(CompanyCardMemberState)}='{CompanyCardMemberState}'" +
                   $" {nameof(CompanyCardNumber)}='{CompanyCardNumber}'" +
                   $" {nameof(CompanyCardGeneration)}='{CompanyCardGeneration}'" +
                   $" {nameof(TgCardImg)}='{TgCardImg}'" +
                   " ]";
        }

        /// <summary>
        /// Identifies the row by its key alone, e.g. [PK RecId='7' ]; RecId is 0 until Insert or
        /// SelectList sets it.
        /// </summary>
        public string ToString_PrimaryKey() {
            return $"[PK {nameof(RecId)}='{RecId}' ]";
        }

        /// <summary>
        /// Takes every column except rec_id, created and updated, which the database side or Insert
        /// supplies later.
        /// </summary>
        public TgVuLockLog(string compCode, string vehCode, string vin, DateTime lockInTime, DateTime? lockOutTime, string companyName, string companyAddress, string companyCardType, int companyCardMemberState, string companyCardNumber, byte companyCardGeneration, long? tgCardImg) {
            CompCode = compCode;
            VehCode = vehCode;
            Vin = vin;
            LockInTime = lockInTime;
            LockOutTime = lockOutTime;
            CompanyName = companyName;
            CompanyAddress = companyAddress;
            CompanyCardType = companyCardType;
            CompanyCardMemberState = companyCardMemberState;
            CompanyCardNumber = companyCardNumber;
            CompanyCardGeneration = companyCardGeneration;
            TgCardImg = tgCardImg;
        }

        /// <summary>
        /// Parameter order matches SelectList's column list, which differs from the public
        /// constructor: created comes fifth, right after vin, and updated comes last.
        /// </summary>
        private TgVuLockLog(int recId, string compCode, string vehCode, string vin, DateTime created, DateTime lockInTime, DateTime? lockOutTime, string companyName, string companyAddress, string companyCardType, int companyCardMemberState, string companyCardNumber, byte companyCardGeneration, long? tgCardImg, DateTime updated) {
            RecId = recId;
            CompCode = compCode;
            VehCode = vehCode;
            Vin = vin;
            Created = created;
            LockInTime = lockInTime;
            LockOutTime = lockOutTime;
            CompanyName = companyName;
            CompanyAddress = companyAddress;
            CompanyCardType = companyCardType;
            CompanyCardMemberState = companyCardMemberState;
            CompanyCardNumber = companyCardNumber;
            CompanyCardGeneration = companyCardGeneration;
            TgCardImg = tgCardImg;
            Updated = updated;
        }

        /// <summary>
        /// Builds the UPDATE text from the current values, including any LockOutTime or TgCardImg
        /// assigned since loading, runs it and returns the text.
        /// </summary>
        public string Update(ISql sql) {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Uses the normal insert option; see the overload below.
        /// </summary>
        public string Insert(ISql sql) {
            return Insert(sql, SqlAtt.EInsertOption.normal);
        }

        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);          // do not include primary key in insert because it's auto increment.
            sql.ExecNon(query);
            // The generated key is read from sql.LastInsertID right after ExecNon and narrowed to
            // int to fit RecId; without it RecId would stay 0.
            RecId = (int) sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Fetches by key, with the value escaped through sql.Esc; returns null when no row
        /// matches.
        /// </summary>
        public static TgVuLockLog Select(ISql sql, int recId) {
            string where = "rec_id = " + sql.Esc(recId);
            var l = SelectList(sql, where);
            if(0 == l.Count) return null;
            return l[0];
        }

        /// <summary>
        /// Matches on comp_code, veh_code and lock_in_time, each escaped; if several rows match,
        /// only the first one the query returns is used.
        /// </summary>
        public static TgVuLockLog Select(ISql sql, string compCode, string vehCode, DateTime lockInTime) {
            string where = "comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode) + " AND lock_in_time = " + sql.Esc(lockInTime);
            var l = SelectList(sql, where);
            if(0 == l.Count) return null;
            return l[0];
        }

        /// <summary>
        /// where is appended unchanged after WHERE; a null or empty value reads the whole table.
        /// </summary>
        public static List<TgVuLockLog> SelectList(ISql sql, String where = null) {
            List<TgVuLockLog> list = new List<TgVuLockLog>();

            string selQuery;
            selQuery = "SELECT rec_id, comp_code, veh_code, vin, created, lock_in_time, lock_out_time, company_name, company_address, company_card_type, company_card_member_state, company_card_number, company_card_generation, tg_card_img, updated FROM tg_vu_lock_log";

            if(!string.IsNullOrEmpty(where)) {
                selQuery += $" WHERE {where}";
            }


            // Indexes 0 to 14 must line up with the SELECT list; the N-suffixed calls read the two
            // nullable columns, lock_out_time and tg_card_img.
            int i = 0;
            using(var r = sql.Exec(selQuery)) {
                while(r.Read()) {
                    i = 0;
                    var tgVuLockLog = new TgVuLockLog(
                        r.GetInt32(i++),        /* 0 recId */
                        r.GetString(i++),       /* 1 compCode */
                        r.GetString(i++),       /* 2 vehCode */
                        r.GetString(i++),       /* 3 vin */
                        r.GetDateTime(i++),     /* 4 created */
                        r.GetDateTime(i++),     /* 5 lockInTime */
                        r.GetDateTimeN(i++),    /* 6 lockOutTime */
                        r.GetString(i++),       /* 7 companyName */
                        r.GetString(i++),       /* 8 companyAddress */
                        r.GetString(i++),       /* 9 companyCardType */
                        r.GetInt32(i++),        /* 10 companyCardMemberState */
                        r.GetString(i++),       /* 11 companyCardNumber */
                        r.GetByte(i++),         /* 12 companyCardGeneration */
                        r.GetInt64N(i++),       /* 13 tgCardImg */
                        r.GetDateTime(i++)      /* 14 updated */
                        );

                    list.Add(tgVuLockLog);
                } /* while */
            } /* using */

            return list;
        }

        /// <summary>
        /// Batches items into multi-row INSERT statements; insertOption goes into each batch
        /// header, and RecId is not set on the items afterwards.
        /// </summary>
        public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuLockLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal) {
            // An empty sequence returns at once; items is enumerated here by Count() and again by
            // foreach.
            if(items.Count() == 0) return;

            var query = new StringBuilder();
            foreach(var item in items) {
                if(query.Length == 0) query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else query.Append(", ");
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Example: with three rows of about 400000 characters each, two rows plus the
                // header stay under 1047552, and the third pushes the text past 1200000, so all
                // three go out in one statement.
                if(query.Length > 1047552) {            /* 1 MB - (3 * 2048 = 6kB) */
                    sqlPar.ExecNon(query);
                    query.Length = 0;
                } /* if */
            } /* foreach */

            // Runs the final partial batch; nothing is sent when the buffer was just flushed.
            if(query.Length > 0) sqlPar.ExecNon(query);
        }
    } /* class */
} /* namespace */
