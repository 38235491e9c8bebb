/*
 * Maps one row of the admin_audit_log table to an object and reads and writes it through an ISql
 * connection. SqlAtt builds the update, insert and single-row select queries from the SqlName
 * attributes. SelectList instead uses its own hand-written column list and reads each column by
 * position. ActionType holds one of the TYPE_ constants, and ActionTypeString turns it into a text
 * label. Insert writes the new key back into Id, so the same object can be updated after it has
 * been inserted.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    //----------------------------------------------------------------------  
    [SqlName("admin_audit_log")]
    public class AdminAuditLog
    {

        //actionType
        public const int TYPE_LOGIN_SUCCESS = 1;
        public const int TYPE_LOGIN_FAILED  = 2;
        public const int TYPE_LOGOUT        = 3;
        public const int TYPE_UPDATE        = 4;
        public const int TYPE_DELETE        = 5;
        public const int TYPE_INSERT        = 6;
        public const int TYPE_LOGIN_EXTERNAL= 7;

        #region Sql attributes

        /// <summary>
        /// The true argument marks id as the key column. In this class's code, Id is assigned only
        /// by the constructors and by Insert.
        /// </summary>
        [SqlName("id", true)]
        public int Id { get; private set; }

        [SqlName("admin_id")]
        public int AdminId { get; set; }

        [SqlName("action_type")]
        public byte ActionType { get; set; }

        /// <summary>
        /// ActionType is a byte and the constants are ints, so any value without a matching case,
        /// such as 0 or 8 to 255, falls through to "UNKNOWN". For example, ActionType 4 gives
        /// "UPDATE".
        /// </summary>
        public string ActionTypeString
        {
            get
            {
                switch(this.ActionType)
                {
                    //actionType
                    case TYPE_LOGIN_SUCCESS: return "LOGIN_SUCCESS";
                    case TYPE_LOGIN_FAILED: return "LOGIN_FAILED";
                    case TYPE_LOGOUT: return "LOGUT";
                    case TYPE_UPDATE: return "UPDATE";
                    case TYPE_DELETE: return "DELETE";
                    case TYPE_INSERT: return "INSERT";
                    case TYPE_LOGIN_EXTERNAL: return "LOGIN_EXTERNSL";

                    default: return "UNKNOWN";
                }
            }
        }

        [SqlName("creation_date", CreatedTimeStamp: true)]
        public DateTime CreationDate { get; set; }

        [SqlName("table_name")]
        public string TableName { get; set; }

        [SqlName("table_id")]
        public string TableId { get; set; }

        /// <summary>
        /// This is nullable so that a row without a count keeps null. SelectList reads it with
        /// GetInt32N to match.
        /// </summary>
        [SqlName("table_rows_affected")]
        public int? TableRowsAffected { get; set; }

        [SqlName("data")]
        public string Data { get; set; }

        #endregion


        public override string ToString()
        {
            return string.Format(@"[AdminAuditLog Id='{0}' AdminId='{1}' ActionType='{2}' CreationDate='{3}' TableName='{4}' TableId='{5}' TableRowsAffected='{6}' Data='{7}' ]", 
                                 this.Id, this.AdminId, this.ActionType, this.CreationDate.MyDt(), this.TableName, this.TableId, this.TableRowsAffected, this.Data);
        }


        //default constructor
        public AdminAuditLog()
        {

        }

        //constructor using PK
        public AdminAuditLog(int id) 
        {
            this.Id = id;
        }

        //constructor for all fields
        public AdminAuditLog(int id, int adminId, byte actionType, 
	                         DateTime creationDate, string tableName, string tableId, int? tableRowsAffected, string data)
        {
            this.Id = id;
            this.AdminId = adminId;
            this.ActionType = actionType;
            this.CreationDate = creationDate;
            this.TableName = tableName;
            this.TableId = tableId;
            this.TableRowsAffected = tableRowsAffected;
            this.Data = data;
        }


        //Update one existing record
        public void Update(ISql sql)
        {
            // SqlAtt builds the statement from this object's attributed properties. ExecNon
            // returns nothing here, so the number of changed rows is never checked.
            string sqlUpdate = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlUpdate);
        }


        //Insert new record
        public void Insert(ISql sql)
        {
            string sqlUpdate = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(sqlUpdate);
            // The new key is read straight after the insert on the same connection and cast to
            // int. This lets a later Update or ToString use the real id.
            this.Id = (int)sql.LastInsertID;
        }


        //Select one record by PK
        public static AdminAuditLog Select(ISql sql, int id)
        {
            // Only the key is set on this object, so the select query SqlAtt builds from it
            // targets that id. PopulateSingle then fills the rest of this same instance.
            AdminAuditLog obj = new AdminAuditLog(id);

            string sqlSel = SqlAtt.GetSelectQuery(obj);

            using (IRtMySqlDataReader dr = sql.Exec(sqlSel))
            {
                // A false result means no row was filled, and the method returns null rather than
                // the partly set object.
                if (SqlAtt.PopulateSingle(obj, dr))
                    return obj;
            }
            //no object found
            return null;
        }


        //Select all records
        public static List<AdminAuditLog> SelectList(ISql sql, string where=null)
        {
            List<AdminAuditLog> ret = new List<AdminAuditLog>();
            // The column order here must match the positional reads below: index 0 is id and index
            // 7 is data.
            string sqlSel = @"SELECT id, admin_id, action_type, creation_date, table_name, table_id, table_rows_affected, data FROM admin_audit_log";

            // The where text is appended verbatim after WHERE. For example, "admin_id = 3" gives
            // "... FROM admin_audit_log WHERE admin_id = 3". A null or empty where returns every
            // row.
            if(!string.IsNullOrEmpty(where))
                sqlSel += " WHERE " + where;

            using (IRtMySqlDataReader dr = sql.Exec(sqlSel))
            {
                while (dr.Read())
                {
                    // Column 6 uses GetInt32N to fill the int? parameter. Columns 4 and 5 use
                    // GetStringN, and data uses plain GetString.
                    AdminAuditLog obj = new AdminAuditLog(dr.GetInt32(0), dr.GetInt32(1), dr.GetByte(2),
                                                          dr.GetDateTime(3), dr.GetStringN(4), dr.GetStringN(5), dr.GetInt32N(6), dr.GetString(7)                                                          );
                    ret.Add(obj);
                }
            }
            // When no rows match, the result is an empty list, not null.
            return ret;
        }
    }
}
