/*
 * Maps rows of table tmp_fix_tg_vu_speed_min_new to objects keyed by image id, and writes them
 * back with queries built by SqlAtt and run on an ISql. The fix state is an enum in code but its
 * Description text in the column; the _fixState property converts between the two, so the reading
 * constructor passes text through it. SelectList reads the columns in a fixed order that must
 * match the private constructor, and Select narrows that to one key. BulkInsert packs many objects
 * into multi-row INSERT statements that stay near a size cap.
 */
using System;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
	#region Class TmpFixTgVuSpeedMinNew
	[SqlName("tmp_fix_tg_vu_speed_min_new")]
	public class TmpFixTgVuSpeedMinNew : IDbCrud
	{
		/// <summary>
		/// Each member's Description is the exact text stored in fix_state; new and fixed carry an
		/// @ because they are C# keywords.
		/// </summary>
		public enum EFixState
		{
			[Description("new")]	@new,
			[Description("no_fix_needed")]	noFixNeeded,
			[Description("pending")]	pending,
			[Description("fixed")]	@fixed,
			[Description("error")]	error
		}

		#region Attributes
		[SqlName("image_id", true, true)]
		public long ImageId { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("db_host")]
		public string DbHost { get; set; }

		[SqlName("fix_state")]
		public string _fixState{ 
			get{ return FixState.GetEnumDescription(); } 
			set{ FixState = (EFixState)EnumExtension.Parse(typeof(EFixState), value); } 
		}

		/// <summary>
		/// Carries no SqlName attribute; the column is reached through _fixState.
		/// </summary>
		public EFixState FixState{ get; set; }

		[SqlName("all_lines")]
		public int? AllLines { get; set; }

		[SqlName("fix_lines")]
		public int? FixLines { get; set; }

		/// <summary>
		/// Has no public setter and is assigned only by the reading constructor, so objects from
		/// the public constructor keep default(DateTime) until they are reloaded.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }
		#endregion

		#region Constructor
		public TmpFixTgVuSpeedMinNew (long imageId, string compCode, string dbHost, EFixState fixState, int? allLines, int? fixLines)
		{
			ImageId = imageId;
			CompCode = compCode;
			DbHost = dbHost;
			FixState = fixState;
			AllLines = allLines;
			FixLines = fixLines;
		}

		/// <summary>
		/// Used only by SelectList; it takes the fix state as column text and routes it through
		/// _fixState.
		/// </summary>
		private TmpFixTgVuSpeedMinNew (long imageId, string compCode, string dbHost, string fixState, int? allLines, int? fixLines, DateTime created)
		{
			ImageId = imageId;
			CompCode = compCode;
			DbHost = dbHost;
			_fixState = fixState;
			AllLines = allLines;
			FixLines = fixLines;
			Created = created;
		}
		#endregion

		#region ToString
		public override string ToString () {
			return $"[TmpFixTgVuSpeedMinNew ImageId='{ImageId}' CompCode='{CompCode}' DbHost='{DbHost}' FixState='{FixState}' AllLines='{AllLines}' FixLines='{FixLines}' ]";
		}

		public string ToString_PrimaryKey () {
			return $"[PK ImageId='{ImageId}' ]";
		}
		#endregion

		#region Update & Insert
		// Update
		public string Update (ISql sql) {
			// Returns the executed query text so the caller can log it.
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		// Insert Default
		public string Insert (ISql sql) {
			return this.Insert(sql, SqlAtt.EInsertOption.NONE);
		}

		// Insert
		public string Insert (ISql sql, SqlAtt.EInsertOption insertOption) {
			// The second argument is true here, matching BulkInsert's includePrimaryKey default;
			// no generated id is read back afterwards.
			var query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}
		#endregion

		#region Select
		// Select
		public static TmpFixTgVuSpeedMinNew Select (ISql sql, long imageId) {
			// The key goes through sql.Esc before it is embedded in the condition.
			var where = $"image_id = {sql.Esc(imageId)}";
			var items = SelectList(sql, where);
			if (items.Count == 0)
				return null;
			return items[0];
		}

		// List
		public static List<TmpFixTgVuSpeedMinNew> SelectList (ISql sql, string where = null) {
			var list = new List<TmpFixTgVuSpeedMinNew>();
			var query = "SELECT image_id, comp_code, db_host, fix_state, all_lines, fix_lines, created FROM tmp_fix_tg_vu_speed_min_new";
			
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			
			int i = 0;
			using(var reader = sql.Exec(query))
				while(reader.Read())
				{
					// The index resets for each row, and the order of the i++ reads must follow
					// both the SELECT list and the constructor's parameters; db_host, all_lines
					// and fix_lines use the nullable getters.
					i = 0;
					TmpFixTgVuSpeedMinNew item = new TmpFixTgVuSpeedMinNew(
						reader.GetInt64(i++),
						reader.GetString(i++),
						reader.GetStringN(i++),
						reader.GetString(i++),
						reader.GetInt32N(i++),
						reader.GetInt32N(i++),
						reader.GetDateTime(i++)
					);
					list.Add(item);
				}
			return list;
		}
		#endregion

		#region Bulk Insert
		public static void BulkInsert(ISql sql, IEnumerable<TmpFixTgVuSpeedMinNew> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.NONE)
		{
			if (items == null || items.Count() == 0)
				return;
			
			var sb = new System.Text.StringBuilder();
			foreach(var item in items) {
				// The first item of each batch begins the statement with the insert header, and
				// later items are joined with a comma.
				if (sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				
				// 1047552 is 1023 × 1024 characters. The check runs after a row is appended, so
				// one statement can exceed the cap by a single row; after the flush the buffer is
				// empty, and the next item starts a fresh header.
				if (sb.Length > 1047552) { // 1MB
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends whatever the last partial batch holds.
			if (sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}
		#endregion
	}
	#endregion
}
