/*
 * Maps rows of tg_microlise_event_location to objects and back. The SqlName attributes tell SqlAtt
 * which column each property feeds, and SqlAtt builds the insert and update statements from them.
 * Reads go the other way: SelectList runs a fixed column list and feeds each row, by position,
 * into the private constructor that also sets the key and timestamps. BulkInsert batches many
 * objects into multi-row inserts through the same SqlAtt helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_microlise_event_location")]
	public class TgMicroliseEventLocation : IDbCrud
	{
		/// <summary>
		/// The database assigns this value on insert. Insert copies it back from the connection,
		/// and rows read from the table get it through the private constructor.
		/// </summary>
		[SqlName("id", PrimaryKey: true, AutoIncrement: true)]
		public int Id { get; private set;}

		[SqlName("comp_code")]
		public string CompCode { get; set; }

		[SqlName("veh_code")]
		public string VehCode { get; set; }

		[SqlName("vin")]
		public string Vin { get; set; }

		[SqlName("event_type")]
		public string EventType { get; set; }

		[SqlName("event_t")]
		public DateTime EventT { get; set; }

		[SqlName("latitude")]
		public double Latitude { get; set; }

		[SqlName("longitude")]
		public double Longitude { get; set; }

		[SqlName("course_in_degrees")]
		public float? CourseInDegrees { get; set; }

		[SqlName("speed_in_metres_per_second")]
		public float? SpeedInMetresPerSecond { get; set; }

		/// <summary>
		/// Marked ReadOnly for SqlAtt, and its private setter means only rows rebuilt by SelectList
		/// carry a value; new objects keep the default DateTime.
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }

		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; private set; }

		public override string ToString()
		{
			return $"[TgMicroliseEventLocation Id='{this.Id}' CompCode='{this.CompCode}' VehCode='{this.VehCode}' Vin='{this.Vin}' EventType='{this.EventType}' EventT='{this.EventT.MyDt()}' Latitude='{this.Latitude}' Longitude='{this.Longitude}' CourseInDegrees='{this.CourseInDegrees}' SpeedInMetresPerSecond='{this.SpeedInMetresPerSecond}' ]";
		}

		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{this.Id}' ]";
		}

		/// <summary>
		/// Builds a new, unsaved record, so Id, Created and Updated keep their defaults until the
		/// row is inserted or read back.
		/// </summary>
		public TgMicroliseEventLocation(string compCode, string vehCode, string vin, string eventType, DateTime eventT, double latitude, double longitude, float? courseInDegrees, float? speedInMetresPerSecond)
		{
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.Vin = vin;
			this.EventType = eventType;
			this.EventT = eventT;
			this.Latitude = latitude;
			this.Longitude = longitude;
			this.CourseInDegrees = courseInDegrees;
			this.SpeedInMetresPerSecond = speedInMetresPerSecond;
		}

		/// <summary>
		/// Used by SelectList to rebuild a stored row with its key and timestamps; the parameter
		/// order follows the column order of the select.
		/// </summary>
		private TgMicroliseEventLocation(int id, string compCode, string vehCode, string vin, string eventType, DateTime eventT, double latitude, double longitude, float? courseInDegrees, float? speedInMetresPerSecond, DateTime created, DateTime updated)
		{
			this.Id = id;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.Vin = vin;
			this.EventType = eventType;
			this.EventT = eventT;
			this.Latitude = latitude;
			this.Longitude = longitude;
			this.CourseInDegrees = courseInDegrees;
			this.SpeedInMetresPerSecond = speedInMetresPerSecond;
			this.Created = created;
			this.Updated = updated;
		}

		public string Update(ISql sql)
		{
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}


		public string Insert(ISql sql)
		{
			return this.Insert(sql, SqlAtt.EInsertOption.None);
		}


		/// <summary>
		/// Id is left out of the insert so the auto-increment column chooses it. LastInsertID is
		/// then read right after ExecNon on the same ISql and cast to int to fit Id.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption);

			sql.ExecNon(query);

			this.Id = (int)sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// Escapes the key and reuses SelectList, returning null when no row has that id and
		/// otherwise the first row found.
		/// </summary>
		public static TgMicroliseEventLocation Select(ISql sql, int id)
		{
			string where = "id = " + sql.Esc(id);

			List<TgMicroliseEventLocation> items = SelectList(sql, where);

			if(items.Count == 0)
			{
				return null;
			}
			return items[0];
		}


		/// <summary>
		/// The where text is appended after WHERE exactly as given, so it must be a valid SQL
		/// condition with its values already escaped; null or empty returns every row.
		/// </summary>
		public static List<TgMicroliseEventLocation> SelectList(ISql sql, string where = null)
		{
			List<TgMicroliseEventLocation> items = new List<TgMicroliseEventLocation>();

			string query = "SELECT id, comp_code, veh_code, vin, event_type, event_t, latitude, longitude, course_in_degrees, speed_in_metres_per_second, created, updated FROM tg_microlise_event_location";
			if(!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			int n = 0;
			using (IRtMySqlDataReader r = sql.Exec(query))
			{
				while(r.Read())
				{
					// Reset for each row so the ordinals run 0 to 11 in the same order as the
					// SELECT column list; adding or moving a column means changing both places.
					n = 0;

					TgMicroliseEventLocation newItem = new TgMicroliseEventLocation(
						id:r.GetInt32(n++),
						compCode:r.GetString(n++),
						vehCode:r.GetString(n++),
						vin:r.GetString(n++),
						eventType:r.GetString(n++),
						eventT:r.GetDateTime(n++),
						latitude:r.GetDouble(n++),
						longitude:r.GetDouble(n++),
						courseInDegrees:r.GetFloatN(n++),
						speedInMetresPerSecond:r.GetFloatN(n++),
						created:r.GetDateTime(n++),
						updated:r.GetDateTime(n++));

					items.Add(newItem);
				}
			}

			return items;
		}

		/// <summary>
		/// Rows are joined into one INSERT header followed by comma-separated value groups. Once
		/// the text passes 1023 * 1024 = 1,047,552 characters, the batch runs and the builder is
		/// cleared, so the next item starts a fresh header. Three small rows, for example, make one
		/// statement that runs after the loop.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<TgMicroliseEventLocation> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			if (items == null || items.Count() == 0)
			{
				return;
			}

			StringBuilder query = new StringBuilder();
			foreach (TgMicroliseEventLocation item in items)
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

				if (query.Length > 1023 * 1024) // 1Mb-ish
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
	}
}
