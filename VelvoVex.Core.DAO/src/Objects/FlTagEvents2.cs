/*
 * Maps rows of fl_tag_events_2, each holding a time, master vehicle fields, optional slave vehicle
 * fields, an event value of hookup or drop, an optional speed, a position, several optional place
 * texts and an optional geofence flag. A new event comes from the public constructor without an
 * id; Insert writes it and copies the connection's last insert id into RecId. SelectList runs one
 * SELECT and hands each row, read by column position, to the private constructor, and Select wraps
 * it to fetch a single row by RecId. Nullable columns map to nullable properties or strings read
 * with N-suffixed reader calls.
 */
#pragma warning disable 1591

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("fl_tag_events_2")]
	public class FlTagEvents2
	{
		[SqlName("rec_id", true, true)]
		public int RecId { get; private set; }
		[SqlName("t", false, true)]
		public DateTime T { get; private set; }
		[SqlName("master_veh_rtid", false, true)]
		public int MasterVehRtid { get; private set; }
		[SqlName("master_comp_code", false, true)]
		public string MasterCompCode { get; private set; }
		[SqlName("master_veh_code", false, true)]
		public string MasterVehCode { get; private set; }
		[SqlName("slave_veh_tag", false, true)]
		public int? SlaveVehTag { get; private set; }
		[SqlName("slave_veh_rtid", false, true)]
		public int? SlaveVehRtid { get; private set; }
		[SqlName("slave_comp_code", false, true)]
		public string SlaveCompCode { get; private set; }
		[SqlName("slave_veh_code", false, true)]
		public string SlaveVehCode { get; private set; }
        /// <summary>
        /// Each member's description is the text stored in the event column; names and texts are
        /// identical. default(EEvent) is hookup, the member with value 0, so an object with no
        /// event set reads as hookup.
        /// </summary>
        public enum EEvent
        {
            [System.ComponentModel.Description("hookup")]hookup, 
            [System.ComponentModel.Description("drop")]drop
        }
		/// <summary>
		/// Column form of Event: the getter returns Event's description and the setter parses
		/// column text into Event, keeping the two in step.
		/// </summary>
		[SqlName("event", false, true)]
		public string _event
		{
			get
			{
				return Event.GetEnumDescription();
			}
			set
			{
				this.Event = (EEvent) EnumExtension.Parse(typeof(EEvent), value);
			}
		}
		public EEvent Event { get; private set; }
		[SqlName("speed_km_h", false, true)]
		public decimal? SpeedKmH { get; private set; }
		[SqlName("lat", false, true)]
		public decimal Lat { get; private set; }
		[SqlName("lon", false, true)]
		public decimal Lon { get; private set; }
		[SqlName("short_description", false, true)]
		public string ShortDescription { get; private set; }
		[SqlName("admin_area", false, true)]
		public string AdminArea { get; private set; }
		[SqlName("country_code", false, true)]
		public string CountryCode { get; private set; }
		[SqlName("postal_district", false, true)]
		public string PostalDistrict { get; private set; }
		/// <summary>
		/// Nullable, so a NULL within_geofence column reads back as null rather than false.
		/// </summary>
		[SqlName("within_geofence", false, true)]
		public bool? WithinGeofence { get; private set; }
		 
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[FlTagEvents2 RecId='{0}' T='{1}' MasterVehRtid='{2}' MasterCompCode='{3}' MasterVehCode='{4}' SlaveVehTag='{5}' SlaveVehRtid='{6}' SlaveCompCode='{7}' SlaveVehCode='{8}' Event='{9}' SpeedKmH='{10}' Lat='{11}' Lon='{12}' ShortDescription='{13}' AdminArea='{14}' CountryCode='{15}' PostalDistrict='{16}' WithinGeofence='{17}' ]",
                RecId, T.MyDt(), MasterVehRtid, MasterCompCode, MasterVehCode, SlaveVehTag, SlaveVehRtid, SlaveCompCode, SlaveVehCode, Event, SpeedKmH, Lat, Lon, ShortDescription, AdminArea, CountryCode, PostalDistrict, WithinGeofence);
        }
        
        /// <summary>
        /// All properties keep their defaults: RecId 0, T DateTime.MinValue, Event hookup.
        /// </summary>
        public FlTagEvents2()
        {
		}
		
        /// <summary>
        /// Sets only RecId; every other property stays at its default value.
        /// </summary>
        public FlTagEvents2(int recId)
        {
            this.RecId = recId;
		}
            
        /// <summary>
        /// Used by SelectList. Parameter order follows the SELECT list exactly, with speedKmH right
        /// after the event text and before lat, so reordering either one breaks the positional
        /// reads.
        /// </summary>
        private FlTagEvents2(int recId, DateTime t, int masterVehRtid, string masterCompCode, string masterVehCode, int? slaveVehTag, int? slaveVehRtid, string slaveCompCode, string slaveVehCode, string dropEvent, decimal? speedKmH, decimal lat, decimal lon, string shortDescription, string adminArea, string countryCode, string postalDistrict, bool? withinGeofence)
        {
            this.RecId = recId;
            this.T = t;
            this.MasterVehRtid = masterVehRtid;
            this.MasterCompCode = masterCompCode;
            this.MasterVehCode = masterVehCode;
            this.SlaveVehTag = slaveVehTag;
            this.SlaveVehRtid = slaveVehRtid;
            this.SlaveCompCode = slaveCompCode;
            this.SlaveVehCode = slaveVehCode;
            // Goes through the _event setter so the column text is parsed into the Event enum.
            this._event = dropEvent;
            this.SpeedKmH = speedKmH;
            this.Lat = lat;
            this.Lon = lon;
            this.ShortDescription = shortDescription;
            this.AdminArea = adminArea;
            this.CountryCode = countryCode;
            this.PostalDistrict = postalDistrict;
            this.WithinGeofence = withinGeofence;
		}
    
        /// <summary>
        /// Builds a new event with no RecId; it stays 0 until Insert fills it. Parameters follow
        /// the same order as the private constructor without recId, and dropEvent takes either
        /// hookup or drop.
        /// </summary>
        public FlTagEvents2(DateTime t, int masterVehRtid, string masterCompCode, string masterVehCode, int? slaveVehTag, int? slaveVehRtid, string slaveCompCode, string slaveVehCode, EEvent dropEvent, decimal? speedKmH, decimal lat, decimal lon, string shortDescription, string adminArea, string countryCode, string postalDistrict, bool? withinGeofence)
        {
            this.T = t;
            this.MasterVehRtid = masterVehRtid;
            this.MasterCompCode = masterCompCode;
            this.MasterVehCode = masterVehCode;
            this.SlaveVehTag = slaveVehTag;
            this.SlaveVehRtid = slaveVehRtid;
            this.SlaveCompCode = slaveCompCode;
            this.SlaveVehCode = slaveVehCode;
            this.Event = dropEvent;
            this.SpeedKmH = speedKmH;
            this.Lat = lat;
            this.Lon = lon;
            this.ShortDescription = shortDescription;
            this.AdminArea = adminArea;
            this.CountryCode = countryCode;
            this.PostalDistrict = postalDistrict;
            this.WithinGeofence = withinGeofence;
		}
            
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql)
		{
			// RecId is copied from sql.LastInsertID only after ExecNon returns, so if ExecNon
			// throws RecId keeps its old value.
			string query = SqlAtt.GetInsertQuery(this, false);
			sql.ExecNon(query);
			RecId = (int) sql.LastInsertID;
			return query;
		}
        
		public static FlTagEvents2 Select(ISql sql, int recId)
		{
			// recId is an int and is joined into the WHERE text directly without Esc.
			var where = "rec_id = " + recId;
			var items = SelectList(sql, where);
			// Null when no row has this id; otherwise the first row the reader returns.
			if (items.Count == 0) return null;
			return items[0];
		}
		
		public static List<FlTagEvents2> SelectList(ISql sql, string where = null)
		{
			var items = new List<FlTagEvents2>();
			var query = "SELECT rec_id, t, master_veh_rtid, master_comp_code, master_veh_code, slave_veh_tag, slave_veh_rtid, slave_comp_code, slave_veh_code, event, speed_km_h, lat, lon, short_description, admin_area, country_code, postal_district, within_geofence FROM fl_tag_events_2";
			// The where text is appended unchanged, so any values in it must be escaped by the
			// caller; null or empty reads the whole table.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			int n = 0;
			using (var rs = sql.Exec(query))
			{
				while (rs.Read())
				{
		            // n restarts at 0 for each row; the eighteen reads must match the SELECT
		            // column order, using N-suffixed calls for nullable columns, GetBooleanN for
		            // within_geofence and plain GetString for event.
		            n = 0;
		            var item = new FlTagEvents2(
                         rs.GetInt32(n++)
                        ,rs.GetDateTime(n++)
                        ,rs.GetInt32(n++)
                        ,rs.GetString(n++)
                        ,rs.GetString(n++)
                        ,rs.GetInt32N(n++)
                        ,rs.GetInt32N(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetString(n++)
                        ,rs.GetDecimalN(n++)
                        ,rs.GetDecimal(n++)
                        ,rs.GetDecimal(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetBooleanN(n++)
		            );
		            items.Add(item);
				}
			}
			return items;
		}
	}
}
#pragma warning restore 1591
