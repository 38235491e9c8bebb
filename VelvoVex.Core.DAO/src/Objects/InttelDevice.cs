/*
 * Maps one row of the inttel_device table to an object and moves it between that object and the
 * database through an ISql connection. Each property carries a SqlName attribute naming its
 * column, and the serial column is marked as the primary key. SelectList builds a fixed column
 * list, appends optional WHERE text and fills the full constructor from each row by position.
 * Select narrows that to a single serial. Update and Insert hand the whole object to SqlAtt query
 * builders, run the resulting statement with ExecNon and return its text to the caller.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Instances come either from callers supplying every field or from SelectList supplying a
    /// database row; the class declares no parameterless constructor.
    /// </summary>
    [SqlName("inttel_device")]
    public class InttelDevice
    {
        [SqlName("project_id")]
        public string project_id { get; set;}

        /// <summary>
        /// Primary key in the attribute; Select looks up a device by this value alone.
        /// </summary>
        [SqlName(SQL_COLUMN.serial, PrimaryKey: true)]
        public string serial { get; set;}

        [SqlName(SQL_COLUMN.inttel_id)]
        public int InttelId { get; set; }

        [SqlName("license_plate")]
        public string license_plate { get; set;}

        [SqlName("veh_code")]
        public string VehCode { get; set;}

        [SqlName("veh_rtid")]
        public int? veh_rtid { get; set;}

        [SqlName(SQL_COLUMN.zone)]
        public string zone { get; set;}

        [SqlName(SQL_COLUMN.driver_name)]
        public string driver_name { get; set;}

        [SqlName(SQL_COLUMN.insurer)]
        public string insurer { get; set;}

        [SqlName("policy_number")]
        public string policy_number { get; set;}

        [SqlName(SQL_COLUMN.home_depot)]
        public string home_depot { get; set;}

        [SqlName("imei_number")]
        public string ImeiNumber { get; set;}

        [SqlName("fleet_number")]
        public string fleet_number { get; set;}

        [SqlName(SQL_COLUMN.description)]
        public string description { get; set;}

        [SqlName("video_upload_enabled")]
        public bool video_upload_enabled { get; set;}

        [SqlName(SQL_COLUMN.vehicle_type)]
        public int vehicle_type { get; set;}

        [SqlName(SQL_COLUMN.fw_version)]
        public string fw_version { get; set;}

        [SqlName(SQL_COLUMN.fw_build)]
        public string fw_build { get; set;}

        [SqlName(SQL_COLUMN.state)]
        public string state { get; set;}

        [SqlName(SQL_COLUMN.last_connected)]
        public DateTime last_connected { get; set;}

        [SqlName(SQL_COLUMN.vbat)]
        public string vbat { get; set;}

        [SqlName(SQL_COLUMN.kl30)]
        public string kl30 { get; set;}

        [SqlName(SQL_COLUMN.temperature)]
        public int temperature { get; set;}

        [SqlName(SQL_COLUMN.gptxt_counter)]
        public int gptxtcounter { get; set;}

        [SqlName(SQL_COLUMN.iccid)]
        public string iccid { get; set;}

        [SqlName(SQL_COLUMN.error)]
        public string error { get; set;}

        [SqlName(SQL_COLUMN.error_time)]
        public DateTime error_time { get; set;}

        [SqlName(SQL_COLUMN.sdcard)]
        public string sdcard { get; set;}

        [SqlName(SQL_COLUMN.sdcard_cluster_size)]
        public int sdcard_cluster_size { get; set;}

        [SqlName(SQL_COLUMN.sdcard_label)]
        public string sdcard_label { get; set;}

        [SqlName(SQL_COLUMN.sdcard_serial)]
        public string sdcard_serial { get; set;}

        [SqlName(SQL_COLUMN.id)]
        public string id { get; set;} //Device unique id, as it is send by inttel. This is not to be confused with serial.

        [SqlName(SQL_COLUMN.event_state)]
        public string event_state { get; set;}

        /// <summary>
        /// Created and Updated are flagged ReadOnly in their attributes, and Created also carries
        /// CreatedTimeStamp; the constructor still takes values for both, which SelectList supplies
        /// from the two date columns just before comp_code.
        /// </summary>
        [SqlName("created", ReadOnly: true, CreatedTimeStamp: true)]
        public DateTime Created { get; set;}

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updated { get; set;}
        
        [SqlName("comp_code")]
        public string CompCode { get; set;}        


        /// <summary>
        /// Writes every column-mapped property except Created and Updated as Name='value' pairs
        /// inside one pair of brackets, with last_connected and error_time formatted through MyDt;
        /// a null string or a null veh_rtid interpolates as empty quotes.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            string sReturn = $"[" +
$"{nameof(InttelDevice)} " +
$"ProjectId='{project_id}' " +
$"Serial='{serial}' " +
$"{nameof(InttelId)}='{InttelId}' " +
$"LicensePlate='{license_plate}' " +
$"{nameof(VehCode)}='{VehCode}' " +
$"VehRtid='{veh_rtid}' " +
$"Zone='{zone}' " +
$"DriverName='{driver_name}' " +
$"Insurer='{insurer}' " +
$"PolicyNumber='{policy_number}' " +
$"HomeDepot='{home_depot}' " +
$"{nameof(ImeiNumber)}='{ImeiNumber}' " +
$"FleetNumber='{fleet_number}' " +
$"Description='{description}' " +
$"VideoUploadEnabled='{video_upload_enabled}' " +
$"VehicleType='{vehicle_type}' " +
$"FwVersion='{fw_version}' " +
$"FwBuild='{fw_build}' " +
$"State='{state}' " +
$"LastConnected='{last_connected.MyDt()}' " +
$"Vbat='{vbat}' " +
$"Kl30='{kl30}' " +
$"Temperature='{temperature}' " +
$"GptxtCounter='{gptxtcounter}' " +
$"Iccid='{iccid}' " +
$"Error='{error}' " +
$"ErrorTime='{error_time.MyDt()}' " +
$"Sdcard='{sdcard}' " +
$"SdcardClusterSize='{sdcard_cluster_size}' " +
$"SdcardLabel='{sdcard_label}' " +
$"SdcardSerial='{sdcard_serial}' " +
$"Id='{id}' " +
$"EventState='{event_state}' " +
$"{nameof(CompCode)}='{CompCode}'" +
$"]";
            return sReturn;
        }

        /// <summary>
        /// Takes one argument per mapped property. SelectList calls it with named arguments whose
        /// written order must match its SELECT column order, so a new column has to be added to the
        /// property list, this constructor, the SELECT text and the reader call together.
        /// </summary>
        public InttelDevice(
                    string projectId,
                    string serial,
                    int inttelId,
                    string licensePlate,
                    string vehCode,
                    int? vehRtid,
                    string zone,
                    string driverName,
                    string insurer,
                    string policyNumber,
                    string homeDepot,
                    string imeiNumber,
                    string fleetNumber,
                    string description,
                    bool videoUploadEnabled,
                    int vehicleType,
                    string fwVersion,
                    string fwBuild,
                    string state,
                    DateTime lastConnected,
                    string vbat,
                    string kl30,
                    int temperature,
                    int gptxtCounter,
                    string iccid,
                    string error,
                    DateTime errorTime,
                    string sdcard,
                    int sdcardClusterSize,
                    string sdcardLabel,
                    string sdcardSerial,
                    string id,
                    string eventState,
                    DateTime created,
                    DateTime updated,
                    string compCode
        )
        {
                this.project_id	=	projectId;
                this.serial	=	serial;
                this.InttelId	=	inttelId;
                this.license_plate	=	licensePlate;
                this.VehCode	=	vehCode;
                this.veh_rtid	=	vehRtid;
                this.zone	=	zone;
                this.driver_name	=	driverName;
                this.insurer	=	insurer;
                this.policy_number	=	policyNumber;
                this.home_depot	=	homeDepot;
                this.ImeiNumber	=	imeiNumber;
                this.fleet_number	=	fleetNumber;
                this.description	=	description;
                this.video_upload_enabled	=	videoUploadEnabled;
                this.vehicle_type	=	vehicleType;
                this.fw_version	=	fwVersion;
                this.fw_build	=	fwBuild;
                this.state	=	state;
                this.last_connected	=	lastConnected;
                this.vbat	=	vbat;
                this.kl30	=	kl30;
                this.temperature	=	temperature;
                this.gptxtcounter	=	gptxtCounter;
                this.iccid	=	iccid;
                this.error	=	error;
                this.error_time	=	errorTime;
                this.sdcard	=	sdcard;
                this.sdcard_cluster_size	=	sdcardClusterSize;
                this.sdcard_label	=	sdcardLabel;
                this.sdcard_serial	=	sdcardSerial;
                this.id	=	id;
                this.event_state	=	eventState;
                this.Created	=	created;
                this.Updated	=	updated;
                CompCode = compCode;
        }

        /// <summary>
        /// Passes the current object to SqlAtt.GetUpdateQuery, executes the returned statement
        /// without reading results, and returns the statement text, for example for logging. An
        /// exception from ExecNon propagates and no text is returned.
        /// </summary>
        public string Update(ISql sql)
        {
            string sReturn = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sReturn);
            return sReturn;
        }

        public string Insert(ISql sql)
        {
            // Follows the same pattern as Update, but passes true and the OnDuplicateKeyUpdate
            // option to the insert builder; InttelLastView.Insert passes only true.
            string sReturn = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.OnDuplicateKeyUpdate);
            sql.ExecNon(sReturn);
            return sReturn;
        }

        public static InttelDevice Select(ISql sql, string serial)
        {
            // The serial is escaped with sql.Esc before it is compared against the serial column,
            // and the resulting condition becomes the WHERE text of SelectList.
            string sWhere = SQL_COLUMN.serial + " = " + sql.Esc(serial);
            List<InttelDevice> list = SelectList(sql, sWhere);
            // Returns null when no row matches; otherwise returns the first row of the list and
            // ignores any further rows.
            if(list.Count==0) { return null; }
            return list[0];
        }

        /// <summary>
        /// "SELECT project_id, serial, inttel_id, license_plate, veh_code, veh_rtid, zone, driver_name, insurer, policy_number, home_depot, imei_number, fleet_number, description, video_upload_enabled, vehicle_type, fw_version, fw_build, state, last_connected, vbat, kl30, temperature, gptxt_counter, iccid, error, error_time, sdcard, sdcard_cluster_size, sdcard_label, sdcard_serial, id, event_state, created, updated, comp_code FROM inttel_device 
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public static List<InttelDevice> SelectList(ISql sql, string where = null)
        {
            List<InttelDevice> listReturn = new List<InttelDevice>();
            // The order of this column list is the contract for the positional reads below. Column
            // 0 is project_id, 2 is inttel_id, 5 is veh_rtid, 33 and 34 are created and updated,
            // and 35 is comp_code, 36 columns in all.
            string sql_query = "SELECT" +
			" project_id," +
			" serial," +
			" inttel_id," +
			" license_plate," +
			" veh_code," +
			" veh_rtid," +
			" zone," +
			" driver_name," +
			" insurer," +
			" policy_number," +
			" home_depot," +
			" imei_number," +
			" fleet_number," +
			" description," +
			" video_upload_enabled," +
			" vehicle_type," +
			" fw_version," +
			" fw_build," +
			" state," +
			" last_connected," +
			" vbat," +
			" kl30," +
			" temperature," +
			" gptxt_counter," +
			" iccid," +
			" error," +
			" error_time," +
			" sdcard," +
			" sdcard_cluster_size," +
			" sdcard_label," +
			" sdcard_serial," +
			" id," +
			" event_state," +
			" created," +
			" updated," +
			" comp_code" +
			$" FROM {SQL_TABLE.inttel_device}";

            // A null or empty where returns every row. Otherwise the text is appended verbatim
            // after WHERE, so any values inside it need escaping by the caller, as Select does
            // with sql.Esc.
            if (!string.IsNullOrEmpty(where))
            {
                sql_query += " WHERE " + where;
            }

            int i = 0;
            // The using block disposes the reader when the loop ends, and also when a getter
            // throws partway through a row.
            using (IRtMySqlDataReader sdr = sql.Exec(sql_query))
            {
                                                
		        while (sdr.Read())
		        {
                    // Resets the column index for each row, so every row is read starting from
                    // column 0.
                    i = 0;    

                    // C# evaluates named arguments in the order written at the call, so each i++
                    // hands the next column to the argument on its own line. The columns from
                    // license_plate through description, and veh_rtid, use the N-suffixed getters,
                    // with veh_rtid feeding the nullable int; all other columns use the plain
                    // getters.
                    InttelDevice Item = new InttelDevice(
                            projectId:                          sdr.GetString(i++),
                            serial:                             sdr.GetString(i++),
                            inttelId:                           sdr.GetInt32(i++),
                            licensePlate:                       sdr.GetStringN(i++),
                            vehCode:                            sdr.GetStringN(i++),
                            vehRtid:                            sdr.GetInt32N(i++),
                            zone:                               sdr.GetStringN(i++),
                            driverName:                         sdr.GetStringN(i++),
                            insurer:                            sdr.GetStringN(i++),
                            policyNumber:                       sdr.GetStringN(i++),
                            homeDepot:                          sdr.GetStringN(i++),
                            imeiNumber:                         sdr.GetStringN(i++),
                            fleetNumber:                        sdr.GetStringN(i++),
                            description:                        sdr.GetStringN(i++),
                            videoUploadEnabled:                 sdr.GetBoolean(i++),
                            vehicleType:                        sdr.GetInt32(i++),
                            fwVersion:                          sdr.GetString(i++),
                            fwBuild:                            sdr.GetString(i++),
                            state:                              sdr.GetString(i++),
                            lastConnected:                      sdr.GetDateTime(i++),
                            vbat:                               sdr.GetString(i++),
                            kl30:                               sdr.GetString(i++),
                            temperature:                        sdr.GetInt32(i++),
                            gptxtCounter:                       sdr.GetInt32(i++),
                            iccid:                              sdr.GetString(i++),
                            error:                              sdr.GetString(i++),
                            errorTime:                          sdr.GetDateTime(i++),
                            sdcard:                             sdr.GetString(i++),
                            sdcardClusterSize:                  sdr.GetInt32(i++),
                            sdcardLabel:                        sdr.GetString(i++),
                            sdcardSerial:                       sdr.GetString(i++),
                            id:                                 sdr.GetString(i++),
                            eventState:                         sdr.GetString(i++),
                            created:                            sdr.GetDateTime(i++),
                            updated:                            sdr.GetDateTime(i++),
                            compCode:                           sdr.GetString(i++)
                        );

                    listReturn.Add(Item);
		        }
            }

            return listReturn;
        }
    }
}
