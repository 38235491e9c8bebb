/*
 * Maps rows of tg_gfp_comp_points to objects, each keyed by comp_code together with tg_code,
 * gfp_type and gfp_band, and holding a points value and a user_mem_code. As in TgGfp, SelectList
 * runs a fixed SELECT and reads columns by position into the private constructor, Select narrows
 * it to one full key, and Update, Insert and BulkInsert build their SQL through SqlAtt from the
 * SqlName attributes. Points, UserMemCode, GfpType and GfpBand have public setters, so a loaded
 * object can be changed and then written back with Update.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_gfp_comp_points")]
	public class TgGfpCompPoints : IDbCrud
    {
        #region Primary Key

		/// <summary>
		/// e.g. TRA
		/// </summary>
		[SqlName("comp_code", PrimaryKey: true, ReadOnly: true)]
		public string CompCode { get; private set; } // e.g. TRA

		/// <summary>
		/// DD47FD , Tacho-Driver, etc
		/// </summary>
		[SqlName("tg_code", PrimaryKey: true, ReadOnly: true)]
		public string TgCode { get; private set; } // DD47FD , Tacho-Driver, etc

		/// <summary>
		/// MaxTime, MinBreakAfter, etc
		/// </summary>
		[SqlName("gfp_type", PrimaryKey: true, ReadOnly: true)]
		public string GfpType { get; set; } // MaxTime, MinBreakAfter, etc

		/// <summary>
		/// GfpType and GfpBand are key columns with public setters, while CompCode and TgCode can
		/// only be set inside the class; changing them changes the key values the object carries
		/// into Update and Insert.
		/// </summary>
		[SqlName("gfp_band", PrimaryKey: true, ReadOnly: true)]
		public byte GfpBand { get; set; }

		#endregion

		/// <summary>
		/// Points is read with GetDecimal in SelectList and can be changed after loading.
		/// </summary>
		[SqlName("points")]
		public decimal Points { get; set; }

		[SqlName("user_mem_code")]
		public int UserMemCode { get; set; }

		[SqlName("created")]
		public DateTime Created { get; private set; }

		/// <summary>
		/// Set only by the private constructor from a read row; objects from the public constructor
		/// keep DateTime's default.
		/// </summary>
		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; private set; }

		#region Basic Overrides

		public override string ToString()
		{
			return $"[TgGfpCompPoints CompCode='{CompCode}' TgCode='{TgCode}' GfpType='{GfpType}' GfpBand='{GfpBand}' Points='{Points}' UserMemCode='{UserMemCode}' Created='{Created.MyDt()}' ]";
		}

		public string ToString_PrimaryKey()
		{
			return $"[PK CompCode='{CompCode}' TgCode='{TgCode}' GfpType='{GfpType}' GfpBand='{GfpBand}' ]";
		}

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to be used programatically for new objects not in the database.
        /// </summary>
        public TgGfpCompPoints
		(
			string compCode // e.g. TRA
			, string tgCode // DD47FD , Tacho-Driver, etc
			, string gfpType // MaxTime, MinBreakAfter, etc
			, byte gfpBand
			, decimal points
			, int userMemCode
			, DateTime created
		)
		{
			CompCode = compCode;
			TgCode = tgCode;
			GfpType = gfpType;
			GfpBand = gfpBand;
			Points = points;
			UserMemCode = userMemCode;
			Created = created;
		}

		/// <summary>
		/// Constructor to be used from Select and SelectList statements.
		/// </summary>
		private TgGfpCompPoints
		(
			string compCode // e.g. TRA
			, string tgCode // DD47FD , Tacho-Driver, etc
			, string gfpType // MaxTime, MinBreakAfter, etc
			, byte gfpBand
			, decimal points
			, int userMemCode
			, DateTime created
			, DateTime updated
		)
		{
			CompCode = compCode;
			TgCode = tgCode;
			GfpType = gfpType;
			GfpBand = gfpBand;
			Points = points;
			UserMemCode = userMemCode;
			Created = created;
			Updated = updated;
		}

        #endregion

        #region Database Functions

        public string Update(ISql sql)
        {
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, SqlAtt.EInsertOption.Insert);
        }

		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
			// includePrimaryKey is true, so all four key values are written with the row.
			string query = SqlAtt.GetInsertQuery(this, includePrimaryKey : true, insertOption);
			sql.ExecNon(query);
			return query;
        }

		public static TgGfpCompPoints Select(ISql sql, string compCode, string tgCode, string gfpType, byte gfpBand)
        {
			// Filters on all four key columns, each escaped with sql.Esc, and returns the first
			// matching row or null.
			string where = "comp_code = " + sql.Esc(compCode) + " AND tg_code = " + sql.Esc(tgCode) + " AND gfp_type = " + sql.Esc(gfpType) + " AND gfp_band = " + sql.Esc(gfpBand);
			List<TgGfpCompPoints> list = SelectList(sql, where);
			if (list.Count == 0)
            {
				return null;
            }
			else
            {
				return list[0];
            }
        }
		
		public static List<TgGfpCompPoints> SelectList(ISql sql, string where = null)
        {
			List<TgGfpCompPoints> list = new List<TgGfpCompPoints>();
			string query = "SELECT comp_code, tg_code, gfp_type, gfp_band, points, user_mem_code, created, updated FROM tg_gfp_comp_points";
			// where is appended unchanged, so it must be a finished SQL condition with escaped
			// values; null or empty selects every row.
			if (!String.IsNullOrEmpty(where))
            {
				query += " WHERE " + where;
            }
            int i = 0;
			using (var reader = sql.Exec(query))
            {
				while (reader.Read())
                {
					// The index restarts per row; the eight reads follow the SELECT column order,
					// which is the private constructor's parameter order.
					i = 0;
					TgGfpCompPoints t = new TgGfpCompPoints
					(
						reader.GetString(i++) // string compCode
						, reader.GetString(i++) // string tgCode
						, reader.GetString(i++) // string gfpType
						, reader.GetByte(i++) // byte gfpBand
						, reader.GetDecimal(i++) // decimal points
						, reader.GetInt32(i++) // int userMemCode
						, reader.GetDateTime(i++) // DateTime created
						, reader.GetDateTime(i++) // DateTime updated
					);
					list.Add(t);
                }
            }
			return list;
		}

		public static void BulkInsert(ISql sql, IEnumerable<TgGfpCompPoints> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
		{
            // Null or empty input does nothing.
            if (items == null || items.Count() == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            foreach (TgGfpCompPoints t in items)
            {
                // A new statement starts with the insert header; each later row is added after a
                // comma.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(t, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                sb.Append(SqlAtt.GetInsertRow(t, includePrimaryKey));

                // Once the buffer passes 1047552 characters after a row is added, the statement is
                // run and the buffer emptied, so the next row begins a fresh statement with its
                // own header.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            // Runs the last, partly filled statement.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
		}

		#endregion

	}
}
