/*
 * Maps rows of er_customernotification, each naming an optional member code, a company code, an
 * email address and a notification type. New records come from the public constructor and are
 * written with Insert, which then stores the generated id taken from LastInsertID. Select and
 * SelectList read records back through the private constructor in SELECT column order. The
 * notification type is held as ENotificationType and converted to and from its stored text through
 * _notificationType.
 */
using VelvoVex.Core.DAO.Helpers;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("er_customernotification")]
    public class ErCustomernotification {
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }
        [SqlName("mem_code")]
        public int? MemCode { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("email")]
        public string Email { get; private set; }
        [SqlName("notification_type")]
        public string _notificationType { get => NotificationType.GetEnumDescription(); set => NotificationType = (ENotificationType)EnumExtension.Parse(typeof(ENotificationType), value); }
        public ENotificationType NotificationType { get; private set; }
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }

        public override string ToString() {
            return string.Format("[ErCustomernotification Id='{0}' MemCode='{1}' CompCode='{2}' Email='{3}' NotificationType='{4}' ]", Id, MemCode, CompCode, Email, NotificationType);
        }
        /// <summary>
        /// MemCode may be null. Id stays 0 until Insert sets it, and T is filled only when a row is
        /// read back.
        /// </summary>
        public ErCustomernotification(int? memCode, string compCode, string email, ENotificationType notificationType) {
            MemCode = memCode;
            CompCode = compCode;
            Email = email;
            NotificationType = notificationType;
        }
        private ErCustomernotification(int id, int? memCode, string compCode, string email, string notificationType, DateTime t) {
            Id = id;
            MemCode = memCode;
            CompCode = compCode;
            Email = email;
            _notificationType = notificationType;
            T = t;
        }

        public string Update(ISql sql) {
            string updateQuery = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(updateQuery);
            return updateQuery;
        }
        public string Insert(ISql sql) {
            string insertQuery = SqlAtt.GetInsertQuery(this, false, 0);
            sql.ExecNon(insertQuery);

            // Narrowed to int to match Id; it takes the last insert id of the same ISql, so it
            // must be read right after this insert.
            Id = (int)sql.LastInsertID;

            return insertQuery;
        }
        public static ErCustomernotification Select(ISql sql, int id) {
            string where = "id = " + sql.Esc(id);

            List<ErCustomernotification> objList = SelectList(sql, where);
            if (objList.Count == 0) { return null; }

            return objList[0];
        }
        public static List<ErCustomernotification> SelectList(ISql sql, string where = null) {
            List<ErCustomernotification> items = new List<ErCustomernotification>();

            string query = "SELECT id, mem_code, comp_code, email, notification_type, t FROM er_customernotification";

            if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
            // col restarts at 0 for each row; GetInt32N reads the nullable mem_code, and the fifth
            // column's text is parsed into the enum by the constructor.
            int col = 0;
            using (IRtMySqlDataReader reader = sql.Exec(query)) {
                while (reader.Read()) {
                    col = 0;
                    ErCustomernotification item = new ErCustomernotification(
                         reader.GetInt32(col++)
                       , reader.GetInt32N(col++)
                       , reader.GetString(col++)
                       , reader.GetString(col++)
                       , reader.GetString(col++)
                       , reader.GetDateTime(col++)
                    );

                    items.Add(item);
                }
            }
            return items;
        }
    }
}
