/*
 * Maps rows of the fl_geofence_log_2 table to objects and reads and writes them through an ISql
 * connection. Each property carries a SqlName attribute naming its column, and SqlAtt builds the
 * INSERT and UPDATE statements from them. SelectList runs a fixed SELECT and fills every object
 * through the private constructor by reading the 32 columns by position. Insert writes a new row
 * and then copies the generated key back into RecId. Properties have private setters, so only the
 * constructors, Insert and SelectList put values into an object.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The table attribute and every column attribute share one flag layout, and SqlAtt reads these
    /// flags when it builds statements for this class.
    /// </summary>
    [SqlName("fl_geofence_log_2", false, true, false, false, false)]
    public class FlGeofenceLog2
    {
        /// <summary>
        /// rec_id is the only column whose attribute has true as its second argument. The value
        /// comes from column 0 in SelectList, from LastInsertID after Insert, or from a constructor
        /// argument, and Select uses it to filter.
        /// </summary>
        [SqlName("rec_id", true, true, false, false, false)]
        public int RecId { get; private set; }
        
        [SqlName("geofence", false, true, false, false, false)]
        public int? Geofence { get; private set; }
        
        [SqlName("category", false, true, false, false, false)]
        public int? Category { get; private set; }
        
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }
        
        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }
        
        [SqlName("veh_rtid", false, true, false, false, false)]
        public int? VehRtid { get; private set; }
        
        [SqlName("mem_code_first", false, true, false, false, false)]
        public int? MemCodeFirst { get; private set; }
        
        [SqlName("mem_code_last", false, true, false, false, false)]
        public int? MemCodeLast { get; private set; }
        
        [SqlName("max_wait_time_exceeded", false, true, false, false, false)]
        public bool? MaxWaitTimeExceeded { get; private set; }
        
        [SqlName("speed_limit_exceeded", false, true, false, false, false)]
        public bool? SpeedLimitExceeded { get; private set; }
        
        /// <summary>
        /// This is the only flag column mapped to a non-nullable bool, and SelectList reads it with
        /// GetBoolean rather than GetBooleanN.
        /// </summary>
        [SqlName("hit_notification_sent", false, true, false, false, false)]
        public bool HitNotificationSent { get; private set; }
        
        /// <summary>
        /// TFirst and TLast are the only values ToString passes through MyDt before printing.
        /// </summary>
        [SqlName("t_first", false, true, false, false, false)]
        public DateTime? TFirst { get; private set; }
        
        [SqlName("t_last", false, true, false, false, false)]
        public DateTime? TLast { get; private set; }
        
        [SqlName("hit_count", false, true, false, false, false)]
        public int? HitCount { get; private set; }
        
        [SqlName("speed_max", false, true, false, false, false)]
        public decimal? SpeedMax { get; private set; }
        
        [SqlName("speed_min", false, true, false, false, false)]
        public decimal? SpeedMin { get; private set; }
        
        [SqlName("speed_mean", false, true, false, false, false)]
        public decimal? SpeedMean { get; private set; }
        
        [SqlName("tg_story_first", false, true, false, false, false)]
        public long? TgStoryFirst { get; private set; }
        
        [SqlName("tg_story_last", false, true, false, false, false)]
        public long? TgStoryLast { get; private set; }
        
        [SqlName("lon_before", false, true, false, false, false)]
        public decimal? LonBefore { get; private set; }
        
        [SqlName("lat_before", false, true, false, false, false)]
        public decimal? LatBefore { get; private set; }
        
        [SqlName("lon_first", false, true, false, false, false)]
        public decimal? LonFirst { get; private set; }
        
        [SqlName("lat_first", false, true, false, false, false)]
        public decimal? LatFirst { get; private set; }
        
        [SqlName("lon_last", false, true, false, false, false)]
        public decimal? LonLast { get; private set; }
        
        [SqlName("lat_last", false, true, false, false, false)]
        public decimal? LatLast { get; private set; }
        
        [SqlName("lon_after", false, true, false, false, false)]
        public decimal? LonAfter { get; private set; }
        
        [SqlName("lat_after", false, true, false, false, false)]
        public decimal? LatAfter { get; private set; }
        
        [SqlName("reload_count", false, true, false, false, false)]
        public int? ReloadCount { get; private set; }
        
        [SqlName("rewind_count", false, true, false, false, false)]
        public int? RewindCount { get; private set; }
        
        /// <summary>
        /// Created and Updated are the only columns whose attribute has true as its fifth argument.
        /// Neither public constructor sets them, so they keep DateTime.MinValue until a row is read
        /// back through SelectList.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
        
        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }
        
        [SqlName("server_name", false, true, false, false, false)]
        public string ServerName { get; private set; }
        
        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this method instead of into it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // Every column except Created and Updated appears here. Null nullable values print as
            // empty quotes, for example Geofence=''.
            return $"[FlGeofenceLog2 RecId='{RecId}' Geofence='{Geofence}' Category='{Category}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' MemCodeFirst='{MemCodeFirst}' MemCodeLast='{MemCodeLast}' MaxWaitTimeExceeded='{MaxWaitTimeExceeded}' SpeedLimitExceeded='{SpeedLimitExceeded}' HitNotificationSent='{HitNotificationSent}' TFirst='{TFirst.MyDt()}' TLast='{TLast.MyDt()}' HitCount='{HitCount}' SpeedMax='{SpeedMax}' SpeedMin='{SpeedMin}' SpeedMean='{SpeedMean}' TgStoryFirst='{TgStoryFirst}' TgStoryLast='{TgStoryLast}' LonBefore='{LonBefore}' LatBefore='{LatBefore}' LonFirst='{LonFirst}' LatFirst='{LatFirst}' LonLast='{LonLast}' LatLast='{LatLast}' LonAfter='{LonAfter}' LatAfter='{LatAfter}' ReloadCount='{ReloadCount}' RewindCount='{RewindCount}' ServerName='{ServerName}' ]";
        }

        /// <summary>
        /// Leaves every property at its default: null for nullable types and strings, 0 for RecId,
        /// false for HitNotificationSent and DateTime.MinValue for Created and Updated.
        /// </summary>
        public FlGeofenceLog2()
        {
        }

        /// <summary>
        /// Sets only the key, and all other properties keep the defaults listed for the
        /// parameterless constructor.
        /// </summary>
        public FlGeofenceLog2(int recId)
        {
            RecId = recId;
        }

        /// <summary>
        /// Only SelectList calls this constructor. Its parameter order must match the column order
        /// of the SELECT in SelectList, because arguments are read by an ever-increasing column
        /// index.
        /// </summary>
        private FlGeofenceLog2(int recId, int? geofence, int? category, string compCode, string vehCode, int? vehRtid, int? memCodeFirst, int? memCodeLast, bool? maxWaitTimeExceeded, bool? speedLimitExceeded, bool hitNotificationSent, DateTime? tFirst, DateTime? tLast, int? hitCount, decimal? speedMax, decimal? speedMin, decimal? speedMean, long? tgStoryFirst, long? tgStoryLast, decimal? lonBefore, decimal? latBefore, decimal? lonFirst, decimal? latFirst, decimal? lonLast, decimal? latLast, decimal? lonAfter, decimal? latAfter, int? reloadCount, int? rewindCount, DateTime created, DateTime updated, string serverName)
        {
            RecId = recId;
            Geofence = geofence;
            Category = category;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            MemCodeFirst = memCodeFirst;
            MemCodeLast = memCodeLast;
            MaxWaitTimeExceeded = maxWaitTimeExceeded;
            SpeedLimitExceeded = speedLimitExceeded;
            HitNotificationSent = hitNotificationSent;
            TFirst = tFirst;
            TLast = tLast;
            HitCount = hitCount;
            SpeedMax = speedMax;
            SpeedMin = speedMin;
            SpeedMean = speedMean;
            TgStoryFirst = tgStoryFirst;
            TgStoryLast = tgStoryLast;
            LonBefore = lonBefore;
            LatBefore = latBefore;
            LonFirst = lonFirst;
            LatFirst = latFirst;
            LonLast = lonLast;
            LatLast = latLast;
            LonAfter = lonAfter;
            LatAfter = latAfter;
            ReloadCount = reloadCount;
            RewindCount = rewindCount;
            Created = created;
            Updated = updated;
            ServerName = serverName;
        }
        
        /// <summary>
        /// Takes every column except rec_id, created and updated. RecId stays 0 until Insert fills
        /// it from the generated key.
        /// </summary>
        public FlGeofenceLog2(int? geofence, int? category, string compCode, string vehCode, int? vehRtid, int? memCodeFirst, int? memCodeLast, bool? maxWaitTimeExceeded, bool? speedLimitExceeded, bool hitNotificationSent, DateTime? tFirst, DateTime? tLast, int? hitCount, decimal? speedMax, decimal? speedMin, decimal? speedMean, long? tgStoryFirst, long? tgStoryLast, decimal? lonBefore, decimal? latBefore, decimal? lonFirst, decimal? latFirst, decimal? lonLast, decimal? latLast, decimal? lonAfter, decimal? latAfter, int? reloadCount, int? rewindCount, string serverName)
        {
            Geofence = geofence;
            Category = category;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            MemCodeFirst = memCodeFirst;
            MemCodeLast = memCodeLast;
            MaxWaitTimeExceeded = maxWaitTimeExceeded;
            SpeedLimitExceeded = speedLimitExceeded;
            HitNotificationSent = hitNotificationSent;
            TFirst = tFirst;
            TLast = tLast;
            HitCount = hitCount;
            SpeedMax = speedMax;
            SpeedMin = speedMin;
            SpeedMean = speedMean;
            TgStoryFirst = tgStoryFirst;
            TgStoryLast = tgStoryLast;
            LonBefore = lonBefore;
            LatBefore = latBefore;
            LonFirst = lonFirst;
            LatFirst = latFirst;
            LonLast = lonLast;
            LatLast = latLast;
            LonAfter = lonAfter;
            LatAfter = latAfter;
            ReloadCount = reloadCount;
            RewindCount = rewindCount;
            ServerName = serverName;
        }

        /// <summary>
        /// Builds the statement from the object's current property values, so it reflects whatever
        /// the object holds at call time. The statement is executed and its text is returned to the
        /// caller.
        /// </summary>
        public string Update(ISql sql)
        {
            // The statement text comes entirely from SqlAtt and the attributes on this class, so a
            // column is added or removed by changing its attribute.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
		
            return query;
        }

        /// <summary>
        /// Writes the object as a new row, updates RecId, and returns the statement text that was
        /// executed.
        /// </summary>
        public string Insert( ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false);
            sql.ExecNon(query);
            // This must run after ExecNon so LastInsertID belongs to this insert. The value is
            // cast to int to match RecId.
            RecId = (int)sql.LastInsertID;
            return query;
        }
			
        /// <summary>
        /// Returns the first matching row, or null when no row has this key.
        /// </summary>
        public static FlGeofenceLog2? Select(ISql sql, int recId)
        {
            // The key is an int, so the condition text is built directly from its value, for
            // example "rec_id = 42".
            string where =  "rec_id = " + recId;
            List<FlGeofenceLog2> list = SelectList(sql, where);
            if (list.Count == 0)
            {
                return null;
            }
            return list[0];
        }

        /// <summary>
        /// where is condition text without the WHERE keyword and is appended as given. A null or
        /// empty value selects the whole table, and the result is an empty list when no row
        /// matches.
        /// </summary>
        public static List<FlGeofenceLog2> SelectList(ISql sql, string? where = null)
        {
            List<FlGeofenceLog2> ansList = new List<FlGeofenceLog2>();
            // The column order here is the contract with the constructor call below. Index 0 is
            // rec_id, 10 is hit_notification_sent, 29 and 30 are created and updated, and 31 is
            // server_name, so inserting a column in the middle shifts every later index.
            string query = "SELECT rec_id, geofence, category, comp_code, veh_code, veh_rtid, mem_code_first, mem_code_last, max_wait_time_exceeded, speed_limit_exceeded, hit_notification_sent, t_first, t_last, hit_count, speed_max, speed_min, speed_mean, tg_story_first, tg_story_last, lon_before, lat_before, lon_first, lat_first, lon_last, lat_last, lon_after, lat_after, reload_count, rewind_count, created, updated, server_name FROM fl_geofence_log_2";
            if (!string.IsNullOrEmpty(where))
            {
                // The leading space keeps the condition apart from the table name, for example
                // "... FROM fl_geofence_log_2 WHERE veh_rtid = 7".
                query = query + " WHERE " + where;
            }
            int colNum = 0;
            // The using block disposes the reader when reading ends or an exception is thrown.
            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // The counter is reset for each row so every row is read again from column 0.
                    colNum = 0;
                    // Readers ending in N fill nullable parameters. The plain GetInt32, GetBoolean
                    // and GetDateTime calls are used only for rec_id, hit_notification_sent,
                    // created and updated, whose properties are not nullable. The 32 calls run in
                    // argument order, which C# evaluates left to right, so colNum++ matches each
                    // argument to its column.
                    FlGeofenceLog2 item = new FlGeofenceLog2
                    (
                        reader.GetInt32(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetStringN(colNum++),
                        reader.GetStringN(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetBooleanN(colNum++),
                        reader.GetBooleanN(colNum++),
                        reader.GetBoolean(colNum++),
                        reader.GetDateTimeN(colNum++),
                        reader.GetDateTimeN(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetInt64N(colNum++),
                        reader.GetInt64N(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetDecimalN(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetInt32N(colNum++),
                        reader.GetDateTime(colNum++),
                        reader.GetDateTime(colNum++),
                        reader.GetStringN(colNum++)
                    );
                    // Rows are added in the order the reader returns them. The query has no ORDER
                    // BY, so callers should not rely on a particular order.
                    ansList.Add(item);
                }
            }
            // The list is built completely and the reader is closed before it is returned.
            return ansList;
        }
    }
}
