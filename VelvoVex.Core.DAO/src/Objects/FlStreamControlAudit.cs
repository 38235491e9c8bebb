/*
 * Maps rows of the fl_stream_control_audit table to objects and writes objects back to that table.
 * The public constructor builds a new record without AuditId or T, and Insert runs the SQL that
 * SqlAtt generates from the SqlName attributes and then stores the generated key. SelectList
 * builds a SELECT with a fixed column order and reads each row by position into the private
 * constructor. Select narrows that query to one audit_id. BulkInsert joins many rows into
 * multi-row INSERT statements. Dml is kept as an enum and reaches the column through the _dml
 * string property.
 */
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
	/// fl_stream_control_audit
	/// </summary>
	[SqlName("fl_stream_control_audit", false)]
	public class FlStreamControlAudit: IDbCrud{
		
		/// <summary>
		/// Only the private reader constructor and Insert assign this key, so an object made with
		/// the public constructor holds 0 until Insert has run.
		/// </summary>
		[SqlName("audit_id", true)]
		public int AuditId{get; private set;}
		
		/// <summary>
		/// The public constructor never sets T, so it stays default(DateTime) on new objects and
		/// gets a value only when a row is read back through SelectList.
		/// </summary>
		[SqlName("t", false, true, false, true)]
		public DateTime T{get; private set;}
		
		/// <summary>
		/// This string property is the one mapped to the dml column. The getter returns the
		/// Description text of Dml, so EDml.update gives "update". The setter parses column text
		/// back into the enum through EnumExtension.Parse.
		/// </summary>
		[SqlName("dml", false)]
		public string _dml {
			get{return Dml.GetEnumDescription();}
			set{this.Dml	= (EDml)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EDml), value);}
		}
		
		/// <summary>
		/// Each Description text equals its member name, and this is the text _dml writes to and
		/// reads from the column.
		/// </summary>
		public enum EDml {
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete
		};
		public EDml Dml {get; private set;}
		
		[SqlName("veh_rtid", false)]
		public int VehRtid{get; private set;}
		
		[SqlName("comp_code", false)]
		public string CompCode{get; private set;}
		
		[SqlName("veh_code", false)]
		public string VehCode{get; private set;}
		
		[SqlName("s_gps", false)]
		public int? SGps{get; private set;}
		
		[SqlName("s_can", false)]
		public int? SCan{get; private set;}
		
		[SqlName("s_trips", false)]
		public int? STrips{get; private set;}
		
		[SqlName("s_tacho_drivers", false)]
		public int? STachoDrivers{get; private set;}
		
		[SqlName("s_tacho_modes", false)]
		public int? STachoModes{get; private set;}
		
		[SqlName("s_tacho_dds", false)]
		public int? STachoDds{get; private set;}
		
		[SqlName("s_tacho_rd", false)]
		public int? STachoRd{get; private set;}
		
		[SqlName("s_wtd", false)]
		public int? SWtd{get; private set;}
		
		[SqlName("mysq_user", false)]
		public string MysqUser{get; private set;}
		
		/// <summary>
		/// Debug helper
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString() {
			// Prints every mapped value except T.
			return string.Format("[FlStreamControlAudit AuditId='{0}' Dml='{1}' VehRtid='{2}' CompCode='{3}' VehCode='{4}' SGps='{5}' SCan='{6}' STrips='{7}' STachoDrivers='{8}' STachoModes='{9}' STachoDds='{10}' STachoRd='{11}' SWtd='{12}' MysqUser='{13}' ]", AuditId, Dml, VehRtid, CompCode, VehCode, SGps, SCan, STrips, STachoDrivers, STachoModes, STachoDds, STachoRd, SWtd, MysqUser);
		}
		
		/// <summary>
		/// Debug helper
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return string.Format("[PK AuditId='{0}' ]", AuditId);
		}
		
		/// <summary>
		/// Sets every caller-supplied column but leaves AuditId and T unassigned, because Insert
		/// and the reader supply those.
		/// </summary>
		[DebuggerStepThrough]
		public FlStreamControlAudit(EDml dml, int vehRtid, string compCode, string vehCode, int? sGps, int? sCan, int? sTrips, int? sTachoDrivers, int? sTachoModes, int? sTachoDds, int? sTachoRd, int? sWtd, string mysqUser) {
			this.Dml	= dml;/* dml */
			this.VehRtid	= vehRtid;/* i */
			this.CompCode	= compCode;/* v */
			this.VehCode	= vehCode;/* v */
			this.SGps	= sGps;/* i */
			this.SCan	= sCan;/* i */
			this.STrips	= sTrips;/* i */
			this.STachoDrivers	= sTachoDrivers;/* i */
			this.STachoModes	= sTachoModes;/* i */
			this.STachoDds	= sTachoDds;/* i */
			this.STachoRd	= sTachoRd;/* i */
			this.SWtd	= sWtd;/* i */
			this.MysqUser	= mysqUser;/* v */
		}
		
		//Private and fully parametrized constructor, used by Factory methods
		[DebuggerStepThrough]
		FlStreamControlAudit(int auditId, DateTime t, string dml, int vehRtid, string compCode, string vehCode, int? sGps, int? sCan, int? sTrips, int? sTachoDrivers, int? sTachoModes, int? sTachoDds, int? sTachoRd, int? sWtd, string mysqUser){
			this.AuditId	= auditId;
			this.T	= t;
			// Assigns through _dml rather than Dml so that the raw text read from the column is
			// parsed into an EDml value.
			this._dml	= dml;
			this.VehRtid	= vehRtid;
			this.CompCode	= compCode;
			this.VehCode	= vehCode;
			this.SGps	= sGps;
			this.SCan	= sCan;
			this.STrips	= sTrips;
			this.STachoDrivers	= sTachoDrivers;
			this.STachoModes	= sTachoModes;
			this.STachoDds	= sTachoDds;
			this.STachoRd	= sTachoRd;
			this.SWtd	= sWtd;
			this.MysqUser	= mysqUser;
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
			// LastInsertID is read from the same ISql right after ExecNon, so it refers to this
			// INSERT, and its value is cast to int.
			this.AuditId	= (int)sql.LastInsertID;
			return q_this_insert;
		}
		
		/// <summary>
		/// Factory builder from data reader. Needs fields in the same order as constructor.
		/// </summary>
		[DebuggerStepThrough]
		public static FlStreamControlAudit Select(ISql sql, int auditId) {
			// The key goes through sql.Esc before it is concatenated into the WHERE text passed to
			// SelectList.
			string where	= "audit_id = " + sql.Esc(auditId);
	
			List<FlStreamControlAudit> list	= SelectList(sql, where);
			// Returns null when no row matches. If several rows match, only the first one read is
			// returned.
			if (list.Count == 0) return null;//Not found			
			return list[0];
		}
	
		/// <summary>
		/// Factory builder from data reader. Needs fields in the same order as constructor.
		/// </summary>
		[DebuggerStepThrough]
		public static List<FlStreamControlAudit> SelectList(ISql sql, string where = null){
			List<FlStreamControlAudit> list	= new List<FlStreamControlAudit>();			
	
			string q	= "SELECT audit_id, t, dml, veh_rtid, comp_code, veh_code, s_gps, s_can, s_trips, s_tacho_drivers, s_tacho_modes, s_tacho_dds, s_tacho_rd, s_wtd, mysq_user FROM fl_stream_control_audit";
			// The where text is appended after WHERE as given. A null or empty value selects the
			// whole table.
			if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;		
	
			int c	= 0;
			using(IRtMySqlDataReader r = sql.Exec(q)) {
				while(r.Read()) {c = 0;
					FlStreamControlAudit item = new FlStreamControlAudit(r.GetInt32(c++), r.GetDateTime(c++), r.GetString(c++), r.GetInt32(c++), r.GetString(c++), r.GetString(c++), r.GetInt32N(c++), r.GetInt32N(c++), r.GetInt32N(c++), r.GetInt32N(c++), r.GetInt32N(c++), r.GetInt32N(c++), r.GetInt32N(c++), r.GetInt32N(c++), r.GetString(c++));
					list.Add(item);
				}
			}
			return list;
		}
		
		/// <summary>
		/// Insert in lots up to the maximum query length, and possibly flush rest.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<FlStreamControlAudit> items, bool includePrimaryKey = false) {
			if (items.Count() == 0)	return;//Just in case, to protect the q.Length = 0 and q.Clear() 
			const int MAX_QUERY_LENGTH = 1047552;//Query length in memory that triggers a flush
			
			StringBuilder q = new StringBuilder();
			foreach(var i in items) {
				// The header is written only while the builder is empty, which happens at the
				// first item and after each flush. Every later row in the same statement is
				// preceded by ", ".
				if (q.Length == 0)	q.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey));
				else				q.Append(", ");
				q.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));
				
				//Query flush
				if (q.Length > MAX_QUERY_LENGTH) {
					// The length check runs after a row has been appended, so a statement can
					// exceed the limit by one row. For example, a builder at 1,047,500 characters
					// that takes a 100-character row reaches 1,047,600, which is over 1,047,552,
					// and is executed.
					sqlPar.ExecNon(q);
					// Resetting the length to 0 makes the next item start a fresh statement with
					// its own header.
					q.Length = 0;//Clear builder
				}
			}
			
			//Flush remain
			if (q.Length > 0) sqlPar.ExecNon(q);
		}		
		
	}
}
