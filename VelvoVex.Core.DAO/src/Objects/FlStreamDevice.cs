using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects{
	/// <summary>
	/// fl_stream_device
	/// </summary>
	[SqlName("fl_stream_device", false)]
	public class FlStreamDevice: IDbCrud{
		
		[SqlName("id", true)]
		public int Id{get; private set;}
		
		/// <summary>
		/// Unlike the audit records, data fields here have public setters, so a loaded device can
		/// be changed and written back with Update.
		/// </summary>
		[SqlName("code", false)]
		public string Code{get; set;}
		
		[SqlName("description", false)]
		public string Description{get; set;}
		
		[SqlName("vendor", false)]
		public string Vendor{get; set;}
		
		/// <summary>
		/// Stream flags are non-nullable here and are read with GetBoolean.
		/// </summary>
		[SqlName("s_gps", false)]
		public bool SGps{get; set;}
		
		[SqlName("s_can", false)]
		public bool SCan{get; set;}
		
		[SqlName("s_trips", false)]
		public bool STrips{get; set;}
		
		[SqlName("s_tacho_drivers", false)]
		public bool STachoDrivers{get; set;}
		
		[SqlName("s_tacho_modes", false)]
		public bool STachoModes{get; set;}
		
		[SqlName("s_tacho_dds", false)]
		public bool STachoDds{get; set;}
		
		[SqlName("s_tacho_rd", false)]
		public bool STachoRd{get; set;}
		
		[SqlName("s_wtd", false)]
		public bool SWtd{get; set;}
		
		/// <summary>
		/// The public constructor sets neither Created nor Updated, so both stay default until the
		/// row is loaded. ToString leaves them out.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created{get; private set;}
		
		[SqlName("updated", false, true, false, true)]
		public DateTime Updated{get; private set;}
		
		/// <summary>
		/// Debug helper
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString() {
			return string.Format("[FlStreamDevice Id='{0}' Code='{1}' Description='{2}' Vendor='{3}' SGps='{4}' SCan='{5}' STrips='{6}' STachoDrivers='{7}' STachoModes='{8}' STachoDds='{9}' STachoRd='{10}' SWtd='{11}' ]", Id, Code, Description, Vendor, SGps, SCan, STrips, STachoDrivers, STachoModes, STachoDds, STachoRd, SWtd);
		}
		
		/// <summary>
		/// Debug helper
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return string.Format("[PK Id='{0}' ]", Id);
		}
		
		[DebuggerStepThrough]
		public FlStreamDevice(string code, string description, string vendor, bool sGps, bool sCan, bool sTrips, bool sTachoDrivers, bool sTachoModes, bool sTachoDds, bool sTachoRd, bool sWtd) {
			this.Code	= code;/* v */
			this.Description	= description;/* v */
			this.Vendor	= vendor;/* v */
			this.SGps	= sGps;/* b */
			this.SCan	= sCan;/* b */
			this.STrips	= sTrips;/* b */
			this.STachoDrivers	= sTachoDrivers;/* b */
			this.STachoModes	= sTachoModes;/* b */
			this.STachoDds	= sTachoDds;/* b */
			this.STachoRd	= sTachoRd;/* b */
			this.SWtd	= sWtd;/* b */
		}
		
		//Private and fully parametrized constructor, used by Factory methods
		[DebuggerStepThrough]
		FlStreamDevice(int id, string code, string description, string vendor, bool sGps, bool sCan, bool sTrips, bool sTachoDrivers, bool sTachoModes, bool sTachoDds, bool sTachoRd, bool sWtd, DateTime created, DateTime updated){
			this.Id	= id;
			this.Code	= code;
			this.Description	= description;
			this.Vendor	= vendor;
			this.SGps	= sGps;
			this.SCan	= sCan;
			this.STrips	= sTrips;
			this.STachoDrivers	= sTachoDrivers;
			this.STachoModes	= sTachoModes;
			this.STachoDds	= sTachoDds;
			this.STachoRd	= sTachoRd;
			this.SWtd	= sWtd;
			this.Created	= created;
			this.Updated	= updated;
		}
		
		/// <summary>
		/// UPDATE: On this table
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql){
			string q_storage_update	= SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q_storage_update);
			return q_storage_update;
		}
	
		/// <summary>
		/// INSERT: without primary key, on this table
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql){
			string q_this_insert	= SqlAtt.GetInsertQuery(this);
			sql.ExecNon(q_this_insert);
			// Id comes from the id of the insert just run through the same sql. Before Insert it
			// is 0.
			this.Id	= (int)sql.LastInsertID;
			return q_this_insert;
		}
		
		/// <summary>
		/// Factory builder from data reader. Needs fields in the same order as constructor.
		/// </summary>
		[DebuggerStepThrough]
		public static FlStreamDevice Select(ISql sql, int id) {
			string where	= "id = " + sql.Esc(id);
	
			List<FlStreamDevice> list	= SelectList(sql, where);
			// Returns null when no device has this id.
			if (list.Count == 0) return null;//Not found			
			return list[0];
		}
	
		/// <summary>
		/// Factory builder from data reader. Needs fields in the same order as constructor.
		/// </summary>
		[DebuggerStepThrough]
		public static List<FlStreamDevice> SelectList(ISql sql, string where = null){
			List<FlStreamDevice> list	= new List<FlStreamDevice>();			
	
			// Column order must match the private constructor's parameters, with the flags and
			// then the two timestamps last.
			string q	= "SELECT id, code, description, vendor, s_gps, s_can, s_trips, s_tacho_drivers, s_tacho_modes, s_tacho_dds, s_tacho_rd, s_wtd, created, updated FROM fl_stream_device";
			// The filter is raw SQL, so callers must escape values in it, as Select does.
			if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;		
	
			int c	= 0;
			using(IRtMySqlDataReader r = sql.Exec(q)) {
				while(r.Read()) {c = 0;
					FlStreamDevice item = new FlStreamDevice(r.GetInt32(c++), r.GetString(c++), r.GetString(c++), r.GetString(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetDateTime(c++), r.GetDateTime(c++));
					list.Add(item);
				}
			}
			return list;
		}
		
		/// <summary>
		/// Insert in lots up to the maximum query length, and possibly flush rest.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<FlStreamDevice> items, bool includePrimaryKey = false) {
			// Nothing is sent for an empty sequence.
			if (items.Count() == 0)	return;//Just in case, to protect the q.Length = 0 and q.Clear() 
			// 1047552 = 1023 × 1024. The check follows each appended row, so a batch can exceed it
			// by one row, and it counts chars, not bytes.
			const int MAX_QUERY_LENGTH = 1047552;//Query length in memory that triggers a flush
			
			StringBuilder q = new StringBuilder();
			foreach(var i in items) {
				// Each batch opens with the header, so every flush is a complete INSERT. Resetting
				// Length below restarts that.
				if (q.Length == 0)	q.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey));
				else				q.Append(", ");
				q.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));
				
				//Query flush
				if (q.Length > MAX_QUERY_LENGTH) {
					sqlPar.ExecNon(q);
					q.Length = 0;//Clear builder
				}
			}
			
			//Flush remain
			if (q.Length > 0) sqlPar.ExecNon(q);
		}		
		
	}
}
