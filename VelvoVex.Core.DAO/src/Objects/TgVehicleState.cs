using System;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Tracks the state of a vehicle in VelvoVex
    /// </summary>
    public class TgVehicleState
    {
        /// <summary>
        /// True if the vehicle exists in the system (at least partially).
        /// </summary>
        public bool VehicleExists
        {
            get; private set;
        }

        /// <summary>
        /// The 3 digit company code
        /// </summary>
        public string CompanyCode
        {
            get; private set;
        }

        /// <summary>
        /// The 9 digit vehicle code
        /// </summary>
        public string VehicleCode
        {
            get; private set;
        }

        /// <summary>
        /// When was the record put in VelvoVex.
        /// </summary>
        public DateTime? Created
        {
            get; private set;
        }

        /// <summary>
        /// The 1-byte registration nation code
        /// </summary>
        public byte RegNation
        {
            get; private set;
        }

        /// <summary>
        /// The registration No of the vehicle.
        /// </summary>
        public string RegNo
        {
            get; private set;
        }

        /// <summary>
        /// The 4-byte vehicle rtid
        /// </summary>
        public int VehicleRtid
        {
            get; private set;
        }

        /// <summary>
        /// The date/time of the first driver card activity associated with this vehicle (e.g. insert date).
        /// </summary>
        public DateTime? DateOfFirstAct
        {
            get; set;
        }

        /// <summary>
        /// The date/time of the last driver card activity associated with this vehicle (e.g. withdrawal date).
        /// </summary>
        public DateTime? DateOfFinalAct
        {
            get; set;
        }

        /// <summary>
        /// Calibration details.  The UTC date/time of most recent time a VU has been used with this vehicle (or null)
        /// </summary>
        public DateTime? TachoUnitLastRead
        {
            get; set;
        }

        /// <summary>
        /// Calibration details.  The UTC date/time of most recent calibration (or null)
        /// </summary>
        public DateTime? TachoRecalDate
        {
            get; set;
        }

        /// <summary>
        /// The rec from tg_vu_log which records the last known VU state (or null) 
        /// </summary>
        public long? LastVuLogRec
        {
            get; set;
        }

        /// <summary>
        /// The odo from tg_vu_log which records the last known VU state (or null)
        /// </summary>
        public int? LastVuLogOdo
        {
            get; set;
        }

        /// <summary>
        /// The t from tg_vu_log which records the last known VU state (or null)
        /// </summary>
        public DateTime? LastVuLogTime
        {
            get; set;
        }

        /// <summary>
        /// The event from tg_vu_log which records the last known VU state (or null)
        /// </summary>
        public string LastVuLogEvent
        {
            get; set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sqlMain">An open sql connection to the main tachograph database</param>
        /// <param name="compCode">The 3 digit company code</param>
        /// <param name="vehCode">The 9 digit vehicle code</param>
        public TgVehicleState(ISql sqlMain, string compCode, string vehCode)
        {
            // Set before the query so the codes are kept even if reading the row fails.
            CompanyCode = compCode;
            VehicleCode = vehCode;

            string query = "SELECT created, reg_nation, reg_no, veh_rtid, t_first_act, t_final_act, tacho_unit_last_read, tacho_recal_date, last_vu_log_rec, last_vu_log_odo, last_vu_log_t, last_vu_log_event FROM tg_vehicle WHERE comp_code = "
                + SqlBase.esc(compCode)
                + " AND veh_code = " + SqlBase.esc(vehCode);

            // Errors are recorded as critical and not rethrown, so construction always completes.
            // Fields read before a failure keep their values and the rest keep defaults.
            // VehicleExists stays false if Read never succeeded.
            try
            {
                using (IRtMySqlDataReader reader = sqlMain.Exec(query))
                {
                    // Only the first matching row is read. With no row, every other field stays at
                    // its default.
                    VehicleExists = reader.Read();
                    if (VehicleExists)
                    {
                        // Read the values.
                        Created = reader.GetDateTimeN(0);
                        RegNation = reader.GetByte(1);
                        RegNo = reader.GetString(2);
                        VehicleRtid = reader.GetInt32(3);
                        DateOfFirstAct = reader.GetDateTimeN(4);
                        DateOfFinalAct = reader.GetDateTimeN(5);

                        TachoUnitLastRead = reader.GetDateTimeN(6);
                        TachoRecalDate = reader.GetDateTimeN(7);
                        // NULL columns map to null rather than to a default number or string.
                        LastVuLogRec = reader.IsDBNull(8) ? null : reader.GetInt64(8);
                        LastVuLogOdo = reader.IsDBNull(9) ? null : reader.GetInt32(9);
                        LastVuLogTime = reader.GetDateTimeN(10);
                        LastVuLogEvent = reader.IsDBNull(11) ? null : reader.GetString(11);
                    }
                }
            }
            catch (Exception exPar)
            {
                RTException.AddException(new Exception($"Error constructing TgVehicleState record for company '{compCode}', vehicle '{vehCode}'", exPar), EExceptLevel.Critical);
            }
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="stateToClone"></param>
        public TgVehicleState(TgVehicleState stateToClone)
        {
            // Copies every property. All are strings or value types, so the clone can be changed
            // without affecting stateToClone, which must not be null.
            VehicleExists = stateToClone.VehicleExists;
            CompanyCode = stateToClone.CompanyCode;
            VehicleCode = stateToClone.VehicleCode;
            Created = stateToClone.Created;
            RegNation = stateToClone.RegNation;
            RegNo = stateToClone.RegNo;
            VehicleRtid = stateToClone.VehicleRtid;
            DateOfFirstAct = stateToClone.DateOfFirstAct;
            DateOfFinalAct = stateToClone.DateOfFinalAct;
            TachoUnitLastRead = stateToClone.TachoUnitLastRead;
            TachoRecalDate = stateToClone.TachoRecalDate;
            LastVuLogRec = stateToClone.LastVuLogRec;
            LastVuLogOdo = stateToClone.LastVuLogOdo;
            LastVuLogTime = stateToClone.LastVuLogTime;
            LastVuLogEvent = stateToClone.LastVuLogEvent;
        }

        /// <summary>
        /// Returns a string that represents this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"[TgVehicleState " +
                $"CompCode='{CompanyCode}' " +
                $"VehCode='{VehicleCode}' " +
                $"VehRtid='{VehicleRtid}' " +
                $"FirstAct='{DateOfFirstAct.MyDt()}' " +
                $"FinalAct='{DateOfFinalAct.MyDate()}' " +
                $"Created='{Created.MyDate()}']";
        }

        /// <summary>
        /// Allows updating of vehicle history & calibration.
        /// Does NOT update rectype, rtid, codeVehicle, enumRegNation or regNo.
        /// </summary>
        public string GetUpdateQuery()
        {
            // Builds, without executing, an UPDATE of this vehicle's tg_vehicle row. A property
            // left null leaves its column unchanged, except tacho_recal_date. Each CASE only
            // widens the stored history: t_first_act can move earlier, and the other dates can
            // only move later. A NULL stored value compares as unknown, so the ELSE branch writes
            // the new value.
            int changeCount = 0;

            StringBuilder sql = new StringBuilder("UPDATE tg_vehicle SET", 1024);
            if (DateOfFirstAct.HasValue)
            {
                sql.Append(" t_first_act = CASE WHEN t_first_act <= " + SqlBase.esc(DateOfFirstAct) + " THEN t_first_act ELSE " + SqlBase.esc(DateOfFirstAct) + " END");
                ++changeCount;
            }

            if (DateOfFinalAct.HasValue)
            {
                sql.Append((changeCount > 0 ? ", " : "") + " t_final_act = CASE WHEN t_final_act >= " + SqlBase.esc(DateOfFinalAct) + " THEN t_final_act ELSE " + SqlBase.esc(DateOfFinalAct) + " END");
                ++changeCount;
            }

            if (TachoUnitLastRead.HasValue)
            {
                sql.Append((changeCount > 0 ? ", " : "") + " tacho_unit_last_read = CASE WHEN tacho_unit_last_read >= " + SqlBase.esc(TachoUnitLastRead) + " THEN tacho_unit_last_read ELSE " + SqlBase.esc(TachoUnitLastRead) + " END");
                ++changeCount;
            }

            if (TachoRecalDate.HasValue)
            {
                // A stored recal date on or after 2100-01-01 is always replaced by TachoRecalDate,
                // even when it is later.
                sql.Append((changeCount > 0 ? ", " : "") + " tacho_recal_date = CASE WHEN tacho_recal_date >= " + SqlBase.esc(TachoRecalDate) + " AND tacho_recal_date < '2100-01-01' THEN tacho_recal_date ELSE " + SqlBase.esc(TachoRecalDate) + " END");
                ++changeCount;
            }
            else
            {
                // Added even when TachoRecalDate is null. A stored date on or after 2100-01-01 is
                // cleared to NULL, and any earlier one is kept.
                sql.Append((changeCount > 0 ? ", " : "") + " tacho_recal_date = CASE WHEN tacho_recal_date < '2100-01-01' THEN tacho_recal_date ELSE NULL END");
                ++changeCount;
            }

            if (LastVuLogTime.HasValue)
            {
                // The four last_vu_log columns move together, each compared against the stored
                // last_vu_log_t, so they stay from one VU log entry. last_vu_log_t must be
                // assigned last. MySQL applies SET assignments left to right using already updated
                // values, so setting it first would make the other three compare against the new
                // time and keep their old values. LastVuLogEvent, LastVuLogRec and LastVuLogOdo
                // are written as they stand, so set them together with LastVuLogTime.
                sql.Append(
                    (changeCount > 0 ? ", " : "") + " last_vu_log_event = CASE WHEN last_vu_log_t >= " + SqlBase.esc(LastVuLogTime) + " THEN last_vu_log_event ELSE " + SqlBase.esc(LastVuLogEvent) + " END"
                    + ",  last_vu_log_rec = CASE WHEN last_vu_log_t >= " + SqlBase.esc(LastVuLogTime) + " THEN last_vu_log_rec ELSE " + SqlBase.esc(LastVuLogRec) + " END"
                    + ",  last_vu_log_odo = CASE WHEN last_vu_log_t >= " + SqlBase.esc(LastVuLogTime) + " THEN last_vu_log_odo ELSE " + SqlBase.esc(LastVuLogOdo) + " END"
                    + ",  last_vu_log_t = CASE WHEN last_vu_log_t >= " + SqlBase.esc(LastVuLogTime) + " THEN last_vu_log_t ELSE " + SqlBase.esc(LastVuLogTime) + " END"
                    );
                ++changeCount;
            }

            if (changeCount == 0)
            {  // Late return if there are no changes to commit.
                return null;
            }

            // Matches on the codes fixed at construction. The rtid and registration are neither
            // used nor changed.
            sql.Append(" WHERE comp_code = " + SqlBase.esc(CompanyCode) + " AND veh_code = " + SqlBase.esc(VehicleCode));

            return sql.ToString();
        }
        private DateTime? ReadValidDateTime(IRtMySqlDataReader reader, int column)
        {
            DateTime validParsingCheck;

            try
            {
                if (reader.IsDBNull(column))
                {
                    return null;
                }
            }
            catch (Exception exPar)
            {
                if (exPar is MySqlConnector.MySqlConversionException)
                {
                    return null;
                }
                else
                {
                    throw;
                }
            }

            if (DateTime.TryParse(reader.GetString(column), out validParsingCheck) == false)
            {
                return null;
            }
            return validParsingCheck;
        }
    }
}
