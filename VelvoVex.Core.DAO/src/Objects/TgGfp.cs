/*
 * Maps rows of the tg_gfp table to TgGfp objects and back, each row keyed by tg_code, gfp_type and
 * gfp_band together. SqlName attributes name the table and columns for the SqlAtt query builders
 * used by Update, Insert and BulkInsert. SelectList writes its own SELECT and reads columns by
 * position into the private constructor, and Select narrows it to one full key. The public
 * constructor builds an object for a new row, with Updated left at its default.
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
	[SqlName("tg_gfp")]
	public class TgGfp : IDbCrud
    {
        #region Primary Key

		/// <summary>
		/// DD47FD , Tacho-Driver, etc
		/// </summary>
		[SqlName("tg_code", PrimaryKey: true, ReadOnly: true)]
		public string TgCode { get; private set; }

		/// <summary>
		/// MaxTime, MinBreakAfter, etc
		/// </summary>
		[SqlName("gfp_type", PrimaryKey: true, ReadOnly: true)]
		public string GfpType { get; private set; }

		/// <summary>
		/// Third part of the key; as a byte it holds 0 to 255, and Select passes it through sql.Esc
		/// like the two string parts.
		/// </summary>
		[SqlName("gfp_band", PrimaryKey: true, ReadOnly: true)]
		public byte GfpBand { get; private set; }

		#endregion

		[SqlName("internal_code")]
		public string InternalCode { get; private set; }

		/// <summary>
		/// Column-mapped string form of InfringeType. The getter turns the enum into text with
		/// GetEnumDescription, and the setter parses text back with EnumExtension.Parse, so both
		/// properties always describe one value.
		/// </summary>
		[SqlName("infringe_type")]
		public string _infringeType
		{
			get { return InfringeType.GetEnumDescription(); }
			set { InfringeType = (EInfringeType)EnumExtension.Parse(typeof(EInfringeType), value); }
		}

		public EInfringeType InfringeType { get; private set; } // Note: Enum type

		[SqlName("points")]
		public decimal Points { get; private set; }

		[SqlName("vosa_descript")]
		public string VosaDescript { get; private set; }

		[SqlName("vosa_reg")]
		public string VosaReg { get; private set; }

		[SqlName("vosa_nature")]
		public string VosaNature { get; private set; }

		[SqlName("created")]
		public DateTime Created { get; private set; }

		/// <summary>
		/// Updated is set only by the private constructor, so it has a value only on objects built
		/// from a row read by SelectList; objects from the public constructor keep DateTime's
		/// default.
		/// </summary>
		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; private set; }

		#region Basic Overrides

		public override string ToString()
		{
			return $"[TgGfp TgCode='{TgCode}' GfpType='{GfpType}' GfpBand='{GfpBand}' InternalCode='{InternalCode}' InfringeType='{InfringeType}' Points='{Points}' VosaDescript='{VosaDescript}' VosaReg='{VosaReg}' VosaNature='{VosaNature}' Created='{Created.MyDt()}' ]";
		}

		public string ToString_PrimaryKey()
		{
			return $"[PK TgCode='{TgCode}' GfpType='{GfpType}' GfpBand='{GfpBand}' ]";
		}

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor to be used programatically for new objects not in the database.
        /// </summary>
        public TgGfp
		(
			string tgCode // DD47FD , Tacho-Driver, etc
			, string gfpType // MaxTime, MinBreakAfter, etc
			, byte gfpBand
			, string internalCode
			, EInfringeType infringeType // Note: Enum type
			, decimal points
			, string vosaDescript
			, string vosaReg
			, string vosaNature
			, DateTime created
		)
		{
			TgCode = tgCode;
			GfpType = gfpType;
			GfpBand = gfpBand;
			InternalCode = internalCode;
			InfringeType = infringeType;
			Points = points;
			VosaDescript = vosaDescript;
			VosaReg = vosaReg;
			VosaNature = vosaNature;
			Created = created;
		}

		/// <summary>
		/// Constructor to be used from Select and SelectList statements.
		/// </summary>
		private TgGfp
		(
			string tgCode // DD47FD , Tacho-Driver, etc
			, string gfpType // MaxTime, MinBreakAfter, etc
			, byte gfpBand
			, string internalCode
			, string infringeType // Note: Enum type
			, decimal points
			, string vosaDescript
			, string vosaReg
			, string vosaNature
			, DateTime created
			, DateTime updated
		)
		{
			TgCode = tgCode;
			GfpType = gfpType;
			GfpBand = gfpBand;
			InternalCode = internalCode;
			// The raw column text goes through the _infringeType setter, which parses it into
			// InfringeType.
			_infringeType = infringeType;
			Points = points;
			VosaDescript = vosaDescript;
			VosaReg = vosaReg;
			VosaNature = vosaNature;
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
			// includePrimaryKey is true, so the three key values set on the object are written
			// with the row.
			string query = SqlAtt.GetInsertQuery(this, includePrimaryKey : true, insertOption);
			sql.ExecNon(query);
			return query;
        }

		public static TgGfp Select(ISql sql, string tgCode, string gfpType, byte gfpBand)
        {
			// Every key column is in the filter, each value passed through sql.Esc; the first
			// matching row is returned, or null when none matches.
			string where = "tg_code = " + sql.Esc(tgCode) + " AND gfp_type = " + sql.Esc(gfpType) + " AND gfp_band = " + sql.Esc(gfpBand);
			List<TgGfp> list = SelectList(sql, where);
			if (list.Count == 0)
            {
				return null;
            }
			else
            {
				return list[0];
            }
        }
		
		public static List<TgGfp> SelectList(ISql sql, string where = null)
        {
			List<TgGfp> list = new List<TgGfp>();
			string query = "SELECT tg_code, gfp_type, gfp_band, internal_code, infringe_type, points, vosa_descript, vosa_reg, vosa_nature, created, updated FROM tg_gfp";
			// where is appended unchanged after WHERE, so it must already be a complete SQL
			// condition with its values escaped; null or empty reads the whole table.
			if (!String.IsNullOrEmpty(where))
            {
				query += " WHERE " + where;
            }
            int i = 0;
			using (var reader = sql.Exec(query))
            {
				while (reader.Read())
                {
					// The column index restarts at 0 for each row; the GetX calls must follow the
					// SELECT column order, which is also the private constructor's parameter
					// order.
					i = 0;
					TgGfp t = new TgGfp
					(
						reader.GetString(i++) // string tgCode
						, reader.GetString(i++) // string gfpType
						, reader.GetByte(i++) // byte gfpBand
						, reader.GetString(i++) // string internalCode
						, reader.GetString(i++) // string infringeType
						, reader.GetDecimal(i++) // decimal points
						, reader.GetString(i++) // string vosaDescript
						, reader.GetString(i++) // string vosaReg
						, reader.GetString(i++) // string vosaNature
						, reader.GetDateTime(i++) // DateTime created
						, reader.GetDateTime(i++) // DateTime updated
					);
					list.Add(t);
                }
            }
			return list;
		}

		public static void BulkInsert(ISql sql, IEnumerable<TgGfp> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
		{
            // A null or empty sequence sends nothing to the database.
            if (items == null || items.Count() == 0)
            {
                return;
            }

            StringBuilder sb = new StringBuilder();
            foreach (TgGfp t in items)
            {
                // An empty buffer means a new statement, so it starts with the insert header;
                // later rows are joined to it with commas.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(t, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                sb.Append(SqlAtt.GetInsertRow(t, includePrimaryKey));

                // The check runs after a row is appended, so a statement can pass 1047552
                // characters by one row; it is then executed and the buffer cleared, and the next
                // row opens a new statement with its own header. For example, with 3 rows where
                // the second pushes past the limit, two statements are sent: 2 rows, then 1.
                if (sb.Length > 1047552)
                {
                    sql.ExecNon(sb);
                    sb.Length = 0;
                }
            }

            // Sends the rows left after the last flush.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
		}

		#endregion

		#region Enums

		/// <summary>
		/// Enum behind the infringe_type column; each member carries a Description attribute with
		/// its text.
		/// </summary>
		public enum EInfringeType
        {
			[Description("uk_domestic")]
			ukDomestic,
			[Description("ec_dh")]
			ecDh,
			[Description("uk_domestic_psv")]
			ukDomesticPsv,
		}

		#endregion
	}
}
