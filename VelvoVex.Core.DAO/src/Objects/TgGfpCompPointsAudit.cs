/*
 * Reads rows of tg_gfp_comp_points_audit, each recording a dml kind, a time t and the comp points
 * values of one row, keyed by id. Objects exist only through SelectList, which runs a fixed SELECT
 * and reads columns by position into the private constructor; Select narrows it to one id. Insert
 * and Update throw, so this class never writes to the table.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_gfp_comp_points_audit")]
	public class TgGfpCompPointsAudit : IDbCrud
    {
        #region Primary Key

		[SqlName("id", PrimaryKey: true, ReadOnly: true)]
		public int Id { get; private set; }

		#endregion

		[SqlName("t", ReadOnly: true)]
		public DateTime T { get; private set; }

		/// <summary>
		/// String form of Dml for the dml column; the setter parses the text with
		/// EnumExtension.Parse and the getter returns GetEnumDescription of the enum.
		/// </summary>
		[SqlName("dml")]
		public string _dml
		{
			get { return Dml.GetEnumDescription(); }
			set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
		}

		public EDml Dml { get; private set; } // Note: Enum type

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("tg_code")]
		public string TgCode { get; private set; }

		[SqlName("gfp_type")]
		public string GfpType { get; private set; }

		[SqlName("gfp_band")]
		public byte GfpBand { get; private set; }

		[SqlName("points")]
		public decimal Points { get; private set; }

		[SqlName("user_mem_code")]
		public int UserMemCode { get; private set; }

		#region Basic Overrides

		public override string ToString()
		{
			return $"[TgGfpCompPointsAudit Id='{Id}' Dml='{Dml}' CompCode='{CompCode}' TgCode='{TgCode}' GfpType='{GfpType}' GfpBand='{GfpBand}' Points='{Points}' UserMemCode='{UserMemCode}' ]";
		}

		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{Id}' ]";
		}

        #endregion

        #region Constructors

		/// <summary>
		/// Constructor to be used from Select and SelectList statements.
		/// </summary>
		private TgGfpCompPointsAudit
		(
			int id
			, DateTime t
			, string dml // Note: Enum type
			, string compCode
			, string tgCode
			, string gfpType
			, byte gfpBand
			, decimal points
			, int userMemCode
		)
		{
			Id = id;
			T = t;
			// The dml text is parsed through the _dml setter when the row is built.
			_dml = dml;
			CompCode = compCode;
			TgCode = tgCode;
			GfpType = gfpType;
			GfpBand = gfpBand;
			Points = points;
			UserMemCode = userMemCode;
		}

        #endregion

        #region Database Functions

        public string Update(ISql sql)
        {
			// IDbCrud requires Update and Insert; here both throw an Exception on every call.
			throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        public string Insert(ISql sql)
        {
			throw new Exception("Cannot INSERT, this table is read-only.");
        }

		public static TgGfpCompPointsAudit Select(ISql sql, int id)
        {
			// id is the only key column; returns the first matching row, or null when none
			// matches.
			string where = "id = " + sql.Esc(id);
			List<TgGfpCompPointsAudit> list = SelectList(sql, where);
			if (list.Count == 0)
            {
				return null;
            }
			else
            {
				return list[0];
            }
        }
		
		public static List<TgGfpCompPointsAudit> SelectList(ISql sql, string where = null)
        {
			List<TgGfpCompPointsAudit> list = new List<TgGfpCompPointsAudit>();
			string query = "SELECT id, t, dml, comp_code, tg_code, gfp_type, gfp_band, points, user_mem_code FROM tg_gfp_comp_points_audit";
			// where is appended as given after WHERE and must already be escaped SQL; null or
			// empty reads the whole audit table.
			if (!String.IsNullOrEmpty(where))
            {
				query += " WHERE " + where;
            }
            int i = 0;
			using (var reader = sql.Exec(query))
            {
				while (reader.Read())
                {
					// The column index resets per row; the nine reads follow the SELECT column
					// order.
					i = 0;
					TgGfpCompPointsAudit t = new TgGfpCompPointsAudit
					(
						reader.GetInt32(i++) // int id
						, reader.GetDateTime(i++) // DateTime t
						, reader.GetString(i++) // string dml
						, reader.GetString(i++) // string compCode
						, reader.GetString(i++) // string tgCode
						, reader.GetString(i++) // string gfpType
						, reader.GetByte(i++) // byte gfpBand
						, reader.GetDecimal(i++) // decimal points
						, reader.GetInt32(i++) // int userMemCode
					);
					list.Add(t);
                }
            }
			return list;
		}
		#endregion

		#region Enums

		/// <summary>
		/// Enum behind the dml column, with one member for each kind of change recorded.
		/// </summary>
		public enum EDml
        {
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}

		#endregion
	}
}
