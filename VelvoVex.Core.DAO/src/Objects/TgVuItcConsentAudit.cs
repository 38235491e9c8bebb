/*
 * Maps rows of the tg_vu_itc_consent_audit table into objects whose values are fixed once built,
 * and writes such objects back in bulk. SelectList builds one SELECT, optionally narrowed by a
 * caller-supplied WHERE fragment, and passes each reader row by position to the private
 * constructor. Select narrows that to a single audit_id. The dml and card_type columns travel as
 * strings and are turned into the EDml and ECardType enums through the underscore-prefixed
 * properties. The class has no public constructor, so instances come only from SelectList, and
 * BulkInsert re-inserts rows that were read earlier.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    /// <summary>
    /// The table and column names in these SqlName attributes are also written out literally in
    /// SelectList's SELECT text, so a rename has to be made in both places.
    /// </summary>
    [SqlName("tg_vu_itc_consent_audit")]
    public class TgVuItcConsentAudit {
        /* start enum definitions */
        public enum EDml {
            /// <summary>
            /// The Description text of each member is the value _dml hands out and accepts for the
            /// dml column, e.g. EDml.update corresponds to "update".
            /// </summary>
            [Description("insert")] insert = 0,
            [Description("update")] update = 1,
            [Description("delete")] delete = 2
        }

        /* end enum definitions */

        /* All getters are public but setters are private.
         * Use constructors and methods to set the values.
         */
        [SqlName("audit_id", PrimaryKey: true)]
        public uint AuditId { get; private set; }
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }
        /// <summary>
        /// _dml is the string form of Dml: reading it yields Dml's description, and assigning it
        /// parses the text back into Dml, which is how the constructor fills Dml from the raw
        /// column value.
        /// </summary>
        [SqlName("dml")]
        public string _dml { get { return Dml.GetEnumDescription(); } set { Dml = (EDml) EnumExtension.Parse(typeof(EDml), value); } }
        [SqlName("id")]
        public uint Id { get; private set; }
        [SqlName("veh_rtid")]
        public int VehRtid { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("veh_code")]
        public string VehCode { get; private set; }
        [SqlName("tg_card_img_rec_id")]
        public long TgCardImgRecId { get; private set; }
        /// <summary>
        /// Same pattern as _dml: the card_type column is read and written as text, while CardType
        /// holds the parsed enum value.
        /// </summary>
        [SqlName("card_type")]
        public string _cardType { get { return CardType.GetEnumDescription(); } set { CardType = (ECardType) EnumExtension.Parse(typeof(ECardType), value); } }
        [SqlName("card_nation_numeric")]
        public byte CardNationNumeric { get; private set; }
        [SqlName("card_generation")]
        public byte CardGeneration { get; private set; }
        [SqlName("card_no_short")]
        public string CardNoShort { get; private set; }
        [SqlName("card_replacement")]
        public string CardReplacement { get; private set; }
        [SqlName("card_renewal")]
        public string CardRenewal { get; private set; }
        /// <summary>
        /// MemCode is the only nullable column in this class, which is why SelectList reads index
        /// 14 with GetInt32N.
        /// </summary>
        [SqlName("mem_code")]
        public int? MemCode { get; private set; }
        [SqlName("consent")]
        public bool Consent { get; private set; }

        /* start enumerated column values */
        public EDml Dml { get; private set; }
        /// <summary>
        /// CardType has no SqlName attribute of its own; the card_type column reaches it only
        /// through _cardType.
        /// </summary>
        public ECardType CardType { get; private set; }
        /* end enumerated column values */

        public override string ToString() {
            return $"[{nameof(TgVuItcConsentAudit)}" +
                   $" {nameof(AuditId)}='{AuditId}'" +
                   $" {nameof(Dml)}='{Dml}'" +
                   $" {nameof(Id)}='{Id}'" +
                   $" {nameof(VehRtid)}='{VehRtid}'" +
                   $" {nameof(CompCode)}='{CompCode}'" +
                   $" {nameof(VehCode)}='{VehCode}'" +
                   $" {nameof(TgCardImgRecId)}='{TgCardImgRecId}'" +
                   $" {nameof(CardType)}='{CardType}'" +
                   $" {nameof(CardNationNumeric)}='{CardNationNumeric}'" +
                   $" {nameof(CardGeneration)}='{CardGeneration}'" +
                   $" {nameof(CardNoShort)}='{CardNoShort}'" +
                   $" {nameof(CardReplacement)}='{CardReplacement}'" +
                   $" {nameof(CardRenewal)}='{CardRenewal}'" +
                   $" {nameof(MemCode)}='{MemCode}'" +
                   $" {nameof(Consent)}='{Consent}'" +
                   " ]";
        }

        /// <summary>
        /// Parameters follow the SELECT column order in SelectList one for one; dml and cardType
        /// arrive as raw strings and are converted by assigning the underscore properties.
        /// </summary>
        private TgVuItcConsentAudit(uint auditId, DateTime t, string dml, uint id, int vehRtid, string compCode, string vehCode, long tgCardImgRecId, string cardType, byte cardNationNumeric, byte cardGeneration, string cardNoShort, string cardReplacement, string cardRenewal, int? memCode, bool consent) {
            AuditId = auditId;
            T = t;
            _dml = dml;
            Id = id;
            VehRtid = vehRtid;
            CompCode = compCode;
            VehCode = vehCode;
            TgCardImgRecId = tgCardImgRecId;
            _cardType = cardType;
            CardNationNumeric = cardNationNumeric;
            CardGeneration = cardGeneration;
            CardNoShort = cardNoShort;
            CardReplacement = cardReplacement;
            CardRenewal = cardRenewal;
            MemCode = memCode;
            Consent = consent;
        }

        /// <summary>
        /// The key is passed through sql.Esc before it is placed in the WHERE text; returns null
        /// when SelectList finds nothing, otherwise the first row it returned.
        /// </summary>
        public static TgVuItcConsentAudit Select(ISql sql, uint auditId) {
            string where = "audit_id = " + sql.Esc(auditId);
            var l = SelectList(sql, where);
            if(0 == l.Count) return null;
            return l[0];
        }

        /// <summary>
        /// A null or empty where reads the whole table; otherwise the text is appended unchanged
        /// after WHERE, with no escaping here, which is why Select escapes its value before
        /// calling.
        /// </summary>
        public static List<TgVuItcConsentAudit> SelectList(ISql sql, String where = null) {
            List<TgVuItcConsentAudit> list = new List<TgVuItcConsentAudit>();

            string selQuery;
            selQuery = "SELECT audit_id, t, dml, id, veh_rtid, comp_code, veh_code, tg_card_img_rec_id, card_type, card_nation_numeric, card_generation, card_no_short, card_replacement, card_renewal, mem_code, consent FROM tg_vu_itc_consent_audit";

            if(!string.IsNullOrEmpty(where)) {
                selQuery += $" WHERE {where}";
            }

            int i = 0;
            using(var r = sql.Exec(selQuery)) {
                while(r.Read()) {
                    // i is reset for each row so the i++ sequence walks indexes 0 to 15 in step
                    // with the column list; adding or moving a column means changing the SELECT,
                    // this call and the constructor together.
                    i = 0;
                    var tgVuItcConsentAudit = new TgVuItcConsentAudit(
                        r.GetUInt32(i++),       /* 0 auditId */
                        r.GetDateTime(i++),     /* 1 t */
                        r.GetString(i++),       /* 2 dml */
                        r.GetUInt32(i++),       /* 3 id */
                        r.GetInt32(i++),        /* 4 vehRtid */
                        r.GetString(i++),       /* 5 compCode */
                        r.GetString(i++),       /* 6 vehCode */
                        r.GetInt64(i++),        /* 7 tgCardImgRecId */
                        r.GetString(i++),       /* 8 cardType */
                        r.GetByte(i++),         /* 9 cardNationNumeric */
                        r.GetByte(i++),         /* 10 cardGeneration */
                        r.GetString(i++),       /* 11 cardNoShort */
                        r.GetString(i++),       /* 12 cardReplacement */
                        r.GetString(i++),       /* 13 cardRenewal */
                        r.GetInt32N(i++),       /* 14 memCode */
                        r.GetBoolean(i++)       /* 15 consent */
                        );

                    list.Add(tgVuItcConsentAudit);
                } /* while */
            } /* using */

            return list;
        }

        /// <summary>
        /// Batches items into multi-row INSERT statements: the first item of a batch adds the
        /// header plus its row, later items add ", " and a row, and the text is executed whenever
        /// it grows past 1047552 characters.
        /// </summary>
        public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuItcConsentAudit> items, bool includePrimaryKey = false) {
            // An empty sequence returns without touching the database; Count() enumerates items
            // once here and foreach enumerates it again.
            if(items.Count() == 0) return;

            var query = new StringBuilder();
            foreach(var item in items) {
                if(query.Length == 0) query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, SqlAtt.EInsertOption.normal));
                else query.Append(", ");
                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Example: with 1047000 characters buffered and a 600-character row appended, the
                // length is 1047600, which exceeds 1047552, so the statement runs and the buffer
                // is cleared; the next item then starts a fresh header.
                if(query.Length > 1047552) {            /* 1 MB - (3 * 2048 = 6kB) */
                    sqlPar.ExecNon(query);
                    query.Length = 0;
                } /* if */
            } /* foreach */

            // Sends whatever is left after the last flush; nothing runs when the last item's flush
            // already emptied the buffer.
            if(query.Length > 0) sqlPar.ExecNon(query);
        }
    } /* class */
} /* namespace */
