/*
 * Maps one row of the fleetboard_performance_analysis_vehicles table to an object and moves it
 * between memory and the database through the ISql interface. Every column is a property tagged
 * with its column name. Id and Created have private setters and are filled only from the database:
 * the row-reading constructor used by SelectList sets both, and Insert sets Id from LastInsertID.
 * For writes, SqlAtt builds the UPDATE or INSERT text from the object; Update and Insert run that
 * text with ExecNon and return it. Reads issue one SELECT whose column order must line up,
 * position by position, with the private constructor's parameters, while BulkInsert packs many
 * objects into multi-row INSERT statements and sends each batch once its text passes a size limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>DataObject class for table [fleetboard_performance_analysis_vehicles].</summary>
    [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("fleetboard_performance_analysis_vehicles")]
    public class FleetboardPerformanceAnalysisVehicles : IDbCrud
    {

        #region Columns

        /// <summary>
        /// Only the private constructor and Insert write this key. An object built with the public
        /// constructor reads 0 here until Insert stores the generated value, and BulkInsert never
        /// sets it.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("id", true, true, false, false, true)]
        public int Id { 
            get;
            private set;
        }
        
        /// <summary>
        /// Non-nullable, unlike most columns here, and read in SelectList with GetInt64 rather than
        /// GetInt64N.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("vehicle_id")]
        public long VehicleId { 
            get; set; 
        }
        
        /// <summary>
        /// Declared as a string like the next three columns, but SelectList reads it with GetString
        /// instead of GetStringN; it is the only string column read that way.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("comp_code")]
        public string CompCode { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("veh_code")]
        public string VehCode { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("driver_name_id")]
        public string DriverNameId { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("mem_code")]
        public string MemCode { 
            get; set; 
        }
        
        /// <summary>
        /// BeginT and EndT are nullable, and ToString formats both through MyDt rather than the
        /// default DateTime text.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("begin_t")]
        public DateTime? BeginT { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("end_t")]
        public DateTime? EndT { 
            get; set; 
        }
        
        /// <summary>
        /// From here down to PowerTakeOffPto3, every column is a nullable double or long. The
        /// public constructor passes each one through unchanged, so null is an accepted value for
        /// all of them.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("avgvalues_weight")]
        public double? AvgvaluesWeight { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("avgvalues_speed")]
        public double? AvgvaluesSpeed { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("avgvalues_overall_consumption")]
        public double? AvgvaluesOverallConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("avgvalues_drive_consumption")]
        public double? AvgvaluesDriveConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("avgvalues_ad_blue_consumption")]
        public double? AvgvaluesAdBlueConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("avgvalues_ad_blue_to_fuel_ratio_consumption")]
        public double? AvgvaluesAdBlueToFuelRatioConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("consumption_drive_consumption")]
        public double? ConsumptionDriveConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("consumption_total_consumption")]
        public double? ConsumptionTotalConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("consumption_idle_consumption")]
        public double? ConsumptionIdleConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("consumption_ad_blue_consumption")]
        public double? ConsumptionAdBlueConsumption { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("braking_distance")]
        public double? BrakingDistance { 
            get; set; 
        }
        
        /// <summary>
        /// Unlike BrakingDistance just above, this distance is a long?, so SelectList reads it with
        /// GetInt64N. Putting a double getter at its position would no longer match the constructor
        /// parameter type.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("cruise_control_distance")]
        public long? CruiseControlDistance { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style")]
        public double? GradesDrivingStyle { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_cons")]
        public double? GradesDrivingStyleCons { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_cons_preventive")]
        public double? GradesDrivingStyleConsPreventive { 
            get; set; 
        }
        
        /// <summary>
        /// The column name keeps an uppercase MN suffix, and the SELECT text in SelectList spells
        /// it the same way. If the column is renamed, both the attribute string and the SELECT text
        /// must change.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_cons_engine_operation_MN")]
        public double? GradesDrivingStyleConsEngineOperationMn { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_cons_pedal_movements")]
        public double? GradesDrivingStyleConsPedalMovements { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_cons_uniform_speed")]
        public double? GradesDrivingStyleConsUniformSpeed { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_cons_stops")]
        public double? GradesDrivingStyleConsStops { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_brake")]
        public double? GradesDrivingStyleBrake { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_brake_deceleration")]
        public double? GradesDrivingStyleBrakeDeceleration { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_driving_style_brake_preventive")]
        public double? GradesDrivingStyleBrakePreventive { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_degree_of_difficulty")]
        public double? GradesDegreeOfDifficulty { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_degree_of_difficulty_average_slope")]
        public double? GradesDegreeOfDifficultyAverageSlope { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_degree_of_difficulty_stops")]
        public double? GradesDegreeOfDifficultyStops { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_degree_of_difficulty_weight")]
        public double? GradesDegreeOfDifficultyWeight { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("grades_torque_classification")]
        public double? GradesTorqueClassification { 
            get; set; 
        }
        
        /// <summary>
        /// HandBrakeUsageCount through StopTimeEngineOff are five consecutive long? columns,
        /// matched in SelectList by five consecutive GetInt64N calls.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("hand_brake_usage_count")]
        public long? HandBrakeUsageCount { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("nr_of_stops")]
        public long? NrOfStops { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("moving_time")]
        public long? MovingTime { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("stop_time_engine_on")]
        public long? StopTimeEngineOn { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("stop_time_engine_off")]
        public long? StopTimeEngineOff { 
            get; set; 
        }
        
        /// <summary>
        /// This is the only double? column between two runs of long? columns, and SelectList reads
        /// it with GetDoubleN at this exact position. Moving it in either place breaks the
        /// positional match.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("speed_over_85_per_total_distance")]
        public double? SpeedOver85PerTotalDistance { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("retarder_breaking_distance")]
        public long? RetarderBreakingDistance { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("total_coasting_distance")]
        public long? TotalCoastingDistance { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("total_distance")]
        public long? TotalDistance { 
            get; set; 
        }
        
        /// <summary>
        /// These are the last three data columns. The public constructor ends with them, and only
        /// the private constructor adds created after them.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("power_take_off_pto1")]
        public long? PowerTakeOffPto1 { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("power_take_off_pto2")]
        public long? PowerTakeOffPto2 { 
            get; set; 
        }
        
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("power_take_off_pto3")]
        public long? PowerTakeOffPto3 { 
            get; set; 
        }
        
        /// <summary>
        /// Not an argument of the public constructor and never set by Insert. A newly inserted
        /// object therefore keeps default(DateTime) here until it is read back through Select or
        /// SelectList, which reads it with the non-nullable GetDateTime.
        /// </summary>
        [global::VelvoVex.Data.DataClients.MySqlConnector.SqlName("created", false, true, false, true, false)]
        public DateTime Created { 
            get;
            private set;
        }
        #endregion

        #region InstanceMethods

        /// <summary>
        /// Lists every column property in declaration order except Created, so two objects that
        /// differ only in creation time print the same. A null nullable value shows as nothing
        /// between the quotes, because string interpolation renders null as an empty string.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return $"[FleetboardPerformanceAnalysisVehicles Id='{Id}' VehicleId='{VehicleId}' CompCode='{CompCode}' VehCode='{VehCode}' DriverNameId='{DriverNameId}' MemCode='{MemCode}' BeginT='{BeginT.MyDt()}' EndT='{EndT.MyDt()}' AvgvaluesWeight='{AvgvaluesWeight}' AvgvaluesSpeed='{AvgvaluesSpeed}' AvgvaluesOverallConsumption='{AvgvaluesOverallConsumption}' AvgvaluesDriveConsumption='{AvgvaluesDriveConsumption}' AvgvaluesAdBlueConsumption='{AvgvaluesAdBlueConsumption}' AvgvaluesAdBlueToFuelRatioConsumption='{AvgvaluesAdBlueToFuelRatioConsumption}' ConsumptionDriveConsumption='{ConsumptionDriveConsumption}' ConsumptionTotalConsumption='{ConsumptionTotalConsumption}' ConsumptionIdleConsumption='{ConsumptionIdleConsumption}' ConsumptionAdBlueConsumption='{ConsumptionAdBlueConsumption}' BrakingDistance='{BrakingDistance}' CruiseControlDistance='{CruiseControlDistance}' GradesDrivingStyle='{GradesDrivingStyle}' GradesDrivingStyleCons='{GradesDrivingStyleCons}' GradesDrivingStyleConsPreventive='{GradesDrivingStyleConsPreventive}' GradesDrivingStyleConsEngineOperationMn='{GradesDrivingStyleConsEngineOperationMn}' GradesDrivingStyleConsPedalMovements='{GradesDrivingStyleConsPedalMovements}' GradesDrivingStyleConsUniformSpeed='{GradesDrivingStyleConsUniformSpeed}' GradesDrivingStyleConsStops='{GradesDrivingStyleConsStops}' GradesDrivingStyleBrake='{GradesDrivingStyleBrake}' GradesDrivingStyleBrakeDeceleration='{GradesDrivingStyleBrakeDeceleration}' GradesDrivingStyleBrakePreventive='{GradesDrivingStyleBrakePreventive}' GradesDegreeOfDifficulty='{GradesDegreeOfDifficulty}' GradesDegreeOfDifficultyAverageSlope='{GradesDegreeOfDifficultyAverageSlope}' GradesDegreeOfDifficultyStops='{GradesDegreeOfDifficultyStops}' GradesDegreeOfDifficultyWeight='{GradesDegreeOfDifficultyWeight}' GradesTorqueClassification='{GradesTorqueClassification}' HandBrakeUsageCount='{HandBrakeUsageCount}' NrOfStops='{NrOfStops}' MovingTime='{MovingTime}' StopTimeEngineOn='{StopTimeEngineOn}' StopTimeEngineOff='{StopTimeEngineOff}' SpeedOver85PerTotalDistance='{SpeedOver85PerTotalDistance}' RetarderBreakingDistance='{RetarderBreakingDistance}' TotalCoastingDistance='{TotalCoastingDistance}' TotalDistance='{TotalDistance}' PowerTakeOffPto1='{PowerTakeOffPto1}' PowerTakeOffPto2='{PowerTakeOffPto2}' PowerTakeOffPto3='{PowerTakeOffPto3}' ]";
        }
        /// <summary>
        /// Identifies the row by Id alone, so an object that has not been inserted yet prints
        /// Id='0'.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        #endregion
        #region Constructors
        /// <summary>Constructs a new instance.</summary>
        [System.Diagnostics.DebuggerStepThrough]
        public FleetboardPerformanceAnalysisVehicles(long vehicleId, string compCode, string vehCode, string driverNameId, string memCode, DateTime? beginT, DateTime? endT, double? avgvaluesWeight, double? avgvaluesSpeed, double? avgvaluesOverallConsumption, double? avgvaluesDriveConsumption, double? avgvaluesAdBlueConsumption, double? avgvaluesAdBlueToFuelRatioConsumption, double? consumptionDriveConsumption, double? consumptionTotalConsumption, double? consumptionIdleConsumption, double? consumptionAdBlueConsumption, double? brakingDistance, long? cruiseControlDistance, double? gradesDrivingStyle, double? gradesDrivingStyleCons, double? gradesDrivingStyleConsPreventive, double? gradesDrivingStyleConsEngineOperationMn, double? gradesDrivingStyleConsPedalMovements, double? gradesDrivingStyleConsUniformSpeed, double? gradesDrivingStyleConsStops, double? gradesDrivingStyleBrake, double? gradesDrivingStyleBrakeDeceleration, double? gradesDrivingStyleBrakePreventive, double? gradesDegreeOfDifficulty, double? gradesDegreeOfDifficultyAverageSlope, double? gradesDegreeOfDifficultyStops, double? gradesDegreeOfDifficultyWeight, double? gradesTorqueClassification, long? handBrakeUsageCount, long? nrOfStops, long? movingTime, long? stopTimeEngineOn, long? stopTimeEngineOff, double? speedOver85PerTotalDistance, long? retarderBreakingDistance, long? totalCoastingDistance, long? totalDistance, long? powerTakeOffPto1, long? powerTakeOffPto2, long? powerTakeOffPto3)
        {
            // Each argument goes to the property of the same name. Id and Created are not
            // parameters, so they stay at 0 and default(DateTime) until Insert or a database read
            // supplies them.
            VehicleId = vehicleId;
            CompCode = compCode;
            VehCode = vehCode;
            DriverNameId = driverNameId;
            MemCode = memCode;
            BeginT = beginT;
            EndT = endT;
            AvgvaluesWeight = avgvaluesWeight;
            AvgvaluesSpeed = avgvaluesSpeed;
            AvgvaluesOverallConsumption = avgvaluesOverallConsumption;
            AvgvaluesDriveConsumption = avgvaluesDriveConsumption;
            AvgvaluesAdBlueConsumption = avgvaluesAdBlueConsumption;
            AvgvaluesAdBlueToFuelRatioConsumption = avgvaluesAdBlueToFuelRatioConsumption;
            ConsumptionDriveConsumption = consumptionDriveConsumption;
            ConsumptionTotalConsumption = consumptionTotalConsumption;
            ConsumptionIdleConsumption = consumptionIdleConsumption;
            ConsumptionAdBlueConsumption = consumptionAdBlueConsumption;
            BrakingDistance = brakingDistance;
            CruiseControlDistance = cruiseControlDistance;
            GradesDrivingStyle = gradesDrivingStyle;
            GradesDrivingStyleCons = gradesDrivingStyleCons;
            GradesDrivingStyleConsPreventive = gradesDrivingStyleConsPreventive;
            GradesDrivingStyleConsEngineOperationMn = gradesDrivingStyleConsEngineOperationMn;
            GradesDrivingStyleConsPedalMovements = gradesDrivingStyleConsPedalMovements;
            GradesDrivingStyleConsUniformSpeed = gradesDrivingStyleConsUniformSpeed;
            GradesDrivingStyleConsStops = gradesDrivingStyleConsStops;
            GradesDrivingStyleBrake = gradesDrivingStyleBrake;
            GradesDrivingStyleBrakeDeceleration = gradesDrivingStyleBrakeDeceleration;
            GradesDrivingStyleBrakePreventive = gradesDrivingStyleBrakePreventive;
            GradesDegreeOfDifficulty = gradesDegreeOfDifficulty;
            GradesDegreeOfDifficultyAverageSlope = gradesDegreeOfDifficultyAverageSlope;
            GradesDegreeOfDifficultyStops = gradesDegreeOfDifficultyStops;
            GradesDegreeOfDifficultyWeight = gradesDegreeOfDifficultyWeight;
            GradesTorqueClassification = gradesTorqueClassification;
            HandBrakeUsageCount = handBrakeUsageCount;
            NrOfStops = nrOfStops;
            MovingTime = movingTime;
            StopTimeEngineOn = stopTimeEngineOn;
            StopTimeEngineOff = stopTimeEngineOff;
            SpeedOver85PerTotalDistance = speedOver85PerTotalDistance;
            RetarderBreakingDistance = retarderBreakingDistance;
            TotalCoastingDistance = totalCoastingDistance;
            TotalDistance = totalDistance;
            PowerTakeOffPto1 = powerTakeOffPto1;
            PowerTakeOffPto2 = powerTakeOffPto2;
            PowerTakeOffPto3 = powerTakeOffPto3;
        }
        /// <summary>
        /// Rebuilds a row read from the database, including Id and Created. SelectList is its
        /// caller in this class, and its parameter order, id first and created last, is the order
        /// SelectList's positional reads must follow.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private FleetboardPerformanceAnalysisVehicles(int id, long vehicleId, string compCode, string vehCode, string driverNameId, string memCode, DateTime? beginT, DateTime? endT, double? avgvaluesWeight, double? avgvaluesSpeed, double? avgvaluesOverallConsumption, double? avgvaluesDriveConsumption, double? avgvaluesAdBlueConsumption, double? avgvaluesAdBlueToFuelRatioConsumption, double? consumptionDriveConsumption, double? consumptionTotalConsumption, double? consumptionIdleConsumption, double? consumptionAdBlueConsumption, double? brakingDistance, long? cruiseControlDistance, double? gradesDrivingStyle, double? gradesDrivingStyleCons, double? gradesDrivingStyleConsPreventive, double? gradesDrivingStyleConsEngineOperationMn, double? gradesDrivingStyleConsPedalMovements, double? gradesDrivingStyleConsUniformSpeed, double? gradesDrivingStyleConsStops, double? gradesDrivingStyleBrake, double? gradesDrivingStyleBrakeDeceleration, double? gradesDrivingStyleBrakePreventive, double? gradesDegreeOfDifficulty, double? gradesDegreeOfDifficultyAverageSlope, double? gradesDegreeOfDifficultyStops, double? gradesDegreeOfDifficultyWeight, double? gradesTorqueClassification, long? handBrakeUsageCount, long? nrOfStops, long? movingTime, long? stopTimeEngineOn, long? stopTimeEngineOff, double? speedOver85PerTotalDistance, long? retarderBreakingDistance, long? totalCoastingDistance, long? totalDistance, long? powerTakeOffPto1, long? powerTakeOffPto2, long? powerTakeOffPto3, DateTime created)
        {
            Id = id;
            VehicleId = vehicleId;
            CompCode = compCode;
            VehCode = vehCode;
            DriverNameId = driverNameId;
            MemCode = memCode;
            BeginT = beginT;
            EndT = endT;
            AvgvaluesWeight = avgvaluesWeight;
            AvgvaluesSpeed = avgvaluesSpeed;
            AvgvaluesOverallConsumption = avgvaluesOverallConsumption;
            AvgvaluesDriveConsumption = avgvaluesDriveConsumption;
            AvgvaluesAdBlueConsumption = avgvaluesAdBlueConsumption;
            AvgvaluesAdBlueToFuelRatioConsumption = avgvaluesAdBlueToFuelRatioConsumption;
            ConsumptionDriveConsumption = consumptionDriveConsumption;
            ConsumptionTotalConsumption = consumptionTotalConsumption;
            ConsumptionIdleConsumption = consumptionIdleConsumption;
            ConsumptionAdBlueConsumption = consumptionAdBlueConsumption;
            BrakingDistance = brakingDistance;
            CruiseControlDistance = cruiseControlDistance;
            GradesDrivingStyle = gradesDrivingStyle;
            GradesDrivingStyleCons = gradesDrivingStyleCons;
            GradesDrivingStyleConsPreventive = gradesDrivingStyleConsPreventive;
            GradesDrivingStyleConsEngineOperationMn = gradesDrivingStyleConsEngineOperationMn;
            GradesDrivingStyleConsPedalMovements = gradesDrivingStyleConsPedalMovements;
            GradesDrivingStyleConsUniformSpeed = gradesDrivingStyleConsUniformSpeed;
            GradesDrivingStyleConsStops = gradesDrivingStyleConsStops;
            GradesDrivingStyleBrake = gradesDrivingStyleBrake;
            GradesDrivingStyleBrakeDeceleration = gradesDrivingStyleBrakeDeceleration;
            GradesDrivingStyleBrakePreventive = gradesDrivingStyleBrakePreventive;
            GradesDegreeOfDifficulty = gradesDegreeOfDifficulty;
            GradesDegreeOfDifficultyAverageSlope = gradesDegreeOfDifficultyAverageSlope;
            GradesDegreeOfDifficultyStops = gradesDegreeOfDifficultyStops;
            GradesDegreeOfDifficultyWeight = gradesDegreeOfDifficultyWeight;
            GradesTorqueClassification = gradesTorqueClassification;
            HandBrakeUsageCount = handBrakeUsageCount;
            NrOfStops = nrOfStops;
            MovingTime = movingTime;
            StopTimeEngineOn = stopTimeEngineOn;
            StopTimeEngineOff = stopTimeEngineOff;
            SpeedOver85PerTotalDistance = speedOver85PerTotalDistance;
            RetarderBreakingDistance = retarderBreakingDistance;
            TotalCoastingDistance = totalCoastingDistance;
            TotalDistance = totalDistance;
            PowerTakeOffPto1 = powerTakeOffPto1;
            PowerTakeOffPto2 = powerTakeOffPto2;
            PowerTakeOffPto3 = powerTakeOffPto3;
            // Created is set only here, so it holds a stored value only on objects built by
            // SelectList.
            Created = created;
        }

        #endregion Constructors
        #region DBOperations
        /// <summary>
        /// Builds the UPDATE text from the current property values with SqlAtt.GetUpdateQuery, runs
        /// it, and returns the SQL text that ran. Nothing is read back, so neither Id nor Created
        /// changes.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update(global::VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            var query = global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetUpdateQuery(this);
            // If ExecNon throws, the exception propagates and no query text is returned.
            sql.ExecNon(query);
            return query;
        }
        
        /// <summary>
        /// Shorthand for the two-argument Insert using EInsertOption.Standard, which is also
        /// BulkInsert's default.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(global::VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            return Insert(sql, global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption.Standard);
        }
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert(global::VelvoVex.Data.DataClients.Interface.ISql sql, global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption)
        {
            // Builds the INSERT from this object's values and passes insertOption through
            // unchanged, so SqlAtt alone decides how each option shapes the statement.
            var query = global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            // LastInsertID is read right after ExecNon on the same sql object, so no other insert
            // may run on that object in between, or a different key would be stored. The value is
            // narrowed with an int cast to fit Id.
            this.Id = (int)sql.LastInsertID;
            return query;
        }
        [System.Diagnostics.DebuggerStepThrough]
        public static FleetboardPerformanceAnalysisVehicles Select(global::VelvoVex.Data.DataClients.Interface.ISql sql, int id)
        {
            // The id goes through sql.Esc before it is placed in the WHERE text, which is how any
            // caller-built filter for SelectList should treat its values.
            var where = "id = " + sql.Esc(id);
            var items = SelectList(sql, where);
            // Returns null when no row matches and the first row otherwise; any further rows are
            // dropped.
            return items.Count == 0 ? null : items[0];
        }
        [System.Diagnostics.DebuggerStepThrough]
        public static List<FleetboardPerformanceAnalysisVehicles> SelectList(global::VelvoVex.Data.DataClients.Interface.ISql sql, string where = null)
        {
            var list = new List<FleetboardPerformanceAnalysisVehicles>();
            // This column order is the order SelectList reads by position and the order of the
            // private constructor's parameters. Adding, removing or reordering a column means
            // changing all three together.
            var query = "SELECT id, vehicle_id, comp_code, veh_code, driver_name_id, mem_code, begin_t, end_t, avgvalues_weight, avgvalues_speed, avgvalues_overall_consumption, avgvalues_drive_consumption, avgvalues_ad_blue_consumption, avgvalues_ad_blue_to_fuel_ratio_consumption, consumption_drive_consumption, consumption_total_consumption, consumption_idle_consumption, consumption_ad_blue_consumption, braking_distance, cruise_control_distance, grades_driving_style, grades_driving_style_cons, grades_driving_style_cons_preventive, grades_driving_style_cons_engine_operation_MN, grades_driving_style_cons_pedal_movements, grades_driving_style_cons_uniform_speed, grades_driving_style_cons_stops, grades_driving_style_brake, grades_driving_style_brake_deceleration, grades_driving_style_brake_preventive, grades_degree_of_difficulty, grades_degree_of_difficulty_average_slope, grades_degree_of_difficulty_stops, grades_degree_of_difficulty_weight, grades_torque_classification, hand_brake_usage_count, nr_of_stops, moving_time, stop_time_engine_on, stop_time_engine_off, speed_over_85_per_total_distance, retarder_breaking_distance, total_coasting_distance, total_distance, power_take_off_pto1, power_take_off_pto2, power_take_off_pto3, created FROM fleetboard_performance_analysis_vehicles";
            // A null or empty filter selects the whole table. A non-empty filter is appended
            // verbatim after WHERE with nothing following it, so the caller must escape any values
            // inside it, as Select does with sql.Esc.
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            var index = 0;
            // The using block disposes the reader when the loop ends or a getter throws. On an
            // exception, the rows already added to list are not returned.
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {

                    // index must go back to 0 for each row because the getters advance it with
                    // index++ while C# evaluates the constructor arguments left to right. For
                    // every row the reads run id at 0, vehicle_id at 1, comp_code at 2, and so on
                    // to created at the last position.
                    index = 0;
                    // The getter at each position must match the parameter type at the same
                    // position. GetString for comp_code and GetDateTime for created are the
                    // non-nullable reads among strings and dates, GetInt64 reads vehicle_id, and
                    // GetInt64N and GetDoubleN follow the long? and double? columns in turn.
                    var o = new FleetboardPerformanceAnalysisVehicles
                    (
                        reader.GetInt32(index++), reader.GetInt64(index++), reader.GetString(index++), reader.GetStringN(index++), reader.GetStringN(index++), reader.GetStringN(index++), reader.GetDateTimeN(index++), reader.GetDateTimeN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetInt64N(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetDoubleN(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetDoubleN(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetDateTime(index++)
                    );
                    
                    list.Add(o);
                }
            }
            // When no row matches, the result is an empty list, not null.
            return list;
        }
        /// <summary>
        /// Writes all items in as few multi-row INSERT statements as the size limit allows. Unlike
        /// Insert, it never reads LastInsertID, so each item's Id stays as it was.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static void BulkInsert(global::VelvoVex.Data.DataClients.Interface.ISql sql, IEnumerable<FleetboardPerformanceAnalysisVehicles> items, bool includePrimaryKey = false, global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption insertOption = global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.EInsertOption.Standard)
        {
            // Null or empty input returns before any SQL runs. Count() enumerates items once and
            // the loop enumerates them again, so a lazily built sequence must yield the same items
            // both times.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            var query = new System.Text.StringBuilder();
            foreach (var o in items)
            {
                // An empty builder marks the start of a batch. The first item of each batch
                // supplies the INSERT header, built with the same includePrimaryKey and
                // insertOption every time, and later items in the batch are joined with a comma.
                if (query.Length == 0)
                {
                    query.Append(global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetInsertHeader(o, includePrimaryKey, insertOption));
                }
                else
                {
                    query.Append(", ");
                }
                // includePrimaryKey is passed to both the header and each row, so header and rows
                // are built with the same setting.
                query.Append(global::VelvoVex.Data.DataClients.MySqlConnector.SqlAtt.GetInsertRow(o, includePrimaryKey));
                // The size check runs after a row is appended, so a batch can exceed 1047552
                // characters by up to one row before it is sent. For example, if the third row
                // pushes the length over the limit, rows one to three go out as one statement and
                // the fourth item starts a new header.
                if (query.Length > 1047552)
                {
                    sql.ExecNon(query);
                    // Clearing the builder sends the next item down the header branch.
                    query.Length = 0;
                }
            }
            // Sends what the last batch holds. The builder is empty here only when the final row
            // itself triggered a send.
            if (query.Length > 0)
            {
                sql.ExecNon(query);
            }
        }
        #endregion DBOperations
    }
}
