/*
 * Represents one row of tg_vu_iw and carries the insert, select, update and bulk-insert calls for
 * it. New rows are built with the public constructor, which takes every column except id and
 * created; Insert writes them and copies the generated key back into Id. Rows read from the
 * database come from SelectList, which reads columns by position into the private constructor, and
 * the two Select overloads narrow it by id or by company, vehicle and insertion time. Update and
 * both Insert overloads return the SQL text they executed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    /// <summary>
    /// The table name here is repeated literally in SelectList's SELECT text, as are the column
    /// names below, so both must change together.
    /// </summary>
    [SqlName("tg_vu_iw")]
    public class TgVuIw : IDbCrud {
        /* All getters are public but setters are private.
         * Use constructors and methods to set the values.
         */
        [SqlName("id", true, true, false, false, true)]
        public ulong Id { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("veh_code")]
        public string VehCode { get; private set; }
        [SqlName("mem_code")]
        public int? MemCode { get; private set; }
        [SqlName("card_no_short")]
        public string CardNoShort { get; private set; }
        [SqlName("card_no_end")]
        public string CardNoEnd { get; private set; }
        [SqlName("generation")]
        public byte Generation { get; private set; }
        /// <summary>
        /// card_type is stored as its description text; the public constructor sets CardType
        /// directly from the enum, while the private one assigns the raw string here so it is
        /// parsed.
        /// </summary>
        [SqlName("card_type")]
        public string _cardType { get { return CardType.GetEnumDescription(); } set { CardType = (ECardType) EnumExtension.Parse(typeof(ECardType), value); } }
        /// <summary>
        /// InsertionT may be null, and it is one of the three values the second Select overload
        /// matches on.
        /// </summary>
        [SqlName("insertion_t")]
        public DateTime? InsertionT { get; private set; }
        [SqlName("withdraw_t")]
        public DateTime? WithdrawT { get; private set; }
        [SqlName("insertion_odo")]
        public uint? InsertionOdo { get; private set; }
        [SqlName("withdraw_odo")]
        public uint? WithdrawOdo { get; private set; }
        [SqlName("slot")]
        public byte Slot { get; private set; }
        [SqlName("driver_prev_veh_reg_nation")]
        public byte? DriverPrevVehRegNation { get; private set; }
        [SqlName("driver_prev_veh_reg_no")]
        public string DriverPrevVehRegNo { get; private set; }
        [SqlName("driver_prev_veh_t")]
        public DateTime? DriverPrevVehT { get; private set; }
        [SqlName("manual_input_flag")]
        public uint ManualInputFlag { get; private set; }
        /// <summary>
        /// Created is filled only when a row is read back; an object from the public constructor
        /// holds DateTime.MinValue here, and Insert does not refresh it.
        /// </summary>
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        /* start enumerated column values */
        public ECardType CardType { get; private set; }
        /* end enumerated column values */

        public override string ToString() {
            // Lists every column except Created; the nullable times are formatted through MyDt.
            return $"[{nameof(TgVuIw)}" +
                   $" {nameof(Id)}='{Id}'" +
                   $" {nameof(CompCode)}='{CompCode}'" +
                   $" {nameof(VehCode)}='{VehCode}'" +
                   $" {nameof(MemCode)}='{MemCode}'" +
                   $" {nameof(CardNoShort)}='{CardNoShort}'" +
                   $" {nameof(CardNoEnd)}='{CardNoEnd}'" +
                   $" {nameof(Generation)}='{Generation}'" +
                   $" {nameof(CardType)}='{CardType}'" +
                   $" {nameof(InsertionT)}='{InsertionT.MyDt()}'" +
                   $" {nameof(WithdrawT)}='{WithdrawT.MyDt()}'" +
                   $" {nameof(InsertionOdo)}='{InsertionOdo}'" +
                   $" {nameof(WithdrawOdo)}='{WithdrawOdo}'" +
                   $" {nameof(Slot)}='{Slot}'" +
                   $" {nameof(DriverPrevVehRegNation)}='{DriverPrevVehRegNation}'" +
                   $" {nameof(DriverPrevVehRegNo)}='{DriverPrevVehRegNo}'" +
                   $" {nameof(DriverPrevVehT)}='{DriverPrevVehT.MyDt()}'" +
                   $" {nameof(ManualInputFlag)}='{ManualInputFlag}'" +
                   " ]";
        }

        /// <summary>
        /// Identifies the row by its key alone, e.g. [PK Id='42' ]; Id is 0 for an object that has
        /// been neither inserted nor read.
        /// </summary>
        public string ToString_PrimaryKey() {
            return $"[PK {nameof(Id)}='{Id}' ]";
        }

        /// <summary>
        /// Builds a row to be inserted: Id stays 0 until Insert sets it, Created keeps its default,
        /// and CardType is taken as the enum rather than as text.
        /// </summary>
        public TgVuIw(string compCode, string vehCode, int? memCode, string cardNoShort, string cardNoEnd, byte generation, ECardType cardType, DateTime? insertionT, DateTime? withdrawT, uint? insertionOdo, uint? withdrawOdo, byte slot, byte? driverPrevVehRegNation, string driverPrevVehRegNo, DateTime? driverPrevVehT, uint manualInputFlag) {
            CompCode = compCode;
            VehCode = vehCode;
            MemCode = memCode;
            CardNoShort = cardNoShort;
            CardNoEnd = cardNoEnd;
            Generation = generation;
            CardType = cardType;
            InsertionT = insertionT;
            WithdrawT = withdrawT;
            InsertionOdo = insertionOdo;
            WithdrawOdo = withdrawOdo;
            Slot = slot;
            DriverPrevVehRegNation = driverPrevVehRegNation;
            DriverPrevVehRegNo = driverPrevVehRegNo;
            DriverPrevVehT = driverPrevVehT;
            ManualInputFlag = manualInputFlag;
        }

        /// <summary>
        /// Called only from SelectList; its parameter order mirrors the SELECT column list, and
        /// cardType arrives as the raw column string.
        /// </summary>
        private TgVuIw(ulong id, string compCode, string vehCode, int? memCode, string cardNoShort, string cardNoEnd, byte generation, string cardType, DateTime? insertionT, DateTime? withdrawT, uint? insertionOdo, uint? withdrawOdo, byte slot, byte? driverPrevVehRegNation, string driverPrevVehRegNo, DateTime? driverPrevVehT, uint manualInputFlag, DateTime created) {
            Id = id;
            CompCode = compCode;
            VehCode = vehCode;
            MemCode = memCode;
            CardNoShort = cardNoShort;
            CardNoEnd = cardNoEnd;
            Generation = generation;
            _cardType = cardType;
            InsertionT = insertionT;
            WithdrawT = withdrawT;
            InsertionOdo = insertionOdo;
            WithdrawOdo = withdrawOdo;
            Slot = slot;
            DriverPrevVehRegNation = driverPrevVehRegNation;
            DriverPrevVehRegNo = driverPrevVehRegNo;
            DriverPrevVehT = driverPrevVehT;
            ManualInputFlag = manualInputFlag;
            Created = created;
        }

        /// <summary>
        /// Builds the UPDATE text from this object's current values with SqlAtt.GetUpdateQuery,
        /// runs it and returns the text; since every setter is private, those values are the ones
        /// given at construction or read from the database.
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
            // The generated key is read from sql.LastInsertID right after ExecNon on the same ISql
            // and cast to ulong; without this step the object would keep Id 0 and
            // ToString_PrimaryKey would report 0.
            Id = (ulong) sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Fetches by key, with the value escaped through sql.Esc; returns null when no row
        /// matches.
        /// </summary>
        public static TgVuIw Select(ISql sql, ulong id) {
            string where = "id = " + sql.Esc(id);
            var l = SelectList(sql, where);
            if(0 == l.Count) return null;
            return l[0];
        }

        /// <summary>
        /// Matches on comp_code, veh_code and insertion_t, each escaped through sql.Esc; if several
        /// rows match, only the first one the query returns is used.
        /// </summary>
        public static TgVuIw Select(ISql sql, string compCode, string vehCode, DateTime? insertionT) {
            string where = "comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode) + " AND insertion_t = " + sql.Esc(insertionT);
            var l = SelectList(sql, where);
            if(0 == l.Count) return null;
            return l[0];
        }

        /// <summary>
        /// where is appended unchanged after WHERE; a null or empty value reads the whole table.
        /// </summary>
        public static List<TgVuIw> SelectList(ISql sql, String where = null) {
            List<TgVuIw> list = new List<TgVuIw>();

            string selQuery;
            selQuery = "SELECT id, comp_code, veh_code, mem_code, card_no_short, card_no_end, generation, card_type, insertion_t, withdraw_t, insertion_odo, withdraw_odo, slot, driver_prev_veh_reg_nation, driver_prev_veh_reg_no, driver_prev_veh_t, manual_input_flag, created FROM tg_vu_iw";

            if(!string.IsNullOrEmpty(where)) {
                selQuery += $" WHERE {where}";
            }

            int i = 0;
            using(var r = sql.Exec(selQuery)) {
                while(r.Read()) {
                    // Indexes 0 to 17 must line up with the SELECT list; the N-suffixed reader
                    // calls are used exactly for the columns whose properties are nullable.
                    i = 0;
                    var tgVuIw = new TgVuIw(
                        r.GetUInt64(i++),       /* 0 id */
                        r.GetString(i++),       /* 1 compCode */
                        r.GetString(i++),       /* 2 vehCode */
                        r.GetInt32N(i++),       /* 3 memCode */
                        r.GetString(i++),       /* 4 cardNoShort */
                        r.GetString(i++),       /* 5 cardNoEnd */
                        r.GetByte(i++),         /* 6 generation */
                        r.GetString(i++),       /* 7 cardType */
                        r.GetDateTimeN(i++),    /* 8 insertionT */
                        r.GetDateTimeN(i++),    /* 9 withdrawT */
                        r.GetUInt32N(i++),      /* 10 insertionOdo */
                        r.GetUInt32N(i++),      /* 11 withdrawOdo */
                        r.GetByte(i++),         /* 12 slot */
                        r.GetByteN(i++),        /* 13 driverPrevVehRegNation */
                        r.GetStringN(i++),      /* 14 driverPrevVehRegNo */
                        r.GetDateTimeN(i++),    /* 15 driverPrevVehT */
                        r.GetUInt32(i++),       /* 16 manualInputFlag */
                        r.GetDateTime(i++)      /* 17 created */
                        );

                    list.Add(tgVuIw);
                } /* while */
            } /* using */

            return list;
        }

        /// <summary>
        /// Like Insert, but many items share one INSERT header taken from the first item of each
        /// batch; includePrimaryKey decides whether id values are written, and Id is not set on the
        /// items afterwards.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<TgVuIw> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.normal) {
            // A null or empty sequence returns at once with no statement run; otherwise items is
            // enumerated twice, once by Count() and once by foreach.
            if(items == null || items.Count() == 0) return;

            var query = new StringBuilder();
            foreach(var item in items) {
                // insertOption is applied through the header only, so every batch of a call uses
                // the same option.
                if(query.Length == 0) query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else query.Append(", ");
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // A batch closes only after the row that pushes the text past 1047552 characters,
                // so a statement can exceed that size by up to one row plus the separator.
                if(query.Length > 1047552) {            /* 1 MB - (3 * 2048 = 6kB) */
                    sql.ExecNon(query);
                    query.Length = 0;
                } /* if */
            } /* foreach */

            // Runs the final partial batch; nothing is sent when the buffer was just flushed.
            if(query.Length > 0) sql.ExecNon(query);
        }
    } /* class */
} /* namespace */
