/*
 * Holds one row of er_i_count_mem_day, keyed by member code, day and site, with four band counts,
 * overall, wtd and msi counts and an employed flag. SelectList reads rows into instances, and
 * Select narrows that to one key. Update and Insert get their query text from SqlAtt and run it
 * through the given ISql. The period and employed properties present each row as a one-day
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName("er_i_count_mem_day")]
	public class ErICountMemDay : IKPICounters, IComparable<ErICountMemDay>
	{
		/// <summary>
		/// These three PrimaryKey columns are the fields that Select filters on and CompareTo
		/// orders by.
		/// </summary>
		[SqlName("mem_code", PrimaryKey: true)]
		public int MemCode {get; private set;}
		[SqlName("t_day", PrimaryKey: true)]
		public DateTime TDay {get; private set;}
		[SqlName("site_no", PrimaryKey: true)]
		public int SiteNo {get; private set;}
		[SqlName("comp_code")]
		public string CompCode {get; private set;}

		/// <summary>
		/// Returns only CompCode, with no site number added.
		/// </summary>
		public string CompCodeSiteNo { get { return CompCode; } }

		[SqlName("band_1")]
		public int Band1 {get; set;}
		[SqlName("band_2")]
		public int Band2 {get; set;}
		[SqlName("band_3")]
		public int Band3 {get; set;}
		[SqlName("band_4")]
		public int Band4 {get; set;}
		[SqlName("overall")]
		public int Overall {get; set;}
		[SqlName("wtd")]
		public int Wtd {get; set;}
		[SqlName("msi")]
		public int Msi {get; set;}
		[SqlName("employed")]
		public bool Employed {get; private set;}

		[SqlName("created")]
		public DateTime Created {get; private set;}

		/// <summary>
		/// OpId is always null, and PStart and PEnd both equal TDay, so the period is a single day.
		/// </summary>
		public int? OpId { get { return null; } }
		public DateTime PStart { get { return TDay; } }
		public DateTime PEnd { get { return TDay; } }

		/// <summary>
		/// Both counts turn Employed into 1 or 0, so summing over rows counts employed member-days.
		/// The all-sites version gives the same value.
		/// </summary>
		public int EmployedCount { get { return Employed ? 1 : 0; } }
		public int EmployedCountAllSites { get { return Employed ? 1 : 0; } }
        public bool? PeriodHasVehInEr { get; set; }

        override public string ToString()
		{
			return string.Format(
			
				"[ErICountMemDay "
				  + "MemCode='{0}' "
				  + "TDay='{1}' "
				  + "SiteNo='{2}' "
				  + "CompCode='{3}' "
				  + "Band1='{4}' "
				  + "Band2='{5}' "
				  + "Band3='{6}' "
				  + "Band4='{7}' "
				  + "Overall='{8}' "
				  + "Wtd='{9}' "
				  + "Msi='{10}' "
				  + "Employed='{11}'"
				+ "]", 
			
					MemCode,
					TDay.MyDate(),
					SiteNo,
					CompCodeSiteNo,
					Band1,
					Band2,
					Band3,
					Band4,
					Overall,
					Wtd,
					Msi,
					Employed
				);
		}

		// Constructors

		public ErICountMemDay
		( int memCode, DateTime tDay, int siteNo, string compCode, int band1, int band2, int band3, int band4, int overall, int wtd, int msi, bool employed )
		{
			// Created is not set here and keeps default(DateTime). Only rows read through
			// SelectList carry it.
			this.MemCode = memCode;
			this.TDay = tDay;
			this.SiteNo = siteNo;
			this.CompCode = compCode;
			this.Band1 = band1;
			this.Band2 = band2;
			this.Band3 = band3;
			this.Band4 = band4;
			this.Overall = overall;
			this.Wtd = wtd;
			this.Msi = msi;
			this.Employed = employed;
		}

		private ErICountMemDay
		( int memCode, DateTime tDay, int siteNo, string compCode, int band1, int band2, int band3, int band4, int overall, int wtd, int msi, bool employed, DateTime created )
		{
			this.MemCode = memCode;
			this.TDay = tDay;
			this.SiteNo = siteNo;
			this.CompCode = compCode;
			this.Band1 = band1;
			this.Band2 = band2;
			this.Band3 = band3;
			this.Band4 = band4;
			this.Overall = overall;
			this.Wtd = wtd;
			this.Msi = msi;
			this.Employed = employed;
			this.Created = created;
		}

		// Update the object in the database with the current data
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
            return query;
		}

		// Insert the current object to the database
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.NORMAL)
		{
			var query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
            return query;
		} 

		public static ErICountMemDay Select(ISql sql, int memCode, DateTime tDay, int siteNo)
		{
			string @where
			  = "mem_code = " + memCode
			  + " AND t_day = " + sql.EscDate(tDay)
			  + " AND site_no = " + siteNo;

			List<ErICountMemDay> rtn = SelectList(sql, @where);

			// Returns null when no row matches, otherwise the first row read.
			if (rtn.Count == 0) return null;
			return rtn[0];
		}

		// Select all objects from the database into a List
		public static List<ErICountMemDay> SelectList(ISql sql, string where = null)
		{
			List<ErICountMemDay> rtn = new List<ErICountMemDay>();
			string query = "SELECT mem_code, t_day, site_no, comp_code, band_1, band_2, band_3, band_4, overall, wtd, msi, employed, created FROM er_i_count_mem_day";
			// A null or empty filter selects the whole table. Any other text goes after WHERE as
			// given.
			if (!string.IsNullOrEmpty(@where)) query += " WHERE " + @where;

			var index = 0;
			using (var reader = sql.Exec(query))
			{
				while(reader.Read())
				{
					// The index restarts at zero for each row. The ordinals follow the SELECT
					// column order, which matches the private constructor's parameter order, so
					// ordinal 3 is comp_code and 12 is created.
					index = 0;
					ErICountMemDay inst = new ErICountMemDay(
						reader.GetInt32(index++),
						reader.GetDateTime(index++),
						reader.GetInt32(index++),
						reader.GetString(index++),
						reader.GetInt32(index++),
						reader.GetInt32(index++),
						reader.GetInt32(index++),
						reader.GetInt32(index++),
						reader.GetInt32(index++),
						reader.GetInt32(index++),
						reader.GetInt32(index++),
						reader.GetBoolean(index++),
						reader.GetDateTime(index++)
					);
					rtn.Add(inst);
				}
			}

			return rtn;
		}

		public int CompareTo( ErICountMemDay other )
		{
			int rtn;


			// Rows are ordered by MemCode, then TDay, then SiteNo, and counts and CompCode are
			// ignored. So keys (5, D, 2) against (5, D, 3) give a negative result, and equal keys
			// give 0.
			rtn = this.MemCode.CompareTo(other.MemCode);
			if (rtn != 0) return rtn;
			rtn = this.TDay.CompareTo(other.TDay);
			if (rtn != 0) return rtn;
			rtn = this.SiteNo.CompareTo(other.SiteNo);


			return rtn;
		}
    }

}
