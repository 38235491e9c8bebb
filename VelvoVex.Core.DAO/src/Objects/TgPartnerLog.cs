using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Data;
using System.Text;
using System.Diagnostics;
using System.Diagnostics.Contracts;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;




namespace VelvoVex.Core.DAO.Objects
{
	//**********************************************************
	// Class TgPartnerLog:
	//**********************************************************

	[SqlName("tg_partner_log", false, true, false, false, false)]
	public class TgPartnerLog: IDbCrud
	{
		#region Data members

		#region Keys

		/// <summary>
		/// Primary key, Auto increment, not null
		/// </summary>
		[SqlName("id", false, true, false, false, true)]
		public int Id { get; private set; }
		/// <summary>
		/// Primary key, (Null not defined), not null
		/// </summary>
		[SqlName("service_code", true, true, false, false, false)]
		public string ServiceCode { get; private set; }
		/// <summary>
		/// Primary key, (Null not defined), not null
		/// </summary>
		[SqlName("comp_code", true, true, false, false, false)]
		public string CompCode { get; private set; }
		/// <summary>
		/// Primary key, (Null not defined), not null
		/// </summary>
		[SqlName("veh_code", true, true, false, false, false)]
		public string VehCode { get; private set; }
		/// <summary>
		/// Primary key, (Null not defined), date-type, not null
		/// </summary>
		[SqlName("t_monday", true, true, false, false, false)]
		public DateTime TMonday { get; private set; }

		#endregion Keys

		/// <summary>
		/// Day each Service driver handed in 'OUT of Duty' files; (Null not defined), 1, not null
		/// </summary>
		[SqlName("out_duty", false, true, false, false, false)]
		public int OutDuty { get; private set; }
		/// <summary>
		/// Day each Service driver handed in TachoDigital 'Inside All the Time' lat/long file; (Null not defined), 1, not null
		/// </summary>
		[SqlName("in_lat_long", false, true, false, false, false)]
		public int InLatLong { get; private set; }
		/// <summary>
		/// Day each Service driver handed in TachoDigital 'Inside All the Time' fuel data file; (Null not defined), 1, not null
		/// </summary>
		[SqlName("in_fuel", false, true, false, false, false)]
		public int InFuel { get; private set; }

		/// <summary>
		/// DEFAULT CURRENT_TIMESTAMP, not null
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }
		#endregion Data members

		#region Generated methods

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			// Created is left out, and Id is shown even though it is not part of the key.
			return string.Format("[TgPartnerLog Id='{0}' ServiceCode='{1}' CompCode='{2}' VehCode='{3}' TMonday='{4}' OutDuty='{5}' InLatLong='{6}' InFuel='{7}' ]", Id, ServiceCode, CompCode, VehCode, TMonday.MyDt(), OutDuty, InLatLong, InFuel);
		}

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			// The key is service_code, comp_code, veh_code and t_monday. The auto-increment id is
			// not part of it.
			return string.Format("[PK  ServiceCode='{0}' CompCode='{1}' VehCode='{2}' TMonday='{3}' ]", ServiceCode, CompCode, VehCode, TMonday.MyDt());
		}

		//==========================================================
		[System.Diagnostics.DebuggerStepThrough]
		public TgPartnerLog(string serviceCode, string compCode, string vehCode, DateTime tMonday, int outDuty, int inLatLong, int inFuel)
		{
			// Constructor for new rows. Id stays 0 until Insert, and Created is only filled when
			// the row is read through SelectList.
			ServiceCode = serviceCode;
			CompCode = compCode;
			VehCode = vehCode;
			TMonday = tMonday;
			OutDuty = outDuty;
			InLatLong = inLatLong;
			InFuel = inFuel;
		}


		//==========================================================
		/// <summary>
		/// This is normally hidden and instead Load should be used.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private TgPartnerLog(int id, string serviceCode, string compCode, string vehCode, DateTime tMonday, int outDuty, int inLatLong, int inFuel, DateTime created)
		{
			// Used by SelectList. The parameter order must match the SELECT column list, since
			// values are passed by position.
			Id = id;
			ServiceCode = serviceCode;
			CompCode = compCode;
			VehCode = vehCode;
			TMonday = tMonday;
			OutDuty = outDuty;
			InLatLong = inLatLong;
			InFuel = inFuel;
			Created = created;
		}


		//==========================================================
		/// <summary>
		/// Update this entire row
		/// </summary>
		/// <returns>SQL query</returns>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// The statement is built from the SqlName attributes, where the four columns
			// service_code, comp_code, veh_code and t_monday are the ones marked as key.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}


		//==========================================================
		/// <summary>
		/// Performs an INSERT in the database
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		//==========================================================
		/// <summary>
		/// Performs an INSERT in the database
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			// id is not a key column here but is still auto-incremented, so it is read back right
			// after the insert.
			Id = (int)sql.LastInsertID;
			return query;
		}


		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static TgPartnerLog Select(ISql sql, string serviceCode, string compCode, string vehCode, DateTime tMonday)
		{
			// All four key parts are required, and each value is escaped separately.
			string where = "service_code = " + sql.Esc(serviceCode) + " AND comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode) + " AND t_monday = " + sql.Esc(tMonday);
			List<TgPartnerLog> tgPartnerLogs = SelectList(sql, where);
			// The four columns form the key, so at most one row matches; no row gives null.
			if (tgPartnerLogs.Count == 0) { return null; }
			return tgPartnerLogs[0];
		}

		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static List<TgPartnerLog> SelectList(ISql sql, string where = null)
		{
			List<TgPartnerLog> list = new List<TgPartnerLog>();
			// This column order must match the reader indices and the private constructor.
			string query = "SELECT id, service_code, comp_code, veh_code, t_monday, out_duty, in_lat_long, in_fuel, created FROM tg_partner_log";
			// where is appended verbatim and must already be escaped. Null or empty returns all
			// rows.
			if (!string.IsNullOrEmpty(where)) { query += " WHERE " + where; }
			int n = 0;
			using (IRtMySqlDataReader dataReader = sql.Exec(query))
				while (dataReader.Read())
				{
					n = 0;
					TgPartnerLog item = new TgPartnerLog(
						dataReader.GetInt32(n++), 
						dataReader.GetString(n++), 
						dataReader.GetString(n++), 
						dataReader.GetString(n++), 
						dataReader.GetDateTime(n++), 
						dataReader.GetInt32(n++), 
						dataReader.GetInt32(n++), 
						dataReader.GetInt32(n++), 
						dataReader.GetDateTime(n++)
					);
					list.Add(item);
				}
			return list;
		}


		//**********************************************************
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgPartnerLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// No statement is sent for null or empty input, and items is enumerated twice.
			if (items == null || items.Count() == 0) return;

			StringBuilder query = new StringBuilder();

			foreach (TgPartnerLog item in items)
			{
				if (query.Length == 0)
				{
					query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					query.Append(", ");
				}
				query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The statement is sent once it passes 1048064 characters, and the next row starts
				// a new one.
				if (query.Length > SqlAtt.maxPacketSize - 512) // arbitrary buffer: (MySQL default buffer: 1048576 - the query overhead)
				{
					sql.ExecNon(query);
					query.Length = 0;
				}
			}
			if (query.Length > 0)
			{
				sql.ExecNon(query);
			}

		}
		#endregion Generated methods


	}
}
