/*
 * Maps rows of the tg_const_drive table to objects and back. The public constructor builds a new
 * record without an Id or Created value. Insert writes it and then reads the generated key into
 * Id. Select and SelectList rebuild records from a reader through the private constructor. Update
 * and both insert paths get their SQL text from SqlAtt, working from the SqlName attributes, while
 * the SELECT text is written out here, and BulkInsert batches many records into multi-row INSERT
 * statements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("tg_const_drive", false, true, false)]
	public class TgConstDrive : IDbCrud {
		
		[SqlName("id", true, true, false, false, true)]
		public UInt32 Id { get; private set; }
		
		[SqlName("t_const_drive", false, true, false)]
		public DateTime TConstDrive { get; private set; }
		
		[SqlName("gnss_t", false, true, false)]
		public DateTime GnssT { get; private set; }
		
		[SqlName("gnss_accuracy", false, true, false)]
		public byte GnssAccuracy { get; private set; }
		
		[SqlName("gnss_lat", false, true, false)]
		public Decimal GnssLat { get; private set; }
		
		[SqlName("gnss_lon", false, true, false)]
		public Decimal GnssLon { get; private set; }
		
		[SqlName("odo", false, true, false)]
		public UInt32? Odo { get; private set; }
		
		[SqlName("tg_card_img_rec_id", false, true, false)]
		public Int64 TgCardImgRecId { get; private set; }
		
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }
		

		public override String ToString() {
			return string.Format("[TgConstDrive Id='{0}' TConstDrive='{1}' GnssT='{2}' GnssAccuracy='{3}' GnssLat='{4}' GnssLon='{5}' Odo='{6}' TgCardImgRecId='{7}' ]", Id, TConstDrive.MyDt(), GnssT.MyDt(), GnssAccuracy, GnssLat, GnssLon, Odo, TgCardImgRecId);
		}

		public string ToString_PrimaryKey() {
			return string.Format("[PK Id='{0}' ]", Id);
		}

		/// <summary>
		/// Used for new records: Id stays 0 and Created stays DateTime.MinValue, because only the
		/// private constructor sets Created and only Insert fills Id.
		/// </summary>
		public TgConstDrive(System.DateTime tConstDrive, System.DateTime gnssT, byte gnssAccuracy, System.Decimal gnssLat, System.Decimal gnssLon, System.UInt32? odo, System.Int64 tgCardImgRecId) {
			TConstDrive = tConstDrive;
			GnssT = gnssT;
			GnssAccuracy = gnssAccuracy;
			GnssLat = gnssLat;
			GnssLon = gnssLon;
			Odo = odo;
			TgCardImgRecId = tgCardImgRecId;
		}

		private TgConstDrive(System.UInt32 id, System.DateTime tConstDrive, System.DateTime gnssT, byte gnssAccuracy, System.Decimal gnssLat, System.Decimal gnssLon, System.UInt32? odo, System.Int64 tgCardImgRecId, System.DateTime created) {
			Id = id;
			TConstDrive = tConstDrive;
			GnssT = gnssT;
			GnssAccuracy = gnssAccuracy;
			GnssLat = gnssLat;
			GnssLon = gnssLon;
			Odo = odo;
			TgCardImgRecId = tgCardImgRecId;
			Created = created;
		}

		public string Update(ISql sql) {
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public string Insert(ISql sql) {
			return Insert(sql, default(SqlAtt.EInsertOption));
		}

		/// <summary>
		/// Passes false to GetInsertQuery, the same value BulkInsert uses by default for
		/// includePrimaryKey. After running the query it copies sql.LastInsertID into Id, so later
		/// calls on this object see the key the database assigned.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			Id = (UInt32)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Returns null when no row matches, otherwise the first entry SelectList returns for the
		/// escaped id.
		/// </summary>
		public static TgConstDrive Select(ISql sql, UInt32 id) {
			string where = "id = " + sql.Esc(id);
			List<TgConstDrive> entries = SelectList(sql, where);

			if (entries.Count == 0) {
				// Does not exist
				return null;
			}

			return entries[0];
		}

		public static List<TgConstDrive> SelectList(ISql sql, string where = null) {
			var data = new List<TgConstDrive>();
			string query = "SELECT id, t_const_drive, gnss_t, gnss_accuracy, gnss_lat, gnss_lon, odo, tg_card_img_rec_id, created FROM " + "tg_const_drive";

			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			// The reader calls must stay in the order of the SELECT list, which is also the
			// private constructor's parameter order; inc is reset for each row so every row is
			// read from column 0.
			int inc = 0;

			using (var r = sql.Exec(query)) {
				while (r.Read()) {
					inc = 0;
					TgConstDrive entry = new TgConstDrive(
								r.GetUInt32(inc++), // id
								r.GetDateTime(inc++), // t_const_drive
								r.GetDateTime(inc++), // gnss_t
								r.GetByte(inc++), // gnss_accuracy
								r.GetDecimal(inc++), // gnss_lat
								r.GetDecimal(inc++), // gnss_lon
								r.GetUInt32N(inc++), // odo
								r.GetInt64(inc++), // tg_card_img_rec_id
								r.GetDateTime(inc++) // created
								);

					data.Add(entry);
				}
			}
			return data;
		}

		/// <summary>
		/// Rows are appended after one insert header, separated by commas. Once the text passes
		/// maxPacketSize minus 1024 characters, the batch is sent and the builder emptied, so the
		/// next item starts a new header. For example, with a maxPacketSize of 4096 a batch is sent
		/// as soon as it exceeds 3072 characters, and any remainder goes out after the loop.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TgConstDrive> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = default(SqlAtt.EInsertOption)) {
			if (items == null || items.Count() == 0)
				return;

			StringBuilder query = new StringBuilder();

			foreach (var i in items) {
				if (query.Length == 0)
					query.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
				else
					query.Append(", ");

				query.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));

				if (query.Length > SqlAtt.maxPacketSize - 1024) {
					sql.ExecNon(query);
					query.Length = 0;
				}
			}

			if (query.Length > 0)
				sql.ExecNon(query);
		}
		
	}
}
