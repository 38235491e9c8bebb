/*
 * Maps rows of the wireless_logic_sim table keyed by iccid. Apart from the key and the two
 * timestamps, every property has a public setter, so a caller can load a row, change fields and
 * call Update. Each Update and Insert has two forms. One form takes an open ISql. The
 * parameterless form opens its own connection with SqlConnections.OpenMain and disposes it before
 * returning. SelectList and Select load rows with an optional raw filter or by iccid.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("wireless_logic_sim")]
	public class WirelessLogicSim {
		[SqlName("iccid", PrimaryKey: true)]
		public String Iccid { get; private set; }
	
		[SqlName("msisdn")]
		public String Msisdn { get; set; }
	
		[SqlName("device")]
		public String Device { get; set; }
	
		[SqlName("field1")]
		public String Field1 { get; set; }
	
		[SqlName("field2")]
		public String Field2 { get; set; }
	
		[SqlName("field3")]
		public String Field3 { get; set; }
	
		[SqlName("field4")]
		public String Field4 { get; set; }
	
		[SqlName("field5")]
		public String Field5 { get; set; }
	
		[SqlName("status")]
		public String Status { get; set; }
	
		[SqlName("sum_usage", false, false, false, false, false)]
		public Int32 SumUsage { get; set; }
	
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
	
		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; private set; }
	
		public override String ToString() {
			return $"[WirelessLogicSim Iccid='{Iccid}' Msisdn='{Msisdn}' Device='{Device}' Field1='{Field1}' Field2='{Field2}' Field3='{Field3}' Field4='{Field4}' Field5='{Field5}']";
		}
	
		/// <summary>
		/// Leaves every property at its default, including a null Iccid, so the key must be filled
		/// by other means before this object can identify a row.
		/// </summary>
		public WirelessLogicSim() {
		}
	
		/// <summary>
		/// Used by SelectList, so the argument order follows the SELECT column order. The usage
		/// parameter fills SumUsage.
		/// </summary>
		public WirelessLogicSim(String iccid, String msisdn, String device, String field1, String field2, String field3, String field4, String field5, String status, Int32 usage, DateTime created, DateTime updated) {
			this.Iccid = iccid;
			this.Msisdn = msisdn;
			this.Device = device;
			this.Field1 = field1;
			this.Field2 = field2;
			this.Field3 = field3;
			this.Field4 = field4;
			this.Field5 = field5;
			this.Status = status;
			this.SumUsage = usage;
			this.Created = created;
			this.Updated = updated;
		}
	
		/// <summary>
		/// Created and Updated are not set and stay DateTime.MinValue; both are read-only columns
		/// that only a load fills in.
		/// </summary>
		public WirelessLogicSim(String iccid, String msisdn, String device, String field1, String field2, String field3, String field4, String field5, String status, Int32 usage) {
			this.Iccid = iccid;
			this.Msisdn = msisdn;
			this.Device = device;
			this.Field1 = field1;
			this.Field2 = field2;
			this.Field3 = field3;
			this.Field4 = field4;
			this.Field5 = field5;
			this.Status = status;
			this.SumUsage = usage;
		}

		#region SqlAtt Simple Methods

		public String Update(ISql sql) {
			String query = this.GetUpdateQuery();
			sql.ExecNon(query);
			return query;
		}

		public String Update() {
			// The using block disposes the connection even when the query throws, and the query
			// string is returned from inside it.
			using (var sql = SqlConnections.OpenMain()) {
				String query = this.GetUpdateQuery();
				sql.ExecNon(query);
				return query;
			}
		}

		public String Insert(ISql sql) {
			// Unlike the id-keyed tables, no LastInsertID is read here, because iccid is supplied
			// by the caller.
			String query = this.GetInsertQuery(true, SqlAtt.EInsertOption.None);
			sql.ExecNon(query);
			return query;
		}

		public String Insert() {
			using (var sql = SqlConnections.OpenMain()) {
				String query = this.GetInsertQuery(true, SqlAtt.EInsertOption.None);
				sql.ExecNon(query);
				return query;
			}
		}

		public static WirelessLogicSim Select(ISql sql, String iccid) {
			// The iccid is passed through sql.Esc before being placed in the filter. No match
			// gives null.
			List<WirelessLogicSim> list = SelectList(sql, $"iccid = {sql.Esc(iccid)}");
			if (list.Count == 0) return null;
			return list[0];
		}

		public static List<WirelessLogicSim> SelectList(ISql sql, string where = null) {
			List<WirelessLogicSim> list = new List<WirelessLogicSim>();
			string query = "SELECT iccid, msisdn, device, field1, field2, field3, field4, field5, status, sum_usage, created, updated FROM wireless_logic_sim";
			if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			
			int index;
	
			using (var reader = sql.Exec(query)) {
				while (reader.Read()) {
					index = 0;
					// Twelve columns are read in SELECT order. Iccid uses GetString and the eight
					// text columns after it use GetStringN. Sum_usage and the two timestamps
					// follow, so changing the SELECT list means changing this call to match.
					WirelessLogicSim obj = new WirelessLogicSim(
						reader.GetString (index++), 
						reader.GetStringN(index++), 
						reader.GetStringN(index++), 
						reader.GetStringN(index++), 
						reader.GetStringN(index++), 
						reader.GetStringN(index++), 
						reader.GetStringN(index++), 
						reader.GetStringN(index++), 
						reader.GetStringN(index++), 
						reader.GetInt32 (index++), 
						reader.GetDateTime(index++), 
						reader.GetDateTime(index++)
					);
					list.Add(obj);
				}
			}
			return list;
		}

		#endregion
	}
}
