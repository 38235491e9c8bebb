/*
 * Maps rows of the video_event table to VideoEvent objects. Reads use one hand-written SELECT
 * whose column order must match both the reader calls in SelectList and the parameters of the
 * private constructor, and Select by id is built on top of SelectList. Writes go through SqlAtt,
 * which builds INSERT and UPDATE text from the SqlName attributes, and Insert copies the new key
 * into Id. The three enum columns travel as text through underscore-prefixed properties.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("video_event")]
    public class VideoEvent
    {
        /// <summary>
        /// Only the reading constructor and Insert assign Id; a new object keeps 0 until it is
        /// inserted.
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public int Id { get; private set; }

        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        [SqlName("site")]
        public int Site { get; private set; }

        [SqlName("veh_code")]
        public string VehCode { get; private set; }

        [SqlName("veh_rtid")]
        public int VehRtid { get; private set; }

        /// <summary>
        /// Only MemCode, the acknowledgement fields and MediaCacheId have public setters, so those
        /// are the only values a caller can change on a loaded event before Update; everything else
        /// is fixed by a constructor.
        /// </summary>
        [SqlName("mem_code")]
        public int? MemCode { get; set; }

        [SqlName("t_start")]
        public DateTime TStart { get; private set; }

        /// <summary>
        /// Null when the event has no end time; SelectList reads it with GetDateTimeN.
        /// </summary>
        [SqlName("t_end")]
        public DateTime? TEnd { get; private set; }

        /* Begin Enum 'prov' ------------------------------------------------------------- */

        [SqlName("prov")]
        public string _prov { get { return Prov.GetEnumDescription(); } set { Prov = (EProv)EnumExtension.Parse(typeof(EProv), value); } }

        /// <summary>
        /// _prov converts through these Descriptions, which for intelligentTelematics, smartWitness
        /// and smartDrive differ from the member names by using underscores.
        /// </summary>
        public enum EProv
        {
            [System.ComponentModel.Description("rt")]
            rt,
            [System.ComponentModel.Description("intelligent_telematics")]
            intelligentTelematics,
            [System.ComponentModel.Description("smart_witness")]
            smartWitness,
            [System.ComponentModel.Description("smart_drive")]
            smartDrive
        }

        public EProv Prov { get; private set; }

        /* End Enum 'prov' ------------------------------------------------------------- */
        [SqlName("prov_video_id")]
        public int ProvVideoId { get; private set; }

        [SqlName("prov_account_id")]
        public int ProvAccountId { get; private set; }

        [SqlName("camera_id")]
        public string CameraId { get; private set; }

        [SqlName("available_to_view")]
        public bool AvailableToView { get; private set; }

        [SqlName("video_url")]
        public string VideoUrl { get; private set; }

        [SqlName("alarm_type")]
        public string AlarmType { get; private set; }

        /// <summary>
        /// All GPS fields are nullable and are read with the N reader variants, so an event can
        /// carry no position at all.
        /// </summary>
        [SqlName("gps_t")]
        public DateTime? GpsT { get; private set; }

        [SqlName("gps_lat")]
        public decimal? GpsLat { get; private set; }

        [SqlName("gps_lon")]
        public decimal? GpsLon { get; private set; }

        [SqlName("gps_speed_km")]
        public int? GpsSpeedKm { get; private set; }

        [SqlName("gps_course")]
        public int? GpsCourse { get; private set; }

        /* Begin Enum 'ack_state' ------------------------------------------------------------- */

        [SqlName("ack_state")]
        public string _ackState { get { return AckState.GetEnumDescription(); } set { AckState = (EAckState)EnumExtension.Parse(typeof(EAckState), value); } }

        public enum EAckState
        {
            [System.ComponentModel.Description("new")]
            @new,
            [System.ComponentModel.Description("handled")]
            handled
        }

        public EAckState AckState { get; set; }

        /* End Enum 'ack_state' ------------------------------------------------------------- */
        [SqlName("ack_t_handled")]
        public DateTime? AckTHandled { get; set; }

        [SqlName("ack_user")]
        public int? AckUser { get; set; }

        /* Begin Enum 'ack_result' ------------------------------------------------------------- */

        [SqlName("ack_result")]
        public string _ackResult { get { if (!AckResult.HasValue) return null; return AckResult.Value.GetEnumDescription(); } set { if (string.IsNullOrEmpty(value)) AckResult = null; else AckResult = (EAckResult)EnumExtension.Parse(typeof(EAckResult), value); } }

        /// <summary>
        /// The member magor has the Description "major", so that is the text it is read from and
        /// written as.
        /// </summary>
        public enum EAckResult
        {
            [System.ComponentModel.Description("ignore")]
            ignore,
            [System.ComponentModel.Description("minor")]
            minor,
            [System.ComponentModel.Description("major")]
            magor
        }

        /// <summary>
        /// Null means no result; _ackResult above turns null into a null column value and reads
        /// both null and empty text back as null.
        /// </summary>
        public EAckResult? AckResult { get; set; }

        /* End Enum 'ack_result' ------------------------------------------------------------- */
        [SqlName("ack_comment")]
        public string AckComment { get; set; }

        [SqlName("media_cache_id")]
        public int? MediaCacheId { get; set; }

        /// <summary>
        /// The public constructor never sets Created or Updated, so they stay DateTime.MinValue
        /// until a row is read.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }


        /* ------------------------------------ API CODE ------------------------------------ */
        /// <summary>
        /// Provides a single debug string for the entire class.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            // Placeholders 0 to 25 match the object array by position, so a new field needs both a
            // placeholder and an array slot at the same index.
            return string.Format("[VideoEvent Id='{0}' CompCode='{1}' VehCode='{2}' VehRtid='{3}' MemCode='{4}' TStart='{5}' TEnd='{6}' Prov='{7}' ProvVideoId='{8}' ProvAccountId='{9}' CameraId='{10}' AvailableToView='{11}' VideoUrl='{12}' AlarmType='{13}' GpsT='{14}' GpsLat='{15}' GpsLon='{16}' GpsSpeedKm='{17}' GpsCourse='{18}' site='{19}' ackState='{20}' ackUser='{21}' ackResult='{22}' ackComment='{23}', actTHandled='{24}' MediaCacheId='{25}']", new object[] { Id, CompCode, VehCode, VehRtid, MemCode, TStart.MyDt(), TEnd.MyDt(), Prov, ProvVideoId, ProvAccountId, CameraId, AvailableToView, VideoUrl, AlarmType, GpsT.MyDt(), GpsLat, GpsLon, GpsSpeedKm, GpsCourse, Site, AckState, AckUser, AckResult, AckComment, AckTHandled.MyDt(), MediaCacheId });
        }

        /// <summary>
        /// Private Constructor for an instance based on the fields of the class.
        /// </summary>
        private VideoEvent(int id, string compCode, string vehCode, int vehRtid, int? memCode, DateTime tStart, DateTime? tEnd, string prov, int provVideoId, int provAccountId, string cameraId, bool availableToView, string videoUrl, string alarmType, DateTime? gpsT, decimal? gpsLat, decimal? gpsLon, int? gpsSpeedKm, int? gpsCourse, DateTime created, DateTime updated, int site, string ackState, int? ackUser, string ackResult, string ackComment, DateTime? ackTHandled, int? mediaCacheId)
        {
            // Reached only from SelectList; the enum columns arrive as text and go through _prov,
            // _ackState and _ackResult to be parsed.
            Id = id;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            MemCode = memCode;
            TStart = tStart;
            TEnd = tEnd;
            _prov = prov;
            ProvVideoId = provVideoId;
            ProvAccountId = provAccountId;
            CameraId = cameraId;
            AvailableToView = availableToView;
            VideoUrl = videoUrl;
            AlarmType = alarmType;
            GpsT = gpsT;
            GpsLat = gpsLat;
            GpsLon = gpsLon;
            GpsSpeedKm = gpsSpeedKm;
            GpsCourse = gpsCourse;
            Created = created;
            Updated = updated;
            Site = site;
            _ackState = ackState;
            AckUser = ackUser;
            _ackResult = ackResult;
            AckComment = ackComment;
            AckTHandled = ackTHandled;
            MediaCacheId = mediaCacheId;
        }

        /// <summary>
        /// Constructor for a new instance.
        /// </summary>
        public VideoEvent(string compCode, string vehCode, int vehRtid, int? memCode, DateTime tStart, DateTime? tEnd, EProv prov, int provVideoId, int provAccountId, string cameraId, bool availableToView, string videoUrl, string alarmType, DateTime? gpsT, decimal? gpsLat, decimal? gpsLon, int? gpsSpeedKm, int? gpsCourse, int site, EAckState ackState, int? ackUser, EAckResult? ackResult, string ackComment, DateTime? ackTHandled, int? mediaCacheId)
        {
            // Id, Created and Updated are not assigned, so Id stays 0 until Insert fills it.
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            MemCode = memCode;
            TStart = tStart;
            TEnd = tEnd;
            Prov = prov;
            ProvVideoId = provVideoId;
            ProvAccountId = provAccountId;
            CameraId = cameraId;
            AvailableToView = availableToView;
            VideoUrl = videoUrl;
            AlarmType = alarmType;
            GpsT = gpsT;
            GpsLat = gpsLat;
            GpsLon = gpsLon;
            GpsSpeedKm = gpsSpeedKm;
            GpsCourse = gpsCourse;
            Site = site;
            AckState = ackState;
            AckUser = ackUser;
            AckResult = ackResult;
            AckComment = ackComment;
            AckTHandled = ackTHandled;
            MediaCacheId = mediaCacheId;
        }

        /// <summary>
        /// Updates all non-primary-key table columns on the current object to the relevant database record.
        /// </summary>
        public string Update(ISql sql)
        {
            // SqlAtt builds the statement from this object's attributed properties, and the text
            // is returned after it runs.
            string cmd = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(cmd);
            return cmd;
        }

        /// <summary>
		/// Inserts a new record into the database based on the current object and populates &apos;Id&apos; with the primary key.
		/// </summary>
        public string Insert(ISql sql)
        {
            // The insert option here is always None; the auto-increment value from the ISql is
            // narrowed to Int32 and stored in Id.
            string cmd = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
            sql.ExecNon(cmd);
            this.Id = (Int32)sql.LastInsertID;
            return cmd;
        }

        /// <summary>
		/// Selects a record from the database based on the Id supplied.
		/// </summary>
        public static VideoEvent Select(ISql sql, Int32 id)
        {
            // id is an int, so the text holds only digits: id 15 gives "id = 15", and the matching
            // row, if there is one, comes back as the first list element.
            string where = "id = " + id.ToString();
            var ret = SelectList(sql, where);
            if (ret.Count == 0)
                return null;
            return ret[0];
        }

        /// <summary>
        /// Selects all the records within the database for this type.
        /// </summary>
        public static List<VideoEvent> SelectList(ISql sql, string where = null)
        {
            List<VideoEvent> ret = new List<VideoEvent>();
            // The 28 columns are listed in the order of the private constructor's parameters,
            // which is not the order the properties are declared in; site, for example, comes near
            // the end here.
            string query = "SELECT id, comp_code, veh_code, veh_rtid, mem_code, t_start, t_end, prov, prov_video_id, prov_account_id, camera_id, available_to_view, video_url, alarm_type, gps_t, gps_lat, gps_lon, gps_speed_km, gps_course, created, updated, site, ack_state, ack_user, ack_result, ack_comment, ack_t_handled, media_cache_id FROM video_event";

            // where is appended verbatim; null or empty returns every row.
            if (!string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            int n = 0;
            using (var r = sql.Exec(query))
                while (r.Read())
                {
                    // n restarts at 0 for each row, and C# evaluates arguments left to right, so
                    // the n++ calls hand out ordinals 0 through 27 in call order.
                    n = 0;
                    // The N reader variants pair with the nullable parameters, including
                    // GetStringN for ack_result and ack_comment, so changing whether a column is
                    // nullable means changing its reader call too.
                    VideoEvent rec = new VideoEvent(r.GetInt32(n++), r.GetString(n++), r.GetString(n++), r.GetInt32(n++), r.GetInt32N(n++), r.GetDateTime(n++), r.GetDateTimeN(n++), r.GetString(n++), r.GetInt32(n++), r.GetInt32(n++), r.GetString(n++), r.GetBoolean(n++), r.GetString(n++), r.GetString(n++), r.GetDateTimeN(n++), r.GetDecimalN(n++),
                        r.GetDecimalN(n++), r.GetInt32N(n++), r.GetInt32N(n++), r.GetDateTime(n++), r.GetDateTime(n++), r.GetInt32(n++), r.GetString(n++), r.GetInt32N(n++), r.GetStringN(n++), r.GetStringN(n++), r.GetDateTimeN(n++), r.GetInt32N(n++));
                    ret.Add(rec);
                }

            // An empty list, never null, is returned when nothing matches, and Select relies on
            // this when it checks Count.
            return ret;

        }
    }
}
