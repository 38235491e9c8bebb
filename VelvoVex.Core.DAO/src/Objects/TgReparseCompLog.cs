/*
 * Maps rows of tg_reparse_comp_log to objects and back. Insert and Update write through the
 * attribute-driven query builders, and Select and SelectList read rows by fixed column positions.
 * Every column except Id can be set from outside. An object can be made empty, with only an Id, or
 * with the caller's fields, and Insert fills in Id from the database.
 */
using System;
using System.Collections.Generic;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName( "tg_reparse_comp_log" )]
	public class TgReparseCompLog
	{
		#region "Properties"

		[SqlName("id", true, true, false, false, false)]
		public int Id { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("site_no")]
		public int? SiteNo { get; set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; set; }

		[SqlName("reason")]
		public string Reason { get; set; }

		[SqlName("system_name")]
		public string SystemName { get; set; }

		[SqlName("system_user")]
		public string SystemUser { get; set; }

		[SqlName("t_start")]
		public DateTime TStart { get; set; }

		#endregion

		#region "Constructors"

		/// <summary>
		/// Lists every property except Created.
		/// </summary>
		public override string ToString()
		{
			return $@"[TgReparseCompLog Id='{this.Id}' CompCode='{this.CompCode}' SiteNo='{this.SiteNo}' Reason='{this.Reason}' SystemName='{this.SystemName}' SystemUser='{this.SystemUser}' TStart='{this.TStart.MyDt()}' ]";
		}

		public TgReparseCompLog()
		{

		}

		/// <summary>
		/// Sets only Id; every other property keeps its default until it is assigned.
		/// </summary>
		public TgReparseCompLog( int id )
		{
			this.Id = id;
		}

		/// <summary>
		/// New entry: Id stays 0 until Insert, and Created keeps DateTime.MinValue unless the
		/// caller sets it or the row is read back.
		/// </summary>
		public TgReparseCompLog(string compCode, int? siteNo, string reason, string systemName, string systemUser, DateTime tStart)
		{
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.Reason = reason;
			this.SystemName = systemName;
			this.SystemUser = systemUser;
			this.TStart = tStart;
		}

		private TgReparseCompLog(int id, string compCode, int? siteNo, DateTime created, string reason, string systemName, string systemUser, DateTime tStart)
		{
			this.Id = id;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.Created = created;
			this.Reason = reason;
			this.SystemName = systemName;
			this.SystemUser = systemUser;
			this.TStart = tStart;
		}

		#endregion

		#region "Query methods"

		public string Update( ISql sql )
		{
			string sqlUpdate = this.GetUpdateQuery();
			sql.ExecNon( commandText: sqlUpdate );
			return sqlUpdate;
		}

		/// <summary>
		/// Id is taken from sql.LastInsertID right after ExecNon on the same connection and is
		/// narrowed to int.
		/// </summary>
		public string Insert( ISql sql )
		{
			string sqlInsert = this.GetInsertQuery();
			sql.ExecNon( commandText: sqlInsert );
			this.Id = (int)sql.LastInsertID;
			return sqlInsert;
		}

		/// <summary>
		/// The int key is formatted straight into the condition text. Returns null when no row
		/// matches, otherwise the first row.
		/// </summary>
		public static TgReparseCompLog Select( ISql sql, int id )
		{
			string where = $@"id = {id.ToString()}";
			List<TgReparseCompLog> l = SelectList( sql, @where: @where );
			if ( l.Count == 0 )
			{
				return null;
			}

			return l[0];
		}

		public static List<TgReparseCompLog> SelectList( ISql sql, string @where = null )
		{
			List<TgReparseCompLog> l = new List<TgReparseCompLog>();

			string sqlSelect = @"SELECT id, comp_code, site_no, created, reason, system_name, system_user, t_start FROM tg_reparse_comp_log";

			if ( !string.IsNullOrEmpty( @where ) )
			{
				sqlSelect = $@"{sqlSelect} WHERE {@where}";
			}

			using ( IRtMySqlDataReader r = sql.Exec( commandText: sqlSelect ) )
			{
				while ( r.Read() )
				{
					// Ordinals 0 to 7 must match the SELECT column list above, with created at 3,
					// so adding or moving a column means changing both places.
					TgReparseCompLog dummy = new TgReparseCompLog(
						id: r.GetInt32( ord: 0 ),
						compCode: r.GetString( ord: 1 ),
						siteNo: r.GetInt32N( ord: 2 ),
						created: r.GetDateTime( ord: 3 ),
						reason: r.GetString( ord: 4 ),
						systemName: r.GetString( ord: 5 ),
						systemUser: r.GetString( ord: 6 ),
						tStart: r.GetDateTime( ord: 7 )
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
