/*
 * Maps rows of the tg_match_drv_log table to objects and back. The public constructor leaves Id
 * and T at their defaults, and Insert writes the row through SqlAtt, then copies the new key into
 * Id. Select and SelectList run a fixed column list through ISql.Exec and pass each row, column by
 * column, into the private constructor, so the column order and the constructor's parameter order
 * must match. BulkInsert packs many items into multi-row INSERT statements.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MySqlConnector;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects {
	[SqlNameAttribute("tg_match_drv_log", false, true, false, false, false)]
	public class TgMatchDrvLog : IDbCrud {

		[SqlNameAttribute("id", true, true, false, false, false)]
		public long Id { get; private set; }

		/// <summary>
		/// T is only set when a row is loaded from the database, so a new or freshly inserted item
		/// still holds DateTime's default here.
		/// </summary>
		[SqlNameAttribute("t", false, true, false, true, false)]
		public DateTime T { get; private set; }

		[SqlNameAttribute("mem_code", false, true, false, false, false)]
		public int MemCode { get; private set; }

		[SqlNameAttribute("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }

		[SqlNameAttribute("queue_id", false, true, false, false, false)]
		public long QueueId { get; private set; }

		[SqlNameAttribute("max_driver_data", false, true, false, false, false)]
		public DateTime MaxDriverData { get; private set; }

		[SqlNameAttribute("duty_items_passed", false, true, false, false, false)]
		public string DutyItemsPassed { get; private set; }

		[SqlNameAttribute("duty_items_clean", false, true, false, false, false)]
		public string DutyItemsClean { get; private set; }

		[SqlNameAttribute("img_id", false, true, false, false, false)]
		public long? ImgId { get; private set; }

		public override string ToString() {
			return string.Format("[TgMatchDrvLog Id='{0}' MemCode='{1}' CompCode='{2}' QueueId='{3}' MaxDriverData='{4}' DutyItemsPassed='{5}' DutyItemsClean='{6}' ImgId='{7}' ]",
				Id, MemCode, CompCode, QueueId, MaxDriverData.MyDt(), DutyItemsPassed, DutyItemsClean, ImgId);
		}

		public string ToString_PrimaryKey() {
			return string.Format("[PK Id='{0}' ]", Id);
		}

		// *** Constructors ***

		// Default Constructor
		public TgMatchDrvLog(
			int memCode,
			string compCode,
			long queueId,
			DateTime maxDriverData,
			string dutyItemsPassed,
			string dutyItemsClean,
			long? imgId) {

			this.MemCode = memCode;
			this.CompCode = compCode;
			this.QueueId = queueId;
			this.MaxDriverData = maxDriverData;
			this.DutyItemsPassed = dutyItemsPassed;
			this.DutyItemsClean = dutyItemsClean;
			this.ImgId = imgId;
		}

		// Private constructor for loading items from the database.
		private TgMatchDrvLog(
			long id,
			DateTime t,
			int memCode,
			string compCode,
			long queueId,
			DateTime maxDriverData,
			string dutyItemsPassed,
			string dutyItemsClean,
			long? imgId) {

			this.Id = id;
			this.T = t;
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.QueueId = queueId;
			this.MaxDriverData = maxDriverData;
			this.DutyItemsPassed = dutyItemsPassed;
			this.DutyItemsClean = dutyItemsClean;
			this.ImgId = imgId;
		}

		// *** CRUD ***

		// Update database from this item.
		public string Update(ISql sql) {
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		// Insert this item into the database.
		public string Insert(ISql sql) {

			var query = SqlAtt.GetInsertQuery(this, false, 0);
			sql.ExecNon(query);
			// LastInsertID is read straight after ExecNon, so it is the key of this insert; Id is
			// a long, so no cast is needed.
			this.Id = sql.LastInsertID;
			return query;
		}

		// *** Selection Routines ***

		// Select one item.
		public static TgMatchDrvLog Select(ISql sql, long id) {
			// The id is passed through sql.Esc before going into the WHERE text; an id with no row
			// gives an empty list, and so null.
			string where = "id = " + sql.Esc(id);

			var list = SelectList(sql, where);
			if (list.Count == 0) {
				return null;
			}

			return list[0];
		}

		// Select all items returned in a list.
		public static List<TgMatchDrvLog> SelectList(ISql sql, string where = null) {
			var coll = new List<TgMatchDrvLog>();
			string query = "SELECT id, t, mem_code, comp_code, queue_id, max_driver_data, duty_items_passed, duty_items_clean, img_id FROM tg_match_drv_log";

			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}

			// f goes back to 0 for every row and moves up once per getter, so each getter takes
			// the next column of the SELECT list; adding a column means changing the query and
			// this call at the same position.
			int f = 0;
			using (var r = sql.Exec(query)) {
				while (r.Read()) {
					f = 0;
					var item = new TgMatchDrvLog(
						r.GetInt64(f++),
						r.GetDateTime(f++),
						r.GetInt32(f++),
						r.GetString(f++),
						r.GetInt64(f++),
						r.GetDateTime(f++),
						r.GetString(f++),
						r.GetString(f++),
						r.GetInt64N(f++));

					coll.Add(item);
				}
			}
			return coll;
		}

		public static void BulkInsert(ISql sqlPar, IEnumerable<TgMatchDrvLog> items, bool includePrimaryKey = false) {
			// An empty sequence returns without sending any statement.
			if (items.Count() == 0) {
				return;
			}
			var sb = new System.Text.StringBuilder();
			foreach (var item in items) {
				// An empty buffer, at the start or just after a flush, gets an INSERT header built
				// from the current item; later items are added as comma-separated value rows.
				if (sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, 0));
				} else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// Once the text passes 1047552 characters it is run as one statement and the
				// buffer is cleared, so the next item opens a new statement with its own header;
				// with rows of about 200 characters, each statement carries roughly 5,200 rows.
				if (sb.Length > 1047552) {
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			// Sends the rows left over after the last flush.
			if (sb.Length > 0) {
				sqlPar.ExecNon(sb);
			}
		}
	}
}
