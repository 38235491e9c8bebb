/*
 * Maps rows of the fleetboard_pa_driver_vehicles table to objects and back through an ISql
 * connection. New objects come from the public constructor and get their Id from the connection's
 * LastInsertID after Insert. Objects read back come from SelectList through the private
 * constructor, which also fills Id and Created. Select narrows SelectList to one id, and
 * BulkInsert packs many objects into multi-row statements, while the insert and update SQL is
 * built by SqlAtt.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
 
namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fleetboard_pa_driver_vehicles", false, true, false, false, false)]
    public class FleetboardPaDriverVehicles : IDbCrud
    {
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; } 
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; set; } 
        [SqlName("driver_id", false, true, false, false, false)]
        public int? DriverId { get; set; } 
        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode { get; set; } 
        [SqlName("vehicle_id", false, true, false, false, false)]
        public long? VehicleId { get; set; } 
        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; set; } 
        [SqlName("t", false, true, false, false, false)]
        public DateTime T { get; set; } 
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }
 
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[FleetboardPaDriverVehicles Id='{0}' CompCode='{1}' DriverId='{2}' MemCode='{3}' VehicleId='{4}' VehCode='{5}' T='{6}' ]"
                , Id
                , CompCode
                , DriverId
                , MemCode
                , VehicleId
                , VehCode
                , T.MyDt());
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ]"
                , Id);
        }
 
        [DebuggerStepThrough]
        public FleetboardPaDriverVehicles(string compCode, int? driverId, int? memCode
            , long? vehicleId, string vehCode, DateTime t)
        {
            CompCode = compCode;
            DriverId = driverId;
            MemCode = memCode;
            VehicleId = vehicleId;
            VehCode = vehCode;
            T = t;
        }
 
        [DebuggerStepThrough]
        private FleetboardPaDriverVehicles(int id, string compCode, int? driverId, int? memCode
            , long? vehicleId, string vehCode, DateTime t, DateTime created)
        {
            Id = id;
            CompCode = compCode;
            DriverId = driverId;
            MemCode = memCode;
            VehicleId = vehicleId;
            VehCode = vehCode;
            T = t;
            Created = created;
        }
 
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }
 
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Default);
        }
 
        /// <summary>
        /// Inserts the row and retrieves the primary key.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // Reads the id produced by the ExecNon just above on the same sql object, so nothing
            // may run on it in between; the cast narrows the value to fit the int Id.
            Id = (int)sql.LastInsertID;
            return query;
        }
 
        /// <returns>Null if not found</returns>
        [DebuggerStepThrough]
        public static FleetboardPaDriverVehicles Select(ISql sql, int id)
        {
            // The id goes through sql.Esc because SelectList appends the where text unchanged.
            string query = "id = " + sql.Esc(id);
            var list = SelectList(sql, query);
            // No matching row gives null; otherwise the first row returned is used.
            if (list.Count == 0)
                return null;
            return list[0];
        }
 
        [DebuggerStepThrough]
        public static List<FleetboardPaDriverVehicles> SelectList(
            ISql sql,
            string where = null)
        {
            var retVal = new List<FleetboardPaDriverVehicles>();
 
            // The reader indexes below and the private constructor follow this column order, so
            // adding or moving a column means changing all three together.
            string query = "SELECT id, comp_code, driver_id, mem_code, vehicle_id, veh_code, t, created FROM fleetboard_pa_driver_vehicles";
 
            // The where text is added verbatim after WHERE, so callers must escape values
            // themselves, as Select does; null or empty reads the whole table.
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
 
      int ndx = 0;
      using (IRtMySqlDataReader rdr = sql.Exec(query))
      {
        while (rdr.Read())
        {
          // ndx restarts at 0 for each row, so every row reads columns 0 to 7 in SELECT order.
          ndx = 0;

          // The N-suffixed readers feed the nullable properties from driver_id, mem_code,
          // vehicle_id and veh_code, while comp_code uses plain GetString.
          FleetboardPaDriverVehicles item = new FleetboardPaDriverVehicles(
              rdr.GetInt32(ndx++)
            , rdr.GetString(ndx++)
            , rdr.GetInt32N(ndx++)
            , rdr.GetInt32N(ndx++)
            , rdr.GetInt64N(ndx++)
            , rdr.GetStringN(ndx++)
            , rdr.GetDateTime(ndx++)
            , rdr.GetDateTime(ndx++) );
            
          retVal.Add(item);
        }
      }
 
            return retVal;
        }
 
        /// <summary>The InnoDB max row size is 8k. The max statement query size is about 1MB.<br />
        /// This function will repeatedly insert in groups of about 1MB.<br />
        /// If you wish to include the primary key in the insert, explicitly pass a value to that parameter.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sql, IEnumerable<FleetboardPaDriverVehicles> items
            , bool includePrimaryKey = false
            , SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Default)
        {
            // A null or empty sequence returns before any statement is built or run.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder sb = new StringBuilder();
            foreach (FleetboardPaDriverVehicles item in items)
            {
                // An empty builder means a new statement, so it opens with the insert header;
                // later rows are joined with a comma.
                if (sb.Length == 0)
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    sb.Append(", ");
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // 1047552 is 1023 × 1024 characters. The check runs after each row is appended, so
                // a statement can pass this size by one row; if row 500 pushes it over, rows 1 to
                // 500 run together and row 501 starts a new statement with its own header.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }
            // Sends what remains after the last flush; nothing is sent when the final row itself
            // triggered a flush.
            if (sb.Length > 0)
                sql.ExecNon(sb);
        }
    }
}
