// $Id$

namespace VelvoVex.Core.DAO.Objects
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Diagnostics;
	using VelvoVex.Data.DataClients.Interface;
	using VelvoVex.Data.DataClients.MySqlConnector;

	/// <summary>
	/// Data Access Object class for the Dcrs3ReparseComp table.
	/// </summary>
	/// <remarks>
	/// All DAO classes are generated automatically by DaoCsGenerator.
	/// Do not modify this class manually!
	/// <para>GUID of generator configuration: 'b6d3f63d-b869-479c-a5cd-e7e11ffa34d1'</para>
	/// </remarks>
	[ SqlName( "dcrs3_reparse_comp" ) ]
	public class Dcrs3ReparseComp
	{

		/// <summary>
		/// Represents MySQL field 'id' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// Member of PRIMARY KEY
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "id", true, true) ]
		public int Id { get; private set; }


		/// <summary>
		/// Represents MySQL field 'comp_code' and datatype 'varchar(36)'
		/// </summary>
		/// <remarks>
		/// Coexistence group identifier (v4-format UUID)
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "comp_code" ) ]
		public string CompCode { get; private set; }


		/// <summary>
		/// Represents MySQL field 't_start' and datatype 'datetime'
		/// </summary>
		/// <remarks>
		/// Time point, when account calls gone into service.
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "t_start" ) ]
		public DateTime TStart { get; private set; }


		/// <summary>
		/// Represents MySQL field 'cmdb_user' and datatype 'varchar(255)'
		/// </summary>
		/// <remarks>
		/// (Optional) name of person that starts this group
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "cmdb_user" ) ]
		public string CmdbUser { get; private set; }


		/// <summary>
		/// Represents MySQL field 'cmdb_comment' and datatype 'varchar(255)'
		/// </summary>
		/// <remarks>
		/// user comment on this group
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "cmdb_comment" ) ]
		public string CmdbComment { get; private set; }


		/// <summary>
		/// Represents MySQL field 'group_stage' and datatype 'varchar(32)'
		/// </summary>
		/// <remarks>
		/// Valid values:
		/// planned
		/// paused
		/// running
		/// finished
		/// aborted
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "group_stage" ) ]
		public string _groupStage
		{
			get
			{
				// The column holds the description text of the EGroupStage member. GroupStage has
				// no SqlName, so only this string is read and written.
				return EnumExtension.GetEnumDescription(this.GroupStage);
			}
			set
			{
				this.GroupStage = (EGroupStage) EnumExtension.Parse(typeof(EGroupStage),value);
			}
		}

		/// <summary>
		/// The setter is private. The only public way to change the stage is assigning description
		/// text to _groupStage.
		/// </summary>
		public EGroupStage GroupStage { get; private set; }
		/// <summary>
		/// Represents MySQL field 'site_no' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// How many website was closed for logged in drivers and reports
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "site_no" ) ]
		public int? SiteNo { get; private set; }


		/// <summary>
		/// Represents MySQL field 'items_pending' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// 'Status view' variable.
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "items_pending" ) ]
		public int ItemsPending { get; private set; }


		/// <summary>
		/// Represents MySQL field 'items_running' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// 'Status view' variable.
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "items_running" ) ]
		public int ItemsRunning { get; private set; }


		/// <summary>
		/// Represents MySQL field 'items_success' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// 'Status view' variable.
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "items_success" ) ]
		public int ItemsSuccess { get; private set; }


		/// <summary>
		/// Represents MySQL field 'items_fail' and datatype 'int(11)'
		/// </summary>
		/// <remarks>
		/// 'Status view' variable.
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "items_fail" ) ]
		public int ItemsFail { get; private set; }


		/// <summary>
		/// Represents MySQL field 'created' and datatype 'timestamp'
		/// </summary>
		/// <remarks>
		/// Automatic TIMESTAMP update after each row update
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "created", false, true, false, true) ]
		public DateTime Created { get; private set; }


		/// <summary>
		/// Represents MySQL field 'updated' and datatype 'timestamp'
		/// </summary>
		/// <remarks>
		/// Automatic TIMESTAMP update after each row update
		/// <para>Read only</para>
		/// </remarks>
		[ SqlName( "updated", false, true, false, true) ]
		public DateTime Updated { get; private set; }


		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		[ DebuggerStepThrough ]
		public override string ToString()
		{
			return String.Format( "[Dcrs3ReparseComp Id='{0}' CompCode='{1}' TStart='{2}' CmdbUser='{3}' CmdbComment='{4}' GroupStage='{5}' SiteNo='{6}' ItemsPending='{7}' ItemsRunning='{8}' ItemsSuccess='{9}' ItemsFail='{10}' ]", Id, CompCode, TStart.MyDt(), CmdbUser, CmdbComment, GroupStage, SiteNo, ItemsPending, ItemsRunning, ItemsSuccess, ItemsFail);
		}

		/// <summary>
		/// Creates and returns a new Dcrs3ReparseComp object.
		/// </summary>
		[ DebuggerStepThrough ]
		public Dcrs3ReparseComp(
			string compCode,
			DateTime tStart,
			string cmdbUser,
			string cmdbComment,
			EGroupStage groupStage,
			int? siteNo,
			int itemsPending,
			int itemsRunning,
			int itemsSuccess,
			int itemsFail)
		{
			this.CompCode = compCode;
			this.TStart = tStart;
			this.CmdbUser = cmdbUser;
			this.CmdbComment = cmdbComment;
			this.GroupStage = groupStage;
			this.SiteNo = siteNo;
			this.ItemsPending = itemsPending;
			this.ItemsRunning = itemsRunning;
			this.ItemsSuccess = itemsSuccess;
			this.ItemsFail = itemsFail;
		}

		/// <summary>
		/// Creates and returns a new Dcrs3ReparseComp object.
		/// </summary>
		[ DebuggerStepThrough ]
		private Dcrs3ReparseComp(
			int p_Id,
			string p_CompCode,
			DateTime p_TStart,
			string p_CmdbUser,
			string p_CmdbComment,
			string p_GroupStage,
			int? p_SiteNo,
			int p_ItemsPending,
			int p_ItemsRunning,
			int p_ItemsSuccess,
			int p_ItemsFail,
			DateTime p_Created,
			DateTime p_Updated)
		{
			this.Id = p_Id;
			this.CompCode = p_CompCode;
			this.TStart = p_TStart;
			this.CmdbUser = p_CmdbUser;
			this.CmdbComment = p_CmdbComment;
			// Goes through _groupStage so the column text is parsed into GroupStage.
			this._groupStage = p_GroupStage;
			this.SiteNo = p_SiteNo;
			this.ItemsPending = p_ItemsPending;
			this.ItemsRunning = p_ItemsRunning;
			this.ItemsSuccess = p_ItemsSuccess;
			this.ItemsFail = p_ItemsFail;
			this.Created = p_Created;
			this.Updated = p_Updated;
		}

		/// <summary>
		/// Updates the current instance in database.
		/// </summary>
		[ DebuggerStepThrough ]
		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Inserts the current instance into its associated database table.
		/// </summary>
		[ DebuggerStepThrough ]
		public string Insert(ISql sql)
		{
			// Unlike the call log, this passes no primary-key or insert-option arguments and takes
			// whatever GetInsertQuery defaults to.
			string query = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(query);
			// Instances from the public constructor have Id 0 until this reads back the generated
			// id, narrowed to int.
			this.Id = (int) sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Selects a recird with specified keys from database and returns initialized object.
		/// If no record matches the keys, null is returned.
		/// </summary>
		[ DebuggerStepThrough ]
		public static Dcrs3ReparseComp Select(ISql sql, int id)
		{
			// Uses the bare column name id, matching the unqualified FROM in SelectList. An
			// unknown id gives an empty list and so null.
			string where = "id = " + sql.Esc(id);
			var result = SelectList(sql, where);
			if (result.Count == 0)
				return null;
			return result[0];
		}

		/// <summary>
		/// Selects all records from database matching the given criteria.
		/// </summary>
		[ DebuggerStepThrough ]
		public static List<Dcrs3ReparseComp> SelectList(ISql sql, string where = null )
		{
			List<Dcrs3ReparseComp> list = new List<Dcrs3ReparseComp>();
			// Column order fixes the reader ordinals and the private constructor's parameter
			// order. Names are unqualified, so a where passed here may use plain column names.
			string query = "SELECT id, comp_code, t_start, cmdb_user, cmdb_comment, group_stage, site_no, items_pending, items_running, items_success, items_fail, created, updated FROM dcrs3_reparse_comp";
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;
			int i = 0;
			using ( IRtMySqlDataReader r = sql.Exec(query) )
			{
				while (r.Read())
				{
					// Ordinals restart at 0 for each row.
					i = 0;
					// cmdb_user, cmdb_comment and site_no are read with the nullable getters to
					// match their optional columns. group_stage is passed as text.
					Dcrs3ReparseComp rec = new Dcrs3ReparseComp(
						r.GetInt32(i++) , 
						r.GetString(i++) , 
						r.GetDateTime(i++) , 
						r.GetStringN(i++) , 
						r.GetStringN(i++) , 
						r.GetString(i++) , 
						r.GetInt32N(i++) , 
						r.GetInt32(i++) , 
						r.GetInt32(i++) , 
						r.GetInt32(i++) , 
						r.GetInt32(i++) , 
						r.GetDateTime(i++) , 
						r.GetDateTime(i++) 
					);
					list.Add(rec);
				}
			}
			return list;
		}
	}
}
