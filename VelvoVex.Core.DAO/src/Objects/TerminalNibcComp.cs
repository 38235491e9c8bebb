/*
 * Maps rows of terminal_nibc_comp, keyed by the pair NibcUser and GroupName, to objects and back.
 * SelectList reads rows by column position into a private constructor that also sets Updated, and
 * Select narrows it to one key pair. Insert, Update and BulkInsert pass objects to SqlAtt to build
 * the SQL they run. Because the caller supplies the key, Insert reads nothing back. BulkInsert
 * joins many rows into multi-row INSERT statements and sends each statement once its text nears
 * SqlAtt.maxPacketSize.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
   #region Class Definition for: TerminalNibcComp

  [SqlName("terminal_nibc_comp")]
  public class TerminalNibcComp : IDbCrud
  {

        /// <summary>
        /// NibcUser and GroupName together form the primary key, and both Select and
        /// ToString_PrimaryKey use the pair.
        /// </summary>
        [SqlName("nibc_user", PrimaryKey: true)]
       public string NibcUser { get; set; }

        [SqlName("group_name", PrimaryKey: true)]
       public string GroupName { get; set; }

        [SqlName("nibc_pass")]
       public string NibcPass { get; set; }

        [SqlName("group_id")]
       public string GroupId { get; set; }

        [SqlName("comp_code")]
       public string CompCode { get; set; }

        [SqlName("is_live")]
       public bool IsLive { get; set; }

        [SqlName("url")]
       public string Url { get; set; }

        [SqlName("last_run")]
       public DateTime? LastRun { get; set; }

        [SqlName("last_run_veh_count")]
       public int? LastRunVehCount { get; set; }

        [SqlName("last_run_position_count")]
       public int? LastRunPositionCount { get; set; }

        [SqlName("total_runs")]
       public int TotalRuns { get; set; }

        [SqlName("in_error")]
       public bool InError { get; set; }

        [SqlName("last_error_message")]
       public string LastErrorMessage { get; set; }

        [SqlName("last_error_time")]
       public DateTime? LastErrorTime { get; set; }

        /// <summary>
        /// Created, Updated and CreateVehicles have private setters. Outside code sets Created and
        /// CreateVehicles only through the public constructor, and all three are set when a row is
        /// loaded.
        /// </summary>
        [SqlName("created")]
       public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true)]
       public DateTime Updated { get; private set; }

        [SqlName("create_vehicles")]
       public bool CreateVehicles { get; private set; }

        /// <summary>
        /// Token is read with GetStringN in SelectList, unlike the other string columns, and
        /// TokenUpdated is nullable.
        /// </summary>
        [SqlName("token")]
       public string Token { get; set; }

        [SqlName("token_updated")]
       public DateTime? TokenUpdated { get; set; }


        /// <summary>
        /// Lists every property except Updated, Token and TokenUpdated. LastRun, LastErrorTime and
        /// Created are formatted with MyDt.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TerminalNibcComp NibcUser='{0}' GroupName='{1}' NibcPass='{2}' GroupId='{3}' CompCode='{4}' IsLive='{5}' Url='{6}' LastRun='{7}' LastRunVehCount='{8}' LastRunPositionCount='{9}' TotalRuns='{10}' InError='{11}' LastErrorMessage='{12}' LastErrorTime='{13}' Created='{14}' CreateVehicles='{15}' ]", NibcUser, GroupName, NibcPass, GroupId, CompCode, IsLive, Url, LastRun.MyDt(), LastRunVehCount, LastRunPositionCount, TotalRuns, InError, LastErrorMessage, LastErrorTime.MyDt(), Created.MyDt(), CreateVehicles);
        }


        /// <summary>
        /// Shows only the two key columns, so a message can identify a row without its other data.
        /// </summary>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK NibcUser='{0}' GroupName='{1}' ]", NibcUser, GroupName);
        }


        /// <summary>
        /// Constructor for new objects. It takes no updated value, so Updated stays at DateTime's
        /// default until a row is loaded.
        /// </summary>
        [DebuggerStepThrough]
       public TerminalNibcComp(string nibcUser, string groupName, string nibcPass, string groupId, string compCode, bool isLive, string url, DateTime? lastRun, int? lastRunVehCount, int? lastRunPositionCount, int totalRuns, bool inError, string lastErrorMessage, DateTime? lastErrorTime, DateTime created, bool createVehicles, string token, DateTime? tokenUpdated)
      {
          this.NibcUser = nibcUser;
          this.GroupName = groupName;
          this.NibcPass = nibcPass;
          this.GroupId = groupId;
          this.CompCode = compCode;
          this.IsLive = isLive;
          this.Url = url;
          this.LastRun = lastRun;
          this.LastRunVehCount = lastRunVehCount;
          this.LastRunPositionCount = lastRunPositionCount;
          this.TotalRuns = totalRuns;
          this.InError = inError;
          this.LastErrorMessage = lastErrorMessage;
          this.LastErrorTime = lastErrorTime;
          this.Created = created;
          this.CreateVehicles = createVehicles;
          this.Token = token;
          this.TokenUpdated = tokenUpdated;
      } //constructor

        /// <summary>
        /// Private, so only SelectList can supply the stored updated value. The parameters follow
        /// the SELECT column order.
        /// </summary>
        [DebuggerStepThrough]
      private TerminalNibcComp(string nibcUser, string groupName, string nibcPass, string groupId, string compCode, bool isLive, string url, DateTime? lastRun, int? lastRunVehCount, int? lastRunPositionCount, int totalRuns, bool inError, string lastErrorMessage, DateTime? lastErrorTime, DateTime created, DateTime updated, bool createVehicles, string token, DateTime? tokenUpdated)
      {
          this.NibcUser = nibcUser;
          this.GroupName = groupName;
          this.NibcPass = nibcPass;
          this.GroupId = groupId;
          this.CompCode = compCode;
          this.IsLive = isLive;
          this.Url = url;
          this.LastRun = lastRun;
          this.LastRunVehCount = lastRunVehCount;
          this.LastRunPositionCount = lastRunPositionCount;
          this.TotalRuns = totalRuns;
          this.InError = inError;
          this.LastErrorMessage = lastErrorMessage;
          this.LastErrorTime = lastErrorTime;
          this.Created = created;
          this.Updated = updated;
          this.CreateVehicles = createVehicles;
          this.Token = token;
          this.TokenUpdated = tokenUpdated;
      } //constructor




          /// <summary>
          /// Update a TerminalNibcComp record
          /// </summary>
          /// <returns>Returns the query used</returns>
        [DebuggerStepThrough]
      public string Update(ISql sql)
      {
        // Runs the UPDATE that SqlAtt builds from this object and returns its text so callers can
        // log it.
        string query = SqlAtt.GetUpdateQuery(this);

        sql.ExecNon(query);

        return query;
      }


          /// <summary>
          /// Insert a TerminalNibcComp record
          /// </summary>
        [DebuggerStepThrough]
      public string Insert(ISql sql)
      {
          // Uses the plain Insert option; the overload below accepts any other
          // SqlAtt.EInsertOption.
          return Insert(sql, Data.DataClients.MySqlConnector.SqlAtt.EInsertOption.Insert);
      }

        [DebuggerStepThrough]
      public string Insert(ISql sql, Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption)
      {
        // The true argument sits where BulkInsert passes includePrimaryKey, so the caller-set key
        // columns are written, and no key is read back afterwards.
        string query = SqlAtt.GetInsertQuery(this, true, insertOption);
        sql.ExecNon(query);

        return query;
      }

      //selectors



          /// <summary>
          /// Selects a single TerminalNibcComp record by its PK
          /// </summary>
        [DebuggerStepThrough]
      public static TerminalNibcComp Select(ISql sql, string nibcUser, string groupName)
      {
        // Both key values go through sql.Esc before being joined into the clause. If no row
        // matches the pair, null is returned.
        string where = "nibc_user = " + sql.Esc(nibcUser) + " AND group_name = " + sql.Esc(groupName);

        var items = SelectList(sql, where);

        if (items.Count == 0)
          return null;

        return items[0];
      }



        [DebuggerStepThrough]
      public static List<TerminalNibcComp> SelectList(ISql sql, string where = null)
      {
          List<TerminalNibcComp> items;

          items = new List<TerminalNibcComp>();

          string query = "SELECT nibc_user, group_name, nibc_pass, group_id, comp_code, is_live, url, last_run, last_run_veh_count, last_run_position_count, total_runs, in_error, last_error_message, last_error_time, created, updated, create_vehicles, token, token_updated FROM terminal_nibc_comp";

          if (!string.IsNullOrEmpty(where))
              query += " WHERE " + where;

          // i is reset to 0 for each row and advanced once per argument. C# evaluates arguments
          // left to right, so the i-th argument reads column i; for example, created is 14,
          // updated is 15 and token_updated is 18. Adding or reordering a column means changing
          // the SELECT list and the private constructor together.
          int i = 0;
          using (var row = sql.Exec(query))
          {
              while (row.Read())
              {
                  i = 0;
                  TerminalNibcComp item = new TerminalNibcComp(row.GetString(i++), row.GetString(i++), row.GetString(i++), row.GetString(i++), row.GetString(i++), row.GetBoolean(i++), row.GetString(i++), row.GetDateTimeN(i++), row.GetInt32N(i++), row.GetInt32N(i++), row.GetInt32(i++), row.GetBoolean(i++), row.GetString(i++), row.GetDateTimeN(i++), row.GetDateTime(i++), row.GetDateTime(i++),row.GetBoolean(i++),row.GetStringN(i++),row.GetDateTimeN(i++));
                  items.Add(item);
              } // while row eor
          }//using

          return items;
      } //SelectList


        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<TerminalNibcComp> items, bool includePrimaryKey = true, Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption = Data.DataClients.MySqlConnector.SqlAtt.EInsertOption.Insert)
        {
            // Null or empty input sends nothing. Count() walks the sequence once here and foreach
            // walks it again, so a lazily built sequence is produced twice.
            if (items == null || items.Count() == 0)
                return;

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            foreach (var item in items)
            {
                // An empty builder means a new statement, which starts with the INSERT header
                // built with insertOption and includePrimaryKey. Later rows in the same statement
                // are joined with commas.
                if (query.Length == 0)
                    query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    query.Append(", ");

                query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey)); 

                // The check runs after the row is appended, so a statement can pass the threshold
                // by one row. The 1024 margin keeps it under maxPacketSize as long as that row is
                // shorter than 1024 characters. For example, with maxPacketSize 4096 the statement
                // is sent once it passes 3072 characters, and the next item starts a fresh header.
                if (query.Length > (SqlAtt.maxPacketSize - 1024)) //near end
                {
                    sql.ExecNon(query);
                    query.Length = 0;
                }
            }

            // Sends the final partial statement when rows were added after the last flush.
            if (query.Length > 0)
                sql.ExecNon(query);
        }//BulkS
   } //Class
  #endregion
} //Namespace
