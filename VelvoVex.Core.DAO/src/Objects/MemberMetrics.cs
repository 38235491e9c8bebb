/*
 * Maps rows of the member_metrics table, which hold a member's duty totals for a period and time
 * T, to MemberMetrics objects. Period, MemCode and T act as the key. Period is stored as the enum
 * name through the _period text property. Select builds a zero-valued record with that key, gets
 * its query from SqlAtt and fills it in place. SelectList instead builds each record from columns
 * by position. Key makes a text key from the same three values.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {
using EMMPeriod = VelvoVex.Core.DAO.Objects.MemberMetricsSum.EPeriod;
    [SqlNameAttribute("member_metrics", false, true, false, false, false)]
	public class MemberMetrics {
	
		/// <summary>
		/// Unlike the description-based mapping on the other tables, this column holds the enum
		/// name from ToString. Enum.Parse matches that name case-sensitively and throws on text
		/// that is not a member name.
		/// </summary>
		[SqlNameAttribute("period", true, true, false, false, false)]
        public string _period { get { return Period.ToString(); } set { Period = (EMMPeriod) Enum.Parse(typeof(EMMPeriod), value); } }
		public EMMPeriod Period { get; private set; }

		[SqlNameAttribute("mem_code", true, true, false, false, false)]
		public int MemCode { get; private set; }

		[SqlNameAttribute("t", true, true, false, false, false)]
		public DateTime T { get; private set; }

		[SqlNameAttribute("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		[SqlNameAttribute("site_no", false, true, false, false, false)]
		public int SiteNo { get; set; }

		[SqlNameAttribute("duty_count", false, true, false, false, false)]
		public decimal DutyCount { get; set; }

		[SqlNameAttribute("duty_t_all", false, true, false, false, false)]
		public int DutyTAll { get; set; }

		[SqlNameAttribute("duty_t_drive", false, true, false, false, false)]
		public int DutyTDrive { get; set; }

		[SqlNameAttribute("duty_odo", false, true, false, false, false)]
		public int? DutyOdo { get; set; }

		[SqlNameAttribute("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		public override string ToString()
		{
			return $"[MemberMetrics P='{Period}' Mem='{MemCode}' T='{T.MyDate()}' Comp='{CompCode}' Site='{SiteNo}' Dutys='{DutyCount:0.00}' TAll='{DutyTAll}' TDrive='{DutyTDrive}' Odo='{DutyOdo}' ]";
                
		}


		/// <summary>
		/// Assigning _period parses the period text first, so a bad value throws before any other
		/// field is set.
		/// </summary>
		public MemberMetrics(
            string period, int memCode, DateTime t, string compCode, int siteNo,
            decimal dutyCount, int dutyTAll, int dutyTDrive, int? dutyOdo, DateTime created)
		{
			this._period = period;
			this.MemCode = memCode;
			this.T = t;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.DutyCount = dutyCount;
			this.DutyTAll = dutyTAll;
			this.DutyTDrive = dutyTDrive;
			this.DutyOdo = dutyOdo;
			this.Created = created;
		}


		/// <summary>
		/// Make a record set with 0 values
		/// </summary>
		/// <param name="period"></param>
		/// <param name="memCode"></param>
		/// <param name="t"></param>
		public MemberMetrics(EMMPeriod period, int memCode, DateTime t)
		{
			// Used by Select as a key-only template. Only Period, MemCode and T hold real values,
			// and the numbers are zero.
			this.Period = period;
			this.MemCode = memCode;
			this.T = t;
			this.CompCode = "";
			this.SiteNo = 0;
			this.DutyCount = 0;
			this.DutyTAll = 0;
			this.DutyTDrive = 0;
			this.DutyOdo = 0;
		}


		public string Update(ISql sql)
		{
			string qry = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(qry);
			return qry;
		}


		/// <summary>
		/// This one passes EInsertOption.insert explicitly and includes the key columns.
		/// </summary>
		public string Insert(ISql sql)
		{
			string qry = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.insert);
			sql.ExecNon(qry);
			return qry;
		}



		/// <summary>
		/// The zero-valued record supplies the key for SqlAtt.GetSelectQuery. PopulateSingle then
		/// fills that same object. It is returned when PopulateSingle reports success and null
		/// otherwise.
		/// </summary>
		public static MemberMetrics Select(ISql sql, EMMPeriod period, int memCode, DateTime t)
		{
			MemberMetrics rec = new MemberMetrics(period, memCode, t);
			string qry = SqlAtt.GetSelectQuery(rec);
			using (IRtMySqlDataReader reader = sql.Exec(qry))
				if (SqlAtt.PopulateSingle(rec, reader))
					return rec;
				else 
					return null;
		}
		

		/// <summary>
		/// Columns are read by position in the order listed in the query. duty_odo is read with
		/// GetInt32N to suit the nullable DutyOdo.
		/// </summary>
		public static List<MemberMetrics> SelectList(ISql sql, string where = null)
		{
			List<MemberMetrics> l = new List<MemberMetrics>();
			string qry = "SELECT period, mem_code, t, comp_code, site_no, duty_count, duty_t_all, duty_t_drive, duty_odo, created FROM member_metrics";
			if(!string.IsNullOrEmpty(where))
				qry += " WHERE " + where;
			using (IRtMySqlDataReader r = sql.Exec(qry))
			{
				while(r.Read())
				{
					MemberMetrics rec = new MemberMetrics(
						r.GetString(0), r.GetInt32(1), r.GetDateTime(2), r.GetString(3), r.GetInt32(4),
						r.GetDecimal(5), r.GetInt32(6), r.GetInt32(7), r.GetInt32N(8), r.GetDateTime(9));
					l.Add(rec);	
				}
			}
			return l;
		}

		/// <summary>
		/// The period name, member code and the date part of T as yyyy-MM-dd, joined with hyphens.
		/// For member 42 that gives "{period}-42-{yyyy-MM-dd}", so records whose T differs only by
		/// time of day get the same key.
		/// </summary>
		public static string Key(EMMPeriod period, int memCode, DateTime t)
		{
			return $"{period}-{memCode}-{t.ToString("yyyy-MM-dd")}";
		}

		public static string Key(MemberMetrics rec)
		{
			// The record overload gives the same string as Key(period, memCode, t) for the
			// record's fields, and throws when the record is null.
			if(rec == null)
				throw new Exception("MemberMetric record is null?");
			return $"{rec.Period}-{rec.MemCode}-{rec.T.ToString("yyyy-MM-dd")}";
		}
		}
}
