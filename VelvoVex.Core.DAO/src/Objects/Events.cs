/*
 * Maps rows of the events table to objects and reads and writes them through an ISql connection.
 * rec_id comes from the database: new events are built without it, and Insert omits the key column
 * and then copies the connection's last insert ID into RecId, so the instance afterwards carries
 * its database key. Reads go through SelectList with positional column access; Select narrows it
 * to one rec_id.
 */
using System;
using System.Collections.Generic;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("events")]
	public class Events
	{
		/// <summary>
		/// Set only by the recId constructor, the private read constructor or Insert; the public
		/// full constructor leaves it at 0.
		/// </summary>
		[SqlName("rec_id", PrimaryKey: true)]
		public int RecId{ get; private set;} 
		
		[SqlName("t")]
		public DateTime T{ get; private set;} 
		
		[SqlName("comp_code")]
		public string CompCode{ get; private set;} 
		
		[SqlName("rr_comp_letter")]
		public string RrCompLetter{ get; private set;} 
		
		[SqlName("rr_job_code")]
		public string RrJobCode{ get; private set;} 
		
		[SqlName("veh_rtid")]
		public int? VehRtid{ get; private set;} 
		
		[SqlName("veh_code")]
		public string VehCode{ get; private set;} 
		
		[SqlName("mem_code")]
		public int? MemCode{ get; private set;} 
		
		[SqlName("site")]
		public int? Site{ get; private set;} 
		
		[SqlName("service")]
		public string Service{ get; private set;} 
		
		[SqlName("event_code")]
		public int? EventCode{ get; private set;} 
		
		[SqlName("event_text")]
		public string EventText{ get; private set;} 
		
		[SqlName("extra_detail")]
		public string ExtraDetail{ get; private set;} 
		
		[SqlName("lat")]
		public double? Lat{ get; private set;} 
		
		[SqlName("lon")]
		public double? Lon{ get; private set;} 
		
		[SqlName("orig_id")]
		public long? OrigId{ get; private set;} 
		
		/// <summary>
		/// Filled only when reading rows; instances built with the public constructors keep the
		/// default DateTime.
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created{ get; private set;} 
		
		[SqlName("style")]
		public string Style{ get; private set;} 
		
		[SqlName("url")]
		public string Url{ get; private set;} 
		
		public override string ToString()
		{
			return $"[Events RecId='{RecId}' T='{T.MyDt()}' CompCode='{CompCode}' RrCompLetter='{RrCompLetter}' RrJobCode='{RrJobCode}' VehRtid='{VehRtid}' VehCode='{VehCode}' MemCode='{MemCode}' Site='{Site}' Service='{Service}' EventCode='{EventCode}' EventText='{EventText}' ExtraDetail='{ExtraDetail}' Lat='{Lat}' Lon='{Lon}' OrigId='{OrigId}' Style='{Style}' Url='{Url}' ]";
		}
		
		public Events() {
		}
		
		/// <summary>
		/// Sets only the key; every other property keeps its default value.
		/// </summary>
		public Events(int recId) {
			RecId = recId;
		}
		
		/// <summary>
		/// For new events: takes every column except rec_id and created.
		/// </summary>
		public Events(DateTime t, string compCode, string rrCompLetter, string rrJobCode, int? vehRtid, string vehCode, int? memCode, int? site, string service, int? eventCode, string eventText, string extraDetail, double? lat, double? lon, long? origId, string style, string url) {
			T = t;
			CompCode = compCode;
			RrCompLetter = rrCompLetter;
			RrJobCode = rrJobCode;
			VehRtid = vehRtid;
			VehCode = vehCode;
			MemCode = memCode;
			Site = site;
			Service = service;
			EventCode = eventCode;
			EventText = eventText;
			ExtraDetail = extraDetail;
			Lat = lat;
			Lon = lon;
			OrigId = origId;
			Style = style;
			Url = url;		}
		
		private Events(int recId, DateTime t, string compCode, string rrCompLetter, string rrJobCode, int? vehRtid, string vehCode, int? memCode, int? site, string service, int? eventCode, string eventText, string extraDetail, double? lat, double? lon, long? origId, DateTime created, string style, string url) {
			RecId = recId;
			T = t;
			CompCode = compCode;
			RrCompLetter = rrCompLetter;
			RrJobCode = rrJobCode;
			VehRtid = vehRtid;
			VehCode = vehCode;
			MemCode = memCode;
			Site = site;
			Service = service;
			EventCode = eventCode;
			EventText = eventText;
			ExtraDetail = extraDetail;
			Lat = lat;
			Lon = lon;
			OrigId = origId;
			Created = created;
			Style = style;
			Url = url;		}
		
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		
		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false);
			sql.ExecNon(query);
			// LastInsertID is read right after the insert runs on the same sql object and is cast
			// to int to match the RecId property.
			RecId = (int)sql.LastInsertID;
			return query;
		}
		
		public static Events Select(ISql sql, int id)
		{
			// id is an int, so it is formatted straight into the clause without sql.Esc; no
			// matching row gives null.
			var where = $"rec_id = {id}";
			var list = SelectList(sql, where);
			if(list.Count == 0) return null;
			return list[0];
		}

		public static List<Events> SelectList(ISql sql, string where = null)
		{
			List<Events> res = new List<Events>();
			string query = "SELECT rec_id, t, comp_code, rr_comp_letter, rr_job_code, veh_rtid, veh_code, mem_code, site, service, event_code, event_text, extra_detail, lat, lon, orig_id, created, style, url FROM events";
			if(!string.IsNullOrEmpty(where)) query += " WHERE " + where;
			// OPTIMIZATION - FieldIndexer https://stackoverflow.com/questions/16366394/idatareader-getordinal-for-named-columns-fails-without-try-catch
			// Using manual method to avoid overhead of GetOrdinal, which isn't resilient to missing fields
			using(var dr = sql.Exec(query))
			{
				while(dr.Read())
				{
					// Ordinals 0 to 18 follow the SELECT column list and the private constructor's
					// parameter order, so all three must change together. The N getters allow
					// NULL; comp_code, service, event_text and extra_detail use the non-nullable
					// string reader.
					Events events = new Events
					(
						dr.GetInt32(0),
						dr.GetDateTime(1),
						dr.GetString(2),
						dr.GetStringN(3),
						dr.GetStringN(4),
						dr.GetInt32N(5),
						dr.GetStringN(6),
						dr.GetInt32N(7),
						dr.GetInt32N(8),
						dr.GetString(9),
						dr.GetInt32N(10),
						dr.GetString(11),
						dr.GetString(12),
						dr.GetDoubleN(13),
						dr.GetDoubleN(14),
						dr.GetInt64N(15),
						dr.GetDateTime(16),
						dr.GetStringN(17),
						dr.GetStringN(18)
					);
					res.Add(events);
				}
			}
			// An empty result gives an empty list, never null.
			return res;
		}
	}
}
