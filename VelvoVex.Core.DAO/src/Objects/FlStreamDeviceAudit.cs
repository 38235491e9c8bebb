/*
 * Maps rows of the fl_stream_device_audit table to objects and writes objects back to it. Each row
 * holds the device columns (id, code, description, vendor and eight boolean flags) together with
 * an audit key, a timestamp T, a Dml enum and a user name. New records come from the public
 * constructor and get their audit_id from Insert. Rows read by SelectList are rebuilt through the
 * private constructor in SELECT column order. Select filters that query to one audit_id, and
 * BulkInsert packs many rows into length-limited multi-row INSERT statements.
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
	/// fl_stream_device_audit
	/// </summary>
	[SqlName("fl_stream_device_audit", false)]
	public class FlStreamDeviceAudit: IDbCrud{
		
		/// <summary>
		/// This is the key column. Only the reader constructor and Insert assign it, so it is 0 on
		/// objects built with the public constructor until they are inserted.
		/// </summary>
		[SqlName("audit_id", true)]
		public int AuditId{get; private set;}
		
		/// <summary>
		/// No constructor parameter on the public path sets T, so new objects keep
		/// default(DateTime) until they are read back from the table.
		/// </summary>
		[SqlName("t", false, true, false, true)]
		public DateTime T{get; private set;}
		
		/// <summary>
		/// The dml column is mapped through this string. Reading it gives the Description text of
		/// Dml, and writing it parses the text into EDml with EnumExtension.Parse.
		/// </summary>
		[SqlName("dml", false)]
		public string _dml {
			get{return Dml.GetEnumDescription();}
			set{this.Dml	= (EDml)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EDml), value);}
		}
		
		/// <summary>
		/// Each Description matches its member name, so "delete" in the column round-trips to
		/// EDml.delete.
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
		
		/// <summary>
		/// Unlike audit_id, id is mapped as a plain column here, so it is written on insert like
		/// any other value.
		/// </summary>
		[SqlName("id", false)]
		public int Id{get; private set;}
		
		[SqlName("code", false)]
		public string Code{get; private set;}
		
		[SqlName("description", false)]
		public string Description{get; private set;}
		
		[SqlName("vendor", false)]
		public string Vendor{get; private set;}
		
		[SqlName("s_gps", false)]
		public bool SGps{get; private set;}
		
		[SqlName("s_can", false)]
		public bool SCan{get; private set;}
		
		[SqlName("s_trips", false)]
		public bool STrips{get; private set;}
		
		[SqlName("s_tacho_drivers", false)]
		public bool STachoDrivers{get; private set;}
		
		[SqlName("s_tacho_modes", false)]
		public bool STachoModes{get; private set;}
		
		[SqlName("s_tacho_dds", false)]
		public bool STachoDds{get; private set;}
		
		[SqlName("s_tacho_rd", false)]
		public bool STachoRd{get; private set;}
		
		[SqlName("s_wtd", false)]
		public bool SWtd{get; private set;}
		
		[SqlName("mysql_user", false)]
		public string MysqlUser{get; private set;}
		
		/// <summary>
		/// Debug helper
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString() {
			// Lists every mapped value except T.
			return string.Format("[FlStreamDeviceAudit AuditId='{0}' Dml='{1}' Id='{2}' Code='{3}' Description='{4}' Vendor='{5}' SGps='{6}' SCan='{7}' STrips='{8}' STachoDrivers='{9}' STachoModes='{10}' STachoDds='{11}' STachoRd='{12}' SWtd='{13}' MysqlUser='{14}' ]", AuditId, Dml, Id, Code, Description, Vendor, SGps, SCan, STrips, STachoDrivers, STachoModes, STachoDds, STachoRd, SWtd, MysqlUser);
		}
		
		/// <summary>
		/// Debug helper
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return string.Format("[PK AuditId='{0}' ]", AuditId);
		}
		
		/// <summary>
		/// Fills every column a caller supplies and leaves AuditId and T unassigned.
		/// </summary>
		[DebuggerStepThrough]
		public FlStreamDeviceAudit(EDml dml, int id, string code, string description, string vendor, bool sGps, bool sCan, bool sTrips, bool sTachoDrivers, bool sTachoModes, bool sTachoDds, bool sTachoRd, bool sWtd, string mysqlUser) {
			this.Dml	= dml;/* dml */
			this.Id	= id;/* i */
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
			this.MysqlUser	= mysqlUser;/* v */
		}
		
		//Private and fully parametrized constructor, used by Factory methods
		[DebuggerStepThrough]
		FlStreamDeviceAudit(int auditId, DateTime t, string dml, int id, string code, string description, string vendor, bool sGps, bool sCan, bool sTrips, bool sTachoDrivers, bool sTachoModes, bool sTachoDds, bool sTachoRd, bool sWtd, string mysqlUser){
			this.AuditId	= auditId;
			this.T	= t;
			// Goes through _dml so that the column text read by SelectList is parsed into the Dml
			// enum.
			this._dml	= dml;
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
			this.MysqlUser	= mysqlUser;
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
			// Reads LastInsertID from the same ISql immediately after the INSERT, casts it to int
			// and stores it as this object's key.
			this.AuditId	= (int)sql.LastInsertID;
			return q_this_insert;
		}
		
		/// <summary>
		/// Factory builder from data reader. Needs fields in the same order as constructor.
		/// </summary>
		[DebuggerStepThrough]
		public static FlStreamDeviceAudit Select(ISql sql, int auditId) {
			// The key is passed through sql.Esc before it becomes part of the WHERE text.
			string where	= "audit_id = " + sql.Esc(auditId);
	
			List<FlStreamDeviceAudit> list	= SelectList(sql, where);
			// Returns null when nothing matches. Otherwise only the first row read is returned.
			if (list.Count == 0) return null;//Not found			
			return list[0];
		}
	
		/// <summary>
		/// Factory builder from data reader. Needs fields in the same order as constructor.
		/// </summary>
		[DebuggerStepThrough]
		public static List<FlStreamDeviceAudit> SelectList(ISql sql, string where = null){
			List<FlStreamDeviceAudit> list	= new List<FlStreamDeviceAudit>();			
	
			string q	= "SELECT audit_id, t, dml, id, code, description, vendor, s_gps, s_can, s_trips, s_tacho_drivers, s_tacho_modes, s_tacho_dds, s_tacho_rd, s_wtd, mysql_user FROM fl_stream_device_audit";
			// The caller's text follows WHERE verbatim. A null or empty value returns every row.
			if (!string.IsNullOrEmpty(where)) q += " WHERE " + where;		
	
			int c	= 0;
			using(IRtMySqlDataReader r = sql.Exec(q)) {
				while(r.Read()) {c = 0;
					// The arguments are evaluated left to right, so c++ produces indexes 0 through
					// 15 for the 16 SELECT columns in constructor order. The eight s_ flags are
					// read with GetBoolean. Because c restarts at 0 for each row, the SELECT list,
					// this call and the private constructor must change together.
					FlStreamDeviceAudit item = new FlStreamDeviceAudit(r.GetInt32(c++), r.GetDateTime(c++), r.GetString(c++), r.GetInt32(c++), r.GetString(c++), r.GetString(c++), r.GetString(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetBoolean(c++), r.GetString(c++));
					list.Add(item);
				}
			}
			return list;
		}
		
		/// <summary>
		/// Insert in lots up to the maximum query length, and possibly flush rest.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<FlStreamDeviceAudit> items, bool includePrimaryKey = false) {
			if (items.Count() == 0)	return;//Just in case, to protect the q.Length = 0 and q.Clear() 
			const int MAX_QUERY_LENGTH = 1047552;//Query length in memory that triggers a flush
			
			StringBuilder q = new StringBuilder();
			foreach(var i in items) {
				// A header starts each statement, both for the first item and for the first item
				// after a flush. The other rows are joined with ", ".
				if (q.Length == 0)	q.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey));
				else				q.Append(", ");
				q.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));
				
				//Query flush
				if (q.Length > MAX_QUERY_LENGTH) {
					// The check follows the append, so the executed text can pass 1,047,552
					// characters by up to one row. For example, 1,047,540 characters plus a
					// 30-character row gives 1,047,570, which triggers execution.
					sqlPar.ExecNon(q);
					// Setting the length to 0 empties the builder, so the next row writes a new
					// header.
					q.Length = 0;//Clear builder
				}
			}
			
			//Flush remain
			if (q.Length > 0) sqlPar.ExecNon(q);
		}		
		
	}
}
