/*
 * Maps rows of the er_company_settings table to objects, looked up by company code. The
 * null_site_behaviour column is stored as text and exposed as the ENullSiteBehaviour enum through
 * _nullSiteBehaviour, which converts in both directions. Select filters SelectList on comp_code
 * and keeps the first row. SelectList runs the query directly on the ISql and builds objects
 * through the private constructor in column order. Insert passes true to SqlAtt where
 * EmploymentParsed passes false, and it reads back no generated id, because CompCode is set by the
 * caller.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Text;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("er_company_settings")]
    public class ErCompanySettings {
        [SqlName("comp_code", PrimaryKey: true)]
        public string CompCode { get; private set; }
        [SqlName("default_op_id")]
        public int DefaultOpId { get; set; }
        /// <summary>
        /// Carries the SqlName mapping for the column: get returns the enum's description text and
        /// set parses text back into NullSiteBehaviour, so both views share one value.
        /// </summary>
        [SqlName("null_site_behaviour")]
        public string _nullSiteBehaviour {
            get { return NullSiteBehaviour.GetEnumDescription(); }
            set { NullSiteBehaviour = (ENullSiteBehaviour)EnumExtension.Parse(typeof(ENullSiteBehaviour), value); }
        }
        public ENullSiteBehaviour NullSiteBehaviour { get; set; }
        [SqlName("payment_warning_email")]
        public DateTime? PaymentWarningEmail { get; set; }
        [SqlName("send_test_email_to_dvsa_request")]
        public bool SendTestEmailToDvsaRequest { get; set; }
        [SqlName("send_test_email_to_dvsa_actioned")]
        public DateTime? SendTestEmailToDvsaActioned { get; set; }
        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }
        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; private set; }

        public override string ToString() {
            return string.Format("[ErCompanySettings CompCode='{0}' DefaultOpId='{1}' NullSiteBehaviour='{2}' PaymentWarningEmail='{3}' SendTestEmailToDvsaRequest='{4}' SendTestEmailToDvsaActioned='{5}']", CompCode, DefaultOpId, NullSiteBehaviour, PaymentWarningEmail, SendTestEmailToDvsaRequest, SendTestEmailToDvsaActioned.MyDt());
        }
        /// <summary>
        /// Constructor for new settings: Created and Updated stay at default(DateTime), and the
        /// optional arguments leave PaymentWarningEmail and SendTestEmailToDvsaActioned null and
        /// the request flag false.
        /// </summary>
        public ErCompanySettings(string compCode, int defaultOpId, ENullSiteBehaviour nullSiteBehaviour, DateTime? paymentWarningEmail = null, bool sendTestEmailToDvsaRequest = false, DateTime? sendTestEmailToDvsaActioned = null) {
            CompCode = compCode;
            DefaultOpId = defaultOpId;
            NullSiteBehaviour = nullSiteBehaviour;
            PaymentWarningEmail = paymentWarningEmail;
            SendTestEmailToDvsaRequest = sendTestEmailToDvsaRequest;
            SendTestEmailToDvsaActioned = sendTestEmailToDvsaActioned;
        }
        /// <summary>
        /// Row constructor for SelectList; assigning the stored text to _nullSiteBehaviour parses
        /// it into the enum, and the parameter order follows the SELECT, with created and updated
        /// ahead of the remaining columns.
        /// </summary>
        private ErCompanySettings(string compCode, int defaultOpId, string nullSiteBehaviour, DateTime created, DateTime updated, DateTime? paymentWarningEmail, bool sendTestEmailToDvsaRequest, DateTime? sendTestEmailToDvsaActioned) {
            CompCode = compCode;
            DefaultOpId = defaultOpId;
            _nullSiteBehaviour = nullSiteBehaviour;
            Created = created;
            Updated = updated;
            PaymentWarningEmail = paymentWarningEmail;
            SendTestEmailToDvsaRequest = sendTestEmailToDvsaRequest;
            SendTestEmailToDvsaActioned = sendTestEmailToDvsaActioned;
        }

        /// <summary>
        /// Runs the UPDATE text that SqlAtt builds from this object and returns that text.
        /// </summary>
        public string Update(ISql sql) {
            string updateQuery = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(updateQuery);
            return updateQuery;
        }
        public string Insert(ISql sql) {
            string insertQuery = SqlAtt.GetInsertQuery(this, true, 0);
            sql.ExecNon(insertQuery);

            return insertQuery;
        }
        /// <summary>
        /// The company code goes through Esc before it is placed in the WHERE text.
        /// </summary>
        public static ErCompanySettings Select(ISql sql, string compCode) {
            string where = "comp_code = " + sql.Esc(compCode);

            List<ErCompanySettings> objList = SelectList(sql, where);
            if (objList.Count == 0) { return null; }

            return objList[0];
        }
        public static List<ErCompanySettings> SelectList(ISql sql, string where = null) {
            List<ErCompanySettings> items = new List<ErCompanySettings>();

            string query = "SELECT comp_code, default_op_id, null_site_behaviour, created, updated, payment_warning_email, send_test_email_to_dvsa_request, send_test_email_to_dvsa_actioned FROM er_company_settings";

            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
            // col restarts for each row, so index 0 is comp_code and 7 is
            // send_test_email_to_dvsa_actioned; the two nullable date columns use GetDateTimeN.
            int col = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query)) {
                while (reader.Read()) {
                    col = 0;
                    ErCompanySettings item = new ErCompanySettings(
                          reader.GetString(col++)
                        , reader.GetInt32(col++)
                        , reader.GetString(col++)
                        , reader.GetDateTime(col++)
                        , reader.GetDateTime(col++)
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
