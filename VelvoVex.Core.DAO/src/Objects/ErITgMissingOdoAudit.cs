/*
 * Maps one row of er_i_tg_missing_odo_audit, which records a dml kind, the missing_odo_rec_id it
 * concerns, odometer and time ranges and the mysql_user, and reads and writes rows through ISql.
 * The public constructor builds a new row for Insert, which then stores the database-assigned key
 * in Id. SelectList reads rows and passes the raw column values to the private constructor. Two
 * properties hold the column form of an enum: _dml holds the description text of Dml, and
 * _odoFlags holds the unsigned number of OdoFlags. Both setters convert straight into the typed
 * property.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

[SqlName("er_i_tg_missing_odo_audit")]
public class ErITgMissingOdoAudit {
	/// <summary>
	/// The dml column stores the Description text, not the number. Renaming a member is harmless,
	/// but changing a description breaks parsing of existing rows.
	/// </summary>
	public enum EDml {
		[System.ComponentModel.Description("insert")]	insert = 0,
		[System.ComponentModel.Description("update")]	update = 1,
		[System.ComponentModel.Description("delete")]	delete = 2
	}

	[SqlName("id", PrimaryKey: true)]
	public int Id { get; private set; }

	[SqlName("t", ReadOnly: true)]
	public DateTime T { get; private set; }

	[SqlName("dml")]
	public string _dml {
		get => Dml.GetEnumDescription();
		set => Dml = (EDml) EnumExtension.Parse(typeof(EDml), value);
	}

	public EDml Dml { get; private set; }

	[SqlName("missing_odo_rec_id")]
	public int MissingOdoRecId { get; private set; }

	[SqlName("p_start")]
	public DateTime PStart { get; private set; }

	[SqlName("comp_code")]
	public string CompCode { get; private set; }

	[SqlName("veh_code")]
	public string VehCode { get; private set; }

	[SqlName("veh_rtid")]
	public int? VehRtid { get; private set; }

	[SqlName("veh_site")]
	public int? VehSite { get; private set; }

	[SqlName("begin_odo")]
	public int BeginOdo { get; private set; }

	[SqlName("end_odo")]
	public int EndOdo { get; private set; }

	[SqlName("diff_odo")]
	public int? DiffOdo { get; private set; }

	[SqlName("begin_t")]
	public DateTime BeginT { get; private set; }

	[SqlName("end_t")]
	public DateTime EndT { get; private set; }

	[SqlName("submitted")]
	public bool Submitted { get; private set; }

	[SqlName("odo_flags")]
	public uint _odoFlags {
		get => (uint) OdoFlags;
		set => OdoFlags = (EOdoFlags) value;
	}

	public EOdoFlags OdoFlags { get; private set; }

	[SqlName("created", ReadOnly: true)]
	public DateTime Created { get; private set; }

	[SqlName("mysql_user")]
	public string MysqlUser { get; private set; }


	/// <summary>
	/// T and Created are not printed, and the nullable ints print as empty text when they are null.
	/// </summary>
	public override string ToString() {
		return $"[{nameof(ErITgMissingOdoAudit)} Id='{Id}' Dml='{Dml}' MissingOdoRecId='{MissingOdoRecId}' PStart='{PStart.MyDt()}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' VehSite='{VehSite}' BeginOdo='{BeginOdo}' EndOdo='{EndOdo}' DiffOdo='{DiffOdo}' BeginT='{BeginT.MyDt()}' EndT='{EndT.MyDt()}' Submitted='{Submitted}' OdoFlags='{OdoFlags}' MysqlUser='{MysqlUser}' ]";
	}

	/// <summary>
	/// Id, T and Created are left unset. Id is filled in by Insert.
	/// </summary>
	public ErITgMissingOdoAudit(EDml dml, int missingOdoRecId, DateTime pStart, string compCode, string vehCode, int? vehRtid, int? vehSite, int beginOdo, int endOdo, int? diffOdo, DateTime beginT, DateTime endT, bool submitted, EOdoFlags odoFlags, string mysqlUser) {
		Dml = dml;
		MissingOdoRecId = missingOdoRecId;
		PStart = pStart;
		CompCode = compCode;
		VehCode = vehCode;
		VehRtid = vehRtid;
		VehSite = vehSite;
		BeginOdo = beginOdo;
		EndOdo = endOdo;
		DiffOdo = diffOdo;
		BeginT = beginT;
		EndT = endT;
		Submitted = submitted;
		OdoFlags = odoFlags;
		MysqlUser = mysqlUser;
	}
	
	/// <summary>
	/// Only SelectList calls this constructor. It takes dml and odoFlags in their column form and
	/// assigns them through _dml and _odoFlags, so each conversion is written once. Unlike the
	/// public constructor, it also sets Id, T and Created.
	/// </summary>
	private ErITgMissingOdoAudit(int id, DateTime t, string dml, int missingOdoRecId, DateTime pStart, string compCode, string vehCode, int? vehRtid, int? vehSite, int beginOdo, int endOdo, int? diffOdo, DateTime beginT, DateTime endT, bool submitted, uint odoFlags, DateTime created, string mysqlUser) {
		Id = id;
		T = t;
		_dml = dml;
		MissingOdoRecId = missingOdoRecId;
		PStart = pStart;
		CompCode = compCode;
		VehCode = vehCode;
		VehRtid = vehRtid;
		VehSite = vehSite;
		BeginOdo = beginOdo;
		EndOdo = endOdo;
		DiffOdo = diffOdo;
		BeginT = beginT;
		EndT = endT;
		Submitted = submitted;
		_odoFlags = odoFlags;
		Created = created;
		MysqlUser = mysqlUser;
	}
	
	/// <summary>
	/// Runs the statement that SqlAtt.GetUpdateQuery builds from this object and returns its text.
	/// The affected-row count from ExecNon is dropped, so an update that matched no row returns the
	/// same as one that did.
	/// </summary>
	public string Update(ISql sql) {
		string q = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(q);
		return q;
	}

	public string Insert(ISql sql) {
		// The primary key is left out so the database assigns it. It is then read back as
		// LastInsertID and narrowed to int.
		string q = SqlAtt.GetInsertQuery(this, includePrimaryKey:false, SqlAtt.EInsertOption.Insert);
		sql.ExecNon(q);
		// LastInsertID is read on the same connection straight after ExecNon, so no other
		// statement may run on that connection between these two lines.
		Id = (int)sql.LastInsertID;
		return q;
	}
	
	public static ErITgMissingOdoAudit? Select(ISql sql, int id) {
		// Returns the first matching row, or null when none matches.
		var where = $"id = {sql.Esc(id)}";
		var recs = SelectList(sql, where);
		if(recs.Count == 0) return null;
		return recs[0];
	}

	/// <summary>
	/// Reads every row that matches where, or every row in the table when where is null or empty.
	/// The where text is appended as raw SQL after WHERE, so any values in it must already be
	/// escaped, as Select does with sql.Esc.
	/// </summary>
	public static List<ErITgMissingOdoAudit> SelectList(ISql sql, string? where = null) {
		var rval = new List<ErITgMissingOdoAudit>();
		
		// Column order must match the sequence of reads below.
		var query = "SELECT id, t, dml, missing_odo_rec_id, p_start, comp_code, veh_code, veh_rtid, veh_site, begin_odo, end_odo, diff_odo, begin_t, end_t, submitted, odo_flags, created, mysql_user FROM er_i_tg_missing_odo_audit";
		if(!string.IsNullOrEmpty(where)) {
			query += $" WHERE {where}";
		}

		int pos = 0;
		using(var r = sql.Exec(query)) {
			while(r.Read()) {
				// The position is reset for each row so every row is read from column 0.
				pos = 0;
				// veh_rtid, veh_site and diff_odo use GetInt32N because their properties are int?.
				// Every other column is read with a non-null getter.
				ErITgMissingOdoAudit rec = new ErITgMissingOdoAudit(
					id: r.GetInt32(pos++)
					, t: r.GetDateTime(pos++)
					, dml: r.GetString(pos++)
					, missingOdoRecId: r.GetInt32(pos++)
					, pStart: r.GetDateTime(pos++)
					, compCode: r.GetString(pos++)
					, vehCode: r.GetString(pos++)
					, vehRtid: r.GetInt32N(pos++)
					, vehSite: r.GetInt32N(pos++)
					, beginOdo: r.GetInt32(pos++)
					, endOdo: r.GetInt32(pos++)
					, diffOdo: r.GetInt32N(pos++)
					, beginT: r.GetDateTime(pos++)
					, endT: r.GetDateTime(pos++)
					, submitted: r.GetBoolean(pos++)
					, odoFlags: r.GetUInt32(pos++)
					, created: r.GetDateTime(pos++)
					, mysqlUser: r.GetString(pos++)
				);
				rval.Add(rec);
			}
		}

		// A query with no matches gives an empty list, never null.
		return rval;
	}
}
