using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("mono_client_except", false, true, false, false, false)]
	public class MonoClientExcept
	{

		[SqlName("rec_id", true, true, false, false, false)]
		public ulong RecId { get; private set; }

		[SqlName("client_type", false, true, false, false, false)]
		public string ClientType { get; set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }

		[SqlName("t", false, true, false, false, false)]
		public DateTime T { get; set; }

		[SqlName("ver", false, true, false, false, false)]
		public string Ver { get; set; }

		[SqlName("ip", false, true, false, false, false)]
		public string Ip { get; set; }

		[SqlName("except", false, true, false, false, false)]
		public string Except { get; set; }

		[SqlName("trace", false, true, false, false, false)]
		public string Trace { get; set; }

		[SqlName("server", false, true, false, false, false)]
		public string Server { get; set; }

		[SqlName("site", false, true, false, false, false)]
		public int Site { get; set; }

		[SqlName("except_type", false, true, false, false, false)]
		public string ExceptType { get; set; }

		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; private set; }


		[SqlName("client_id", false, true, false, false, false)]
		public int? ClientId { get; set; }


		public enum ELevel {
			[System.ComponentModel.Description("warning")]
			warning = 0,
			[System.ComponentModel.Description("error")]
			error = 1,
			[System.ComponentModel.Description("info")]
			info = 2,
		}
		[SqlName("level", false, true, false, false, false)]
		public string _level { 
			get { 
				if (!Level.HasValue) return null;
				return Level.Value.GetEnumDescription(); 
			}
			set {
				if (value == null) Level = null;
				else Level = (ELevel)(EnumExtension.Parse(typeof(ELevel), value)); 
			}
		}
		public ELevel? Level {get;set;}

		[SqlName("location", false, true, false, false, false)]
		public string Location { get; set; }



		/// <summary>
		/// Used for debugging
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format (@"[MonoClientExcept RecId='{0}' ClientType='{1}' CompCode='{2}' T='{3}' Ver='{4}' Ip='{5}' Except='{6}' Trace='{7}' Server='{8}' Site='{9}' ExceptType='{10}' ClientId='{11}' Level='{12}' Location='{13}' ]", RecId, ClientType, CompCode, T.MyDt(), Ver, Ip, Except, Trace, Server, Site, ExceptType, ClientId, Level, Location);
		
		}

		#region Constructors

		public MonoClientExcept() {}

		public MonoClientExcept(uint recId)
		{
			this.RecId=recId;
			
		}
		public MonoClientExcept(ulong recId, string clientType, string compCode, DateTime t, string ver, string ip, string except, string trace, string server, int site, string exceptType, DateTime lastUpdate, int? clientId, string level, string location)
		{
			this.RecId=recId;
			this.ClientType=clientType;
			this.CompCode=compCode;
			this.T=t;
			this.Ver=ver;
			this.Ip=ip;
			this.Except=except;
			this.Trace=trace;
			this.Server=server;
			this.Site=site;
			this.ExceptType=exceptType;
			this.LastUpdate=lastUpdate;
			this.ClientId=clientId;
			this._level=level;
			this.Location=location;
			
		} 

		#endregion

		#region Methods

#if !MONO_RT

		/// <summary>
		/// Updates this row of the database.
		/// </summary>
		/// <param name="sql"></param>
		public string Update(ISql sql)
		{
			string reSql = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(reSql);
			return reSql;
		}

		/// <summary>
		/// Inserts this instance into the database table.
		/// Updates the autoID.
		/// </summary>
		public string Insert(ISql sql)
		{
			string reSql = SqlAtt.GetInsertQuery(this, false);
			sql.ExecNon(reSql);
			this.RecId = (ulong) sql.LastInsertID;
			return reSql;
		}

		/// <summary>
		/// Selects the object from the database.
		/// </summary>
		public static MonoClientExcept Select(ISql sql, int id)
		{
			string where = "rec_id = " + id;
			List<MonoClientExcept> list = SelectList(sql, where:where);
			if (list.Count == 0)
				return null;
			return list[0];
	 	}

		/// <summary>
		/// Selects the list.
		/// </summary>
		/// <param name="where">Where.</param>
		public static List<MonoClientExcept> SelectList(ISql sql, string where=null)
		{
			List<MonoClientExcept> list = new List<MonoClientExcept>();
		
			string cmdTxt = "SELECT rec_id, client_type, comp_code, t, ver, ip, except, trace, server, site, except_type, last_update, client_id, level, location FROM mono_client_except";

			if (!string.IsNullOrEmpty(where))
				cmdTxt += " WHERE " + where;

			int i = 0;
			using(IRtMySqlDataReader r = sql.Exec(cmdTxt))
			{
				while (r.Read())
				{
					i = 0;
					MonoClientExcept item = new MonoClientExcept(r.GetUInt64(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetDateTime(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetInt32(i++),
						r.GetString(i++),
						r.GetDateTime(i++),
						r.GetInt32N(i++),
						r.GetStringN(i++),
						r.GetString(i++) );

					list.Add(item);
				}
			}
			return list;
		}

#endif
		#endregion

	}
}
