using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("mono_startup_log", false, true, false, false, false)]
	public class MonoStartupLog
	{

		[SqlName("rec_id", true, true, false, false, false)]
		public uint RecId { get; private set; }

		[SqlName("server", false, true, false, false, false)]
		public string Server { get; set; }

		[SqlName("program", false, true, false, false, false)]
		public string Program { get; set; }

		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }

		[SqlName("comment", false, true, false, false, false)]
		public string Comment { get; set; }



		/// <summary>
		/// Used for debugging
		/// </summary>
		/// <returns></returns>
		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format (@"[MonoStartupLog RecId='{0}' Server='{1}' Program='{2}' Comment='{3}' ]", RecId, Server, Program,Comment);
		
		}

		#region Constructors

		public MonoStartupLog() {}

		public MonoStartupLog(uint recId)
		{
			this.RecId=recId;
			
		}
		public MonoStartupLog(uint recId, string server, string program, DateTime t, string comment)
		{
			this.RecId=recId;
			this.Server=server;
			this.Program=program;
			this.T=t;
			this.Comment=comment;
			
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
			this.RecId = (uint) sql.LastInsertID;
			return reSql;
		}

		/// <summary>
		/// Selects the object from the database.
		/// </summary>
		public static MonoStartupLog Select(ISql sql, uint id)
		{
			string where = "rec_id = " + id;
			List<MonoStartupLog> list = SelectList(sql, where:where);
			if (list.Count == 0)
				return null;
			return list[0];
	 	}

		/// <summary>
		/// Selects the list.
		/// </summary>
		/// <param name="where">Where.</param>
		public static List<MonoStartupLog> SelectList(ISql sql, string where=null)
		{
			List<MonoStartupLog> list = new List<MonoStartupLog>();
		
			string cmdTxt = "SELECT rec_id, server, program, t, comment FROM mono_startup_log";

			if (!string.IsNullOrEmpty(where))
				cmdTxt += " WHERE " + where;

			using(IRtMySqlDataReader r = sql.Exec(cmdTxt))
			{
				while (r.Read())
				{
					MonoStartupLog item = new MonoStartupLog(r.GetUInt32(0),
						r.GetString(1),
						r.GetString(2),
						r.GetDateTime(3),
						r.GetString(4) );

					list.Add(item);
				}
			}
			return list;
		}

#endif
		#endregion

	}
}
