/*
 * Maps rows of tg_reparse_log to objects. Each row has a member code, company code, reason, system
 * name and user, a long queue id, a start time and an optional comp_log_id. Insert and Update go
 * through the attribute-driven query builders, and Insert stores the generated id back into Id.
 * Select fetches one row by id, and SelectList reads matching rows by fixed column positions. Id
 * and Created have private setters: Id comes only from the id constructor, Insert or a read row,
 * and Created only from a read row.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName( "tg_reparse_log" )]
	public class TgReparseLog
	{
		#region "Properties"

		[SqlName("id", true, true, false, false, false)]
		public int Id { get; private set; }

		[SqlName("mem_code")]
		public int MemCode { get; set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("reason")]
		public string Reason { get; set; }

		[SqlName("system_name")]
		public string SystemName { get; set; }

		[SqlName("system_user")]
		public string SystemUser { get; set; }

		/// <summary>
		/// Stored as long and read with GetInt64, so unlike Id it is not narrowed to int.
		/// </summary>
		[SqlName("queue_id")]
		public long QueueId { get; set; }

		[SqlName("t_start")]
		public DateTime TStart { get; set; }

		/// <summary>
		/// Nullable; read with GetInt32N, so a NULL column stays null rather than becoming 0.
		/// </summary>
		[SqlName("comp_log_id")]
		public int? CompLogId { get; set; }
		#endregion

		#region "Constructors"
		/// <summary>
		/// Lists every property except Created.
		/// </summary>
		public override string ToString()
		{
			return $@"[TgReparseLog Id='{this.Id}' MemCode='{this.MemCode}' CompCode='{this.CompCode}' Reason='{this.Reason}' SystemName='{this.SystemName}' SystemUser='{this.SystemUser}' QueueId='{this.QueueId}' TStart='{this.TStart.MyDt()}' CompLogId='{this.CompLogId}' ]";
		}

		public TgReparseLog()
		{

		}

		public TgReparseLog( int id )
		{
			this.Id = id;
		}

		/// <summary>
		/// New entry: Id stays 0 until Insert, and Created keeps DateTime.MinValue because only the
		/// private constructor sets it.
		/// </summary>
		public TgReparseLog(int memCode, string compCode, string reason, string systemName, string systemUser, long queueId, DateTime tStart, int? compLogId)
		{
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.Reason = reason;
			this.SystemName = systemName;
			this.SystemUser = systemUser;
			this.QueueId = queueId;
			this.TStart = tStart;
			this.CompLogId = compLogId;
		}

		private TgReparseLog(int id, int memCode, DateTime created, string compCode, string reason, string systemName, string systemUser, long queueId, DateTime tStart, int? compLogId)
		{
			this.Id = id;
			this.MemCode = memCode;
			this.Created = created;
			this.CompCode = compCode;
			this.Reason = reason;
			this.SystemName = systemName;
			this.SystemUser = systemUser;
			this.QueueId = queueId;
			this.TStart = tStart;
			this.CompLogId = compLogId;
		}
		#endregion

		#region "Query methods"

		public string Update( ISql sql )
		{
			string sqlUpdate = this.GetUpdateQuery();
			sql.ExecNon( commandText: sqlUpdate );
			return sqlUpdate;
		}

		public string Insert( ISql sql )
		{
			string sqlInsert = this.GetInsertQuery();
			sql.ExecNon( commandText: sqlInsert );
			this.Id = (int)sql.LastInsertID;
			return sqlInsert;
		}

		/// <summary>
		/// Returns null when no row has the id, otherwise the first row returned.
		/// </summary>
		public static TgReparseLog Select( ISql sql, int id )
		{
			string where = $@"id = {id.ToString()}";
			List<TgReparseLog> l = SelectList( sql, @where: @where );
			if ( l.Count == 0 )
			{
				return null;
			}

			return l[0];
		}

		public static List<TgReparseLog> SelectList( ISql sql, string @where = null )
		{
			List<TgReparseLog> l = new List<TgReparseLog>();

			string sqlSelect = @"SELECT id, mem_code, created, comp_code, reason, system_name, system_user, queue_id, t_start, comp_log_id FROM tg_reparse_log";

			if ( !string.IsNullOrEmpty( @where ) )
			{
				sqlSelect = $@"{sqlSelect} WHERE {@where}";
			}

			using ( IRtMySqlDataReader r = sql.Exec( commandText: sqlSelect ) )
			{
				while ( r.Read() )
				{
					// Ordinals 0 to 9 follow the SELECT list above, where created is column 2,
					// between mem_code and comp_code; reordering either side misreads every later
					// column.
					TgReparseLog dummy = new TgReparseLog(
						id: r.GetInt32( ord: 0 ),
						memCode: r.GetInt32( ord: 1 ),
						created: r.GetDateTime( ord: 2 ),
						compCode: r.GetString( ord: 3 ),
						reason: r.GetString( ord: 4 ),
						systemName: r.GetString( ord: 5 ),
						systemUser: r.GetString( ord: 6 ),
						queueId: r.GetInt64( ord: 7 ),
						tStart: r.GetDateTime( ord: 8 ),
						compLogId: r.GetInt32N( ord: 9 )
					);
					l.Add( item: dummy );
				}
			}

			// An empty list, never null, when nothing matches.
			return l;
		}
		#endregion
	}
}
