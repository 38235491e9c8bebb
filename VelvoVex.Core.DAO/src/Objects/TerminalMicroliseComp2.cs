/*
 * Maps one row of terminal_microlise_comp_2 to an object and back. SqlName attributes tie each
 * property to a column. SelectList reads rows by column position into the full constructor, and
 * Insert and Update hand the object to SqlAtt to build the SQL they run. Select narrows SelectList
 * to one id. After a run, LogSuccess or LogError changes the run-tracking fields in memory and
 * then writes them back through Update, so the object must already hold the row's Id from a
 * constructor, Select or Insert.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Data;
using System.Diagnostics;
namespace VelvoVex.Core.DAO.Objects
{
   #region Class Definition for: TerminalMicroliseComp2

  [SqlName("terminal_microlise_comp_2")]
  public class TerminalMicroliseComp2
  {

        /// <summary>
        /// Id has a private setter, so only the constructors and Insert can set it; Insert reads it
        /// back after the row is written.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
       public int Id { get; private set; }

        [SqlName("comp_code")]
       public string CompCode { get; set; }

        [SqlName("is_live")]
       public bool IsLive { get; set; }

        [SqlName("microlise_user")]
       public string MicroliseUser { get; set; }

        [SqlName("api_user")]
       public string ApiUser { get; set; }

        [SqlName("api_pass")]
       public string ApiPass { get; set; }

        [SqlName("microlise_pass")]
       public string MicrolisePass { get; set; }

        [SqlName("url")]
       public string Url { get; set; }

        [SqlName("get_lat_lon")]
       public bool GetLatLon { get; set; }

        [SqlName("get_events")]
       public bool GetEvents { get; set; }

        [SqlName("frequency_lat_lon")]
       public int FrequencyLatLon { get; set; }

        [SqlName("frequency_events")]
       public int FrequencyEvents { get; set; }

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

        [SqlName("create_vehicles")]
       public bool CreateVehicles { get; set; }

        [SqlName("last_error_message")]
       public string LastErrorMessage { get; set; }

        [SqlName("last_error_time")]
       public DateTime? LastErrorTime { get; set; }

        [SqlName("created", false, true, false, true)]
       public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true)]
       public DateTime Updated { get; set; }



        /// <summary>
        /// Builds a one-line description for logs and the debugger. ApiPass and MicrolisePass are
        /// shown as *** instead of their values, the two nullable dates go through MyDt, and
        /// Created and Updated are left out.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[TerminalMicroliseComp2 Id='{0}' CompCode='{1}' IsLive='{2}' MicroliseUser='{3}' ApiUser='{4}' ApiPass='{5}' MicrolisePass='{6}' Url='{7}' GetLatLon='{8}' GetEvents='{9}' FrequencyLatLon='{10}' FrequencyEvents='{11}' LastRun='{12}' LastRunVehCount='{13}' LastRunPositionCount='{14}' TotalRuns='{15}' InError='{16}' CreateVehicles='{17}' LastErrorMessage='{18}' LastErrorTime='{19}' ]", Id, CompCode, IsLive, MicroliseUser, ApiUser, "***", "***", Url, GetLatLon, GetEvents, FrequencyLatLon, FrequencyEvents, LastRun.MyDt(), LastRunVehCount, LastRunPositionCount, TotalRuns, InError, CreateVehicles, LastErrorMessage, LastErrorTime.MyDt());
        }


       public TerminalMicroliseComp2()
      {
      } //constructor

      /// <summary>
      /// Sets only Id and leaves every other property at its default: null strings, false flags and
      /// zero counts.
      /// </summary>
      public TerminalMicroliseComp2( int id)
      {
        Id = id;
      } //constructor

      /// <summary>
      /// SelectList calls this with values in SELECT column order. It assigns every column,
      /// including Created and Updated.
      /// </summary>
      public TerminalMicroliseComp2(int id, string compCode, bool isLive, string microliseUser, string apiUser, string apiPass, string microlisePass, string url, bool getLatLon, bool getEvents, int frequencyLatLon, int frequencyEvents, DateTime? lastRun, int? lastRunVehCount, int? lastRunPositionCount, int totalRuns, bool inError, bool createVehicles, string lastErrorMessage, DateTime? lastErrorTime, DateTime created, DateTime updated)
      {
          this.Id = id;
          this.CompCode = compCode;
          this.IsLive = isLive;
          this.MicroliseUser = microliseUser;
          this.ApiUser = apiUser;
          this.ApiPass = apiPass;
          this.MicrolisePass = microlisePass;
          this.Url = url;
          this.GetLatLon = getLatLon;
          this.GetEvents = getEvents;
          this.FrequencyLatLon = frequencyLatLon;
          this.FrequencyEvents = frequencyEvents;
          this.LastRun = lastRun;
          this.LastRunVehCount = lastRunVehCount;
          this.LastRunPositionCount = lastRunPositionCount;
          this.TotalRuns = totalRuns;
          this.InError = inError;
          this.CreateVehicles = createVehicles;
          this.LastErrorMessage = lastErrorMessage;
          this.LastErrorTime = lastErrorTime;
          this.Created = created;
          this.Updated = updated;
      } //constructor




          /// <summary>
          /// Update a TerminalMicroliseComp2 record
          /// </summary>
          /// <returns>Returns the query used</returns>
      public string Update(ISql sql)
      {
        // Builds the UPDATE text from this object through SqlAtt and runs it without reading
        // results. It returns the text so callers can log it.
        string query = SqlAtt.GetUpdateQuery(this);

        sql.ExecNon(query);

        return query;
      }


          /// <summary>
          /// Insert a TerminalMicroliseComp2 record
          /// </summary>
      public string Insert(ISql sql)
      {
        string query = SqlAtt.GetInsertQuery(this);
        sql.ExecNon(query);
        // Reads the new row's key from the connection, so this object can then be passed to
        // Update, LogSuccess or LogError.
        this.Id = (int)sql.LastInsertID;

        return query;
      }

      //selectors



          /// <summary>
          /// Selects a single TerminalMicroliseComp2 record by its PK
          /// </summary>
      public static TerminalMicroliseComp2 Select(ISql sql, int id)
      {
        // id is an int, so the clause is plain digits; for example, id 42 gives id = 42. If no row
        // matches, null is returned.
        string where = "id = " + id;

        var items = SelectList(sql, where);

        if (items.Count == 0)
          return null;

        return items[0];
      }








          /// <summary>
          /// The where argument is added as raw SQL after WHERE, and a null or empty value returns
          /// every row. Each row is read by ordinal, so the SELECT column list and the constructor
          /// argument order must stay in step. For example, index 12 is last_run, read as a
          /// nullable DateTime, and index 20 is created.
          /// </summary>
          public static System.Collections.Generic.List<TerminalMicroliseComp2> SelectList(ISql sql, string where = null)
          {
              System.Collections.Generic.List<TerminalMicroliseComp2> items;

              items = new System.Collections.Generic.List<TerminalMicroliseComp2>();

              string query = "SELECT id, comp_code, is_live, microlise_user, api_user, api_pass, microlise_pass, url, get_lat_lon, get_events, frequency_lat_lon, frequency_events, last_run, last_run_veh_count, last_run_position_count, total_runs, in_error, create_vehicles, last_error_message, last_error_time, created, updated FROM terminal_microlise_comp_2";

              if (!string.IsNullOrEmpty(where))
                  query += " WHERE " + where;

              // The reader is disposed when the loop ends, and also if a row fails to convert.
              using (var row = sql.Exec(query))
              {
                  while (row.Read())
                  {
                      TerminalMicroliseComp2 item = new TerminalMicroliseComp2(row.GetInt32(0), row.GetString(1), row.GetBoolean(2), row.GetString(3), row.GetString(4), row.GetString(5), row.GetString(6), row.GetString(7), row.GetBoolean(8), row.GetBoolean(9), row.GetInt32(10), row.GetInt32(11), row.GetDateTimeN(12), row.GetInt32N(13), row.GetInt32N(14), row.GetInt32(15), row.GetBoolean(16), row.GetBoolean(17), row.GetString(18), row.GetDateTimeN(19), row.GetDateTime(20), row.GetDateTime(21));
                      items.Add(item);
                  } // while row eor
              }//using

              return items;
          } //SelectList

        /// <summary>
        /// Records a completed run: it clears the error state, stores both counts, stamps LastRun
        /// in UTC and writes the row. TotalRuns counts every run, so a value of 5 becomes 6 here
        /// and would also become 6 through LogError.
        /// </summary>
        public void LogSuccess(ISql sqlMain, int positionCount, int vehCount)
        {
            TerminalMicroliseComp2.Select(sqlMain, this.Id);
            this.InError = false;
            // The message is set to an empty string rather than null, while LastErrorTime is set
            // to null.
            this.LastErrorMessage = "";
            this.LastErrorTime = null;
            this.TotalRuns++;
            this.LastRunPositionCount = positionCount;
            this.LastRunVehCount = vehCount;
            this.LastRun = DateTime.UtcNow;
            // The in-memory changes reach the database only at this point. If Update throws, the
            // object keeps the new values while the row keeps the old ones.
            this.Update(sqlMain);
        }

        /// <summary>
        /// Records a failed run: it sets InError with the message and the UTC time, and nulls both
        /// counts so the row shows no figures for this run. LastRun and TotalRuns still advance.
        /// </summary>
        public void LogError(ISql sqlMain, string errorMessage)
        {
            TerminalMicroliseComp2.Select(sqlMain, this.Id);
            this.InError = true;
            this.LastErrorMessage = errorMessage;
            this.LastErrorTime = DateTime.UtcNow;
            this.TotalRuns++;
            this.LastRunPositionCount = null;
            this.LastRunVehCount = null;
            this.LastRun = DateTime.UtcNow;
            this.Update(sqlMain);
        }
    } //Class
   #endregion




} //Namespace
