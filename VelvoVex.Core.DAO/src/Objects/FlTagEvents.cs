/*
 * Maps rows of fl_tag_events, each holding a time, master vehicle fields, optional slave vehicle
 * fields, an event value of hookup or drop, a position, place text and an optional speed. New
 * events are built with the long public constructor and stored with Insert, which then copies the
 * connection's last insert id into RecId. SelectList reads rows by column position into the
 * private constructor, and Select fetches one row by RecId. Nullable columns are held in nullable
 * properties or strings and read with the N-suffixed reader calls.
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
    [SqlName("fl_tag_events")]
	public class FlTagEvents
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
        /// The description text is what the event column holds through _event; here each name and
        /// text are the same. default(EEvent) is hookup, the member with value 0.
        /// </summary>
        public enum EEvent
        {
            [System.ComponentModel.Description("hookup")]hookup, 
            [System.ComponentModel.Description("drop")]drop
        }
		/// <summary>
		/// Column form of Event: the getter gives the description of Event, the setter parses text
		/// into Event, so both always describe the same value.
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
		[SqlName("lat", false, true)]
		public decimal Lat { get; private set; }
		[SqlName("lon", false, true)]
		public decimal Lon { get; private set; }
		[SqlName("post_code", false, true)]
		public string PostCode { get; private set; }
		[SqlName("town", false, true)]
		public string Town { get; private set; }
		[SqlName("speed_km_h", false, true)]
		public decimal? SpeedKmH { get; private set; }
		 
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[FlTagEvents RecId='{0}' T='{1}' MasterVehRtid='{2}' MasterCompCode='{3}' MasterVehCode='{4}' SlaveVehTag='{5}' SlaveVehRtid='{6}' SlaveCompCode='{7}' SlaveVehCode='{8}' Event='{9}' Lat='{10}' Lon='{11}' PostCode='{12}' Town='{13}' SpeedKmH='{14}' ]",
                RecId, T.MyDt(), MasterVehRtid, MasterCompCode, MasterVehCode, SlaveVehTag, SlaveVehRtid, SlaveCompCode, SlaveVehCode, Event, Lat, Lon, PostCode, Town, SpeedKmH);
        }
        
        /// <summary>
        /// Leaves every property at its default, so Event reads as hookup and T as
        /// DateTime.MinValue.
        /// </summary>
        public FlTagEvents()
        {
		}
		
        /// <summary>
        /// Only RecId is set; every other property keeps its default value.
        /// </summary>
        public FlTagEvents(int recId)
        {
            this.RecId = recId;
		}
		
        /// <summary>
        /// For new events: RecId stays 0 until Insert assigns it. The parameter named dropEvent
        /// accepts either event value, hookup or drop.
        /// </summary>
        public FlTagEvents(DateTime t, int masterVehRtid, string masterCompCode, string masterVehCode, int? slaveVehTag, int? slaveVehRtid, string slaveCompCode, string slaveVehCode, EEvent dropEvent, decimal lat, decimal lon, string postCode, string town, decimal? speedKmH)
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
            this.Lat = lat;
            this.Lon = lon;
            this.PostCode = postCode;
            this.Town = town;
            this.SpeedKmH = speedKmH;
		}
            
        /// <summary>
        /// Used by SelectList; the event column arrives as text and is parsed through the _event
        /// setter.
        /// </summary>
        private FlTagEvents(int recId, DateTime t, int masterVehRtid, string masterCompCode, string masterVehCode, int? slaveVehTag, int? slaveVehRtid, string slaveCompCode, string slaveVehCode, string dropEvent, decimal lat, decimal lon, string postCode, string town, decimal? speedKmH)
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
            this._event = dropEvent;
            this.Lat = lat;
            this.Lon = lon;
            this.PostCode = postCode;
            this.Town = town;
            this.SpeedKmH = speedKmH;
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
			// throws the object keeps its previous RecId.
			string query = SqlAtt.GetInsertQuery(this, false);
			sql.ExecNon(query);
			RecId = (int) sql.LastInsertID;
			return query;
		}
        
		public static FlTagEvents Select(ISql sql, int recId)
		{
			// recId is an int, so it is joined into the WHERE text directly without Esc.
			var where = "rec_id = " + recId;
			var items = SelectList(sql, where);
			// Null when no row has this id; otherwise the first row read.
			if (items.Count == 0) return null;
			return items[0];
		}
		
		public static List<FlTagEvents> SelectList(ISql sql, string where = null)
		{
			var items = new List<FlTagEvents>();
			var query = "SELECT rec_id, t, master_veh_rtid, master_comp_code, master_veh_code, slave_veh_tag, slave_veh_rtid, slave_comp_code, slave_veh_code, event, lat, lon, post_code, town, speed_km_h FROM fl_tag_events";
			// The where text is appended unchanged, so callers must escape values themselves; null
			// or empty reads all rows.
			if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			int n = 0;
			using (var rs = sql.Exec(query))
			{
				while (rs.Read())
				{
		            // n restarts at 0 per row. The fifteen reads follow the SELECT list in order,
		            // with the N-suffixed calls on the columns that may be null, and event read as
		            // plain text for the _event setter.
		            n = 0;
		            var item = new FlTagEvents(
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
                        ,rs.GetDecimal(n++)
                        ,rs.GetDecimal(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetStringN(n++)
                        ,rs.GetDecimalN(n++)
		            );
		            items.Add(item);
				}
			}
			return items;
		}
	}
}
#pragma warning restore 1591
