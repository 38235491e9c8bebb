/*
 * Maps rows of the im_db_user_count table to objects with insert, update and select through an
 * ISql connection; unlike ImDbReplicationLog it has no cache. Select turns its four key values
 * into a where clause and reuses SelectList, returning the first row found or null. SelectList
 * reads five columns in a fixed order with non-null getters.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Diagnostics;
using Newtonsoft.Json;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("im_db_user_count")]
    public class ImDbUserCount
    {
        #region Constructors
        public ImDbUserCount(string dbHost, int period, DateTime t, string userName, int countUsers)
        {
            DbHost = dbHost;
            Period = period;
            T = t;
            UserName = userName;
            CountUsers = countUsers;
        }
        #endregion

        #region Properties
        /// <summary>
        /// All four key properties have public setters, so a key can be changed after the object is
        /// built.
        /// </summary>
        [SqlName("db_host", true, true)]
        public string DbHost{get; set;}
        [SqlName("period", true, true)]
        public int Period{get; set;}
        [SqlName("t", true, true)]
        public DateTime T{get; set;}
        [SqlName("user_name", false, true)]
        public string UserName{get; set;}
        [SqlName("count_users", false, true)]
        public int CountUsers{get; set;}
        
        #endregion

        #region ToString

        [DebuggerStepThrough]
        public override string ToString() 
        {
            return $"[ImDbUserCount DbHost='{DbHost}' Period='{Period}' T='{T.MyDt()}' UserName='{UserName}' CountUsers='{CountUsers}' ]";
        }
        #endregion

        #region Update
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
        #endregion
        #region Insert        
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.None);
            sql.ExecNon(query);
            return query;
        }
        #endregion

        #region Select
        
        //Select db table row from MySql DB table im_db_user_count
        public static ImDbUserCount Select(ISql sql, string dbHost,int period,DateTime t,string userName)
        {
            // The string and date values go through sql.Esc; period is an int and is formatted
            // straight into the text.
            string where = 
                $"db_host = {sql.Esc(dbHost)} AND period = {period} AND t = {sql.Esc(t)} AND user_name = {sql.Esc(userName)}";
            
            var lst = SelectList(sql, where);
            // No match gives null, and only the first of any matching rows is returned.
            if (lst.Count == 0)
                return null;
            return lst[0];
        }
    
        //Select list of rows from table im_db_user_count
        public static List<ImDbUserCount> SelectList(ISql sql, string where = null)
        {
            List<ImDbUserCount> lstUsers = new();
            
            // The column order here must match the order of the constructor arguments read below.
            string query = "SELECT db_host, period, t, user_name, count_users FROM im_db_user_count";
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + @where;

            int fieldNo = 0;
            using var r = sql.Exec(query);
            while (r.Read())
            {
                // Reset for each row so the reads cover ordinals 0 to 4 in step with the column
                // list.
                fieldNo = 0;
                ImDbUserCount user = new ImDbUserCount
                    (
                        r.GetString(fieldNo++)
                        , r.GetInt32(fieldNo++)
                        , r.GetDateTime(fieldNo++)
                        , r.GetString(fieldNo++)
                        , r.GetInt32(fieldNo++)
                    );
                lstUsers.Add(user);
            }
            return lstUsers;
        }

        #endregion
    }
}
