/*
 * Reads rows of the tg_missing_odo_audit table into objects. SelectList builds a SELECT over a
 * fixed column list, appends an optional caller-supplied WHERE clause, and builds one object per
 * row through the private constructor, reading columns by position. Select narrows the query to
 * one rec_id. The dml column is stored as text and exposed as the EDml enum through the _dml
 * property. Because the only constructor is private, instances come only from these queries.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("tg_missing_odo_audit")]
	public class TgMissingOdoAudit
	{
		[SqlName("rec_id", PrimaryKey: true)]	public int RecId { get; private set; }
		/// <summary>
		/// Column-mapped text form of Dml. Getting it renders Dml through GetEnumDescription, and
		/// setting it parses the text back into an EDml, so Dml and _dml always describe the same
		/// value.
		/// </summary>
		[SqlName("dml")] public string _dml { get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); } }
		public EDml Dml { get; private set; }
		[SqlName("tg_missing_odo_rec")]	public int TgMissingOdoRec { get; private set; }
		[SqlName("comp_code")]	public string CompCode { get; private set; }
		[SqlName("veh_code")]	public string VehCode { get; private set; }
		[SqlName("veh_site")]	public int? VehSite { get; private set; }
		[SqlName("admin_mem_code")]	public int? AdminMemCode { get; private set; }
		[SqlName("begin_odo")]	public int BeginOdo { get; private set; }
		[SqlName("end_odo")]	public int EndOdo { get; private set; }
		[SqlName("diff_odo")]	public int DiffOdo { get; private set; }
		[SqlName("begin_t")]	public DateTime BeginT { get; private set; }
		[SqlName("end_t")]	public DateTime EndT { get; private set; }
		[SqlName("reason")]	public int? Reason { get; private set; }
		[SqlName("deleted")]	public bool Deleted { get; private set; }
		[SqlName("created", ReadOnly: true)]	public DateTime Created { get; private set; }
		
		#region "overrides"
		[DebuggerStepThrough]
		public override string ToString() { return $"[TgMissingOdoAudit RecId='{RecId}' Dml='{Dml}' TgMissingOdoRec='{TgMissingOdoRec}' CompCode='{CompCode}' VehCode='{VehCode}' VehSite='{VehSite}' AdminMemCode='{AdminMemCode}' BeginOdo='{BeginOdo}' EndOdo='{EndOdo}' DiffOdo='{DiffOdo}' BeginT='{BeginT.MyDt()}' EndT='{EndT.MyDt()}' Reason='{Reason}' Deleted='{Deleted}' Created='{Created.MyDt()}']"; }
		#endregion

		#region "constructors"
		/// <summary>
		/// Assigns dml through _dml rather than Dml, so the text read from the database is parsed
		/// into the enum here.
		/// </summary>
		private TgMissingOdoAudit(int recId, string dml, int tgMissingOdoRec, string compCode, string vehCode, int? vehSite, int? adminMemCode, int beginOdo, int endOdo, int diffOdo, DateTime beginT, DateTime endT, int? reason, bool deleted, DateTime created) { this.RecId = recId; this._dml = dml; this.TgMissingOdoRec = tgMissingOdoRec; this.CompCode = compCode; this.VehCode = vehCode; this.VehSite = vehSite; this.AdminMemCode = adminMemCode; this.BeginOdo = beginOdo; this.EndOdo = endOdo; this.DiffOdo = diffOdo; this.BeginT = beginT; this.EndT = endT; this.Reason = reason; this.Deleted = deleted; this.Created = created; }
		#endregion

		#region "E N U M S"
		public enum EDml
		{
			/// <summary>
			/// The Description strings are the text values that _dml reads and writes.
			/// </summary>
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete
		}
		#endregion

		#region "database access"
		public static TgMissingOdoAudit Select(ISql sql, int recId)
		{
			string where = "rec_id = " + recId;
			List<TgMissingOdoAudit> retVal = SelectList(sql, where);
			// No matching row yields null rather than an exception, so callers must check the
			// result.
			if (retVal.Count == 0) return null;
			return retVal[0];
		}

		public static List<TgMissingOdoAudit> SelectList(ISql sql, string? where = null)
		{
			List<TgMissingOdoAudit> retVal = new List<TgMissingOdoAudit>();

			string query = "SELECT rec_id, dml, tg_missing_odo_rec, comp_code, veh_code, veh_site, admin_mem_code, begin_odo, end_odo, diff_odo, begin_t, end_t, reason, deleted, created FROM tg_missing_odo_audit";
			// A null or empty filter selects every row in the table.
			if (!string.IsNullOrEmpty(where))
				query += " WHERE " + where;

			int index = 0;
			// The using block disposes the reader once all rows are read.
			using (IRtMySqlDataReader dr = sql.Exec(query))
			{
				while (dr.Read())
				{
					// Resets the ordinal so each row is read from column 0.
					index = 0;
					// Columns are read by ordinal, so the order of index++ calls must match the
					// column list in the SELECT above. For example, ordinal 5 is veh_site, read
					// with GetInt32N because it is nullable. Adding or moving a column means
					// changing both places.
					TgMissingOdoAudit tgMissingOdoAuditTemp = new TgMissingOdoAudit(
						recId: dr.GetInt32(index++),
						dml: dr.GetString(index++),
						tgMissingOdoRec: dr.GetInt32(index++),
						compCode: dr.GetString(index++),
						vehCode: dr.GetString(index++),
						vehSite: dr.GetInt32N(index++),
						adminMemCode: dr.GetInt32N(index++),
						beginOdo: dr.GetInt32(index++),
						endOdo: dr.GetInt32(index++),
						diffOdo: dr.GetInt32(index++),
						beginT: dr.GetDateTime(index++),
						endT: dr.GetDateTime(index++),
						reason: dr.GetInt32N(index++),
						deleted: dr.GetBoolean(index++),
						created: dr.GetDateTime(index++)
					);
					retVal.Add(tgMissingOdoAuditTemp);
				}
			}
			return retVal;
		}
		#endregion
	}
}
