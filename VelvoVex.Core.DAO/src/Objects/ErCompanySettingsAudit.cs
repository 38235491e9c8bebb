/*
 * Reads rows from er_company_settings_audit. Each row holds a copy of the company settings columns
 * together with a time t and a dml value that is parsed into the EDml enum. The type has only a
 * private constructor and only read methods: Select narrows SelectList to one id and returns the
 * first match or null. Columns that hold enum values are stored as text and converted through the
 * underscore-prefixed properties, which parse on set and return the enum's description on get.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("er_company_settings_audit")]
    public class ErCompanySettingsAudit {
        [SqlName("id", PrimaryKey: true)]
        public ulong Id { get; private set; }
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }
        [SqlName("dml")]
        public string _dml { get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
        public EDml Dml { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("default_op_id")]
        public int DefaultOpId { get; private set; }
        [SqlName("null_site_behaviour")]
        public string _nullSiteBehaviour { get { return NullSiteBehaviour.GetEnumDescription(); } set { NullSiteBehaviour = (ENullSiteBehaviour)EnumExtension.Parse(typeof(ENullSiteBehaviour), value); } }
        public ENullSiteBehaviour NullSiteBehaviour { get; private set; }
        [SqlName("payment_warning_email")]
        public DateTime? PaymentWarningEmail { get; set; }
        [SqlName("send_test_email_to_dvsa_request")]
        public bool SendTestEmailToDvsaRequest { get; set; }
        [SqlName("send_test_email_to_dvsa_actioned")]
        public DateTime? SendTestEmailToDvsaActioned { get; set; }

        public override string ToString() {
            return string.Format("[ErCompanySettingsAudit Id='{0}' Dml='{1}' CompCode='{2}' DefaultOpId='{3}' NullSiteBehaviour='{4}' PaymentWarningEmail='{5}' SendTestEmailToDvsaRequest='{6}' SendTestEmailToDvsaActioned='{7}']", Id, Dml, CompCode, DefaultOpId, NullSiteBehaviour, PaymentWarningEmail, SendTestEmailToDvsaRequest, SendTestEmailToDvsaActioned.MyDt());
        }
        /// <summary>
        /// Assigns the text columns through _dml and _nullSiteBehaviour so they are parsed into
        /// enums; the parameter order matches the SELECT in SelectList.
        /// </summary>
        private ErCompanySettingsAudit(ulong id, DateTime t, string dml, string compCode, int defaultOpId, string nullSiteBehaviour, DateTime? paymentWarningEmail, bool sendTestEmailToDvsaRequest, DateTime? sendTestEmailToDvsaActioned) {
            Id = id;
            T = t;
            _dml = dml;
            CompCode = compCode;
            DefaultOpId = defaultOpId;
            _nullSiteBehaviour = nullSiteBehaviour;
            PaymentWarningEmail = paymentWarningEmail;
            SendTestEmailToDvsaRequest = sendTestEmailToDvsaRequest;
            SendTestEmailToDvsaActioned = sendTestEmailToDvsaActioned;
        }
        public static ErCompanySettingsAudit Select(ISql sql, int id) {
            // The int id is written into the WHERE text with its own ToString.
            string where = "id = " + id.ToString();

            List<ErCompanySettingsAudit> objList = SelectList(sql, where);
            if (objList.Count == 0) { return null; }

            return objList[0];
        }
        public static List<ErCompanySettingsAudit> SelectList(ISql sql, string where = null) {
            List<ErCompanySettingsAudit> items = new List<ErCompanySettingsAudit>();

            string query = "SELECT id, t, dml, comp_code, default_op_id, null_site_behaviour, payment_warning_email, send_test_email_to_dvsa_request, send_test_email_to_dvsa_actioned FROM er_company_settings_audit";

            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }

            // col restarts at 0 for each row; id is read with GetUInt64 to match the ulong Id, and
            // the nullable date columns use GetDateTimeN.
            int col = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query)) {
                while (reader.Read()) {
                    col = 0;
                    ErCompanySettingsAudit item = new ErCompanySettingsAudit(
                          reader.GetUInt64(col++)
                        , reader.GetDateTime(col++)
                        , reader.GetString(col++)
                        , reader.GetString(col++)
                        , reader.GetInt32(col++)
                        , reader.GetString(col++)
                        , reader.GetDateTimeN(col++)
                        , reader.GetBoolean(col++)
                        , reader.GetDateTimeN(col++)
                    );

                    items.Add(item);
                }
            }
            return items;
        }
    }
}
