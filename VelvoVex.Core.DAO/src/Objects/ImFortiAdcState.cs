/*
 * Maps rows of the im_forti_adc_state table, keyed by serial, to objects whose setters are
 * private, so values come only from the constructor. Select builds a where clause on serial and
 * hands it to SelectList, which runs a fixed column list and builds one object per row by reading
 * the columns in position order. Insert and Update pass the object to SqlAtt, which builds the
 * statement from the SqlNameAttribute markings; the statement is then run through ExecNon and its
 * SQL text is returned.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {

	[SqlNameAttribute("im_forti_adc_state", false, true, false, false, false)]
	public class ImFortiAdcState {


		[SqlNameAttribute("serial", true, true, false, false, false)]
		public string Serial { get; private set; }

		[SqlNameAttribute("t", false, true, false, false, false)]
		public System.DateTime T { get; private set; }

		[SqlNameAttribute("uptime_sec", false, true, false, false, false)]
		public int UptimeSec { get; private set; }

		[SqlNameAttribute("cpu_percent", false, true, false, false, false)]
		public decimal CpuPercent { get; private set; }

		[SqlNameAttribute("memory_percent", false, true, false, false, false)]
		public decimal MemoryPercent { get; private set; }

		[SqlNameAttribute("memory_free_kb", false, true, false, false, false)]
		public int MemoryFreeKb { get; private set; }

		[SqlNameAttribute("log_disk_percent", false, true, false, false, false)]
		public decimal LogDiskPercent { get; private set; }

		[SqlNameAttribute("sys_load_percent", false, true, false, false, false)]
		public decimal SysLoadPercent { get; private set; }

		[SqlNameAttribute("ch_sum_1", false, true, false, false, false)]
		public string ChSum1 { get; private set; }

		[SqlNameAttribute("ch_sum_2", false, true, false, false, false)]
		public string ChSum2 { get; private set; }

		[SqlNameAttribute("ch_agree", false, true, false, false, false)]
		public bool ChAgree { get; private set; }

		[SqlNameAttribute("version_no", false, true, false, false, false)]
		public string VersionNo { get; private set; }


		public override string ToString() {
			// Serial is left out of this text, so two rows with equal readings print the same.
			return $"[ImFortiAdcState T='{T.MyDt()}' UptimeSec='{UptimeSec}' CpuPercent='{CpuPercent}' MemoryPercent='{MemoryPercent}' MemoryFreeKb='{MemoryFreeKb}' LogDiskPercent='{LogDiskPercent}' SysLoadPercent='{SysLoadPercent}' ChSum1='{ChSum1}' ChSum2='{ChSum2}' ChAgree='{ChAgree}' Version='{VersionNo}']";
		}


		public ImFortiAdcState(string serial, System.DateTime t, int uptimeSec, decimal cpuPercent, decimal memoryPercent, int memoryFreeKb, decimal logDiskPercent, decimal sysLoadPercent, string chSum1, string chSum2, bool chAgree, string versionNo) {
			Serial = serial;
			T = t;
			UptimeSec = uptimeSec;
			CpuPercent = cpuPercent;
			MemoryPercent = memoryPercent;
			MemoryFreeKb = memoryFreeKb;
			LogDiskPercent = logDiskPercent;
			SysLoadPercent = sysLoadPercent;
			ChSum1 = chSum1;
			ChSum2 = chSum2;
			ChAgree = chAgree;
			VersionNo = versionNo;
		}


		public string Update(ISql sql) {
			// The generated SQL text is returned rather than the affected row count, which is read
			// but not passed on.
			var sqlQueryString = SqlAtt.GetUpdateQuery(this);
			var recordsAffected = sql.ExecNon(sqlQueryString);
			return sqlQueryString;
		}


		public string Insert(ISql sql) {
			var sqlQueryString = SqlAtt.GetInsertQuery(this);
			var recordsAffected = sql.ExecNon(sqlQueryString);
			return sqlQueryString;
		}

		public static ImFortiAdcState Select(ISql sql, string serial) {
			// The serial goes through sql.Esc before it is put into the clause; only the first row
			// read is returned, and null means no row matched.
			string whereClause = $"serial = {sql.Esc(serial)}";
			List<ImFortiAdcState> resList = SelectList(sql, whereClause);
			if(resList.Count == 0)
				return null;
			return resList[0];
		}


		public static List<ImFortiAdcState> SelectList(ISql sql, string where = null) {
			var res = new List<ImFortiAdcState>();
			string query = "SELECT serial, t, uptime_sec, cpu_percent, memory_percent, memory_free_kb, log_disk_percent, sys_load_percent, ch_sum_1, ch_sum_2, ch_agree, version_no FROM im_forti_adc_state";
			// A null or empty where reads the whole table.
			if(!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			int idx = 0;
			using(var r = sql.Exec(query)) {
				while(r.Read()) {
					// idx restarts at 0 for each row, and C# evaluates arguments left to right, so
					// idx++ walks 0 to 11; the constructor parameter order must match the SELECT
					// column order, from serial at 0 to version_no at 11.
					idx = 0;
					var item = new ImFortiAdcState(r.GetString(idx++), r.GetDateTime(idx++), r.GetInt32(idx++), r.GetDecimal(idx++), r.GetDecimal(idx++), r.GetInt32(idx++), r.GetDecimal(idx++), r.GetDecimal(idx++), r.GetString(idx++), r.GetString(idx++), r.GetBoolean(idx++), r.GetString(idx++));
					res.Add(item);
				}
			}
			return res;
		}
	}

}
