/*
 * Maps the dcrs_level_change_lnk table, whose rows pair a ledger_inf_id with a level_change_id and
 * also carry profile_id and mem_code. SelectList runs a SELECT with optional WHERE text and builds
 * the objects by column position. Select looks up one key pair, and Update and Insert execute and
 * return the SQL text SqlAtt builds from the object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs_level_change_lnk", false, true, false, false, false)]
	public class DcrsLevelChangeLnk
	{
		#region //-- private-- MyFields

		[SqlName("ledger_inf_id", true, true, false, false, false)] public int LedgerInfId {get; private set;}
    [SqlName("level_change_id", true, true, false, false, false)] public int LevelChangeId {get; private set;}
    [SqlName("profile_id", false, true, false, false, false)] public int ProfileId {get; private set;}
    [SqlName("mem_code", false, true, false, false, false)] public int MemCode {get; private set;}
    /// <summary>
    /// Only the private constructor used by SelectList sets Created, so new objects built with the
    /// public constructor keep default(DateTime).
    /// </summary>
    [SqlName("created", false, true, false, true, false)] public System.DateTime Created { get; private set; }
		#endregion

		
		[DebuggerStepThrough] public override string ToString(){
			return $"[DcrsLevelChangeLnk LedgerInfId='{LedgerInfId}' LevelChangeId='{LevelChangeId}' ProfileId='{ProfileId}' MemCode='{MemCode}' ]";
		} 
		[DebuggerStepThrough] public DcrsLevelChangeLnk(
			int ledgerInfId
			,int levelChangeId
			,int profileId
			,int memCode
		){
		      LedgerInfId = ledgerInfId;
		      LevelChangeId = levelChangeId;
		      ProfileId = profileId;
		      MemCode = memCode;
	   }
		[DebuggerStepThrough] private DcrsLevelChangeLnk(
			int ledgerInfId
			,int levelChangeId
			,int profileId
			,int memCode
			,System.DateTime created
		){
		      LedgerInfId = ledgerInfId;
		      LevelChangeId = levelChangeId;
		      ProfileId = profileId;
		      MemCode = memCode;
		      Created = created;
	   }
		[DebuggerStepThrough] public string Update(ISql sql) {
			      string q = SqlAtt.GetUpdateQuery(this);
			      sql.ExecNon(q);
			      return q;
	      }
		[DebuggerStepThrough] public string Insert(ISql sql) {
			      string q = SqlAtt.GetInsertQuery(this);
			      sql.ExecNon(q);
			      return q;
	      }
		/// <summary>
		/// Both key values go through sql.Esc into the WHERE text; the first matching row is
		/// returned, or null if there is none.
		/// </summary>
		[DebuggerStepThrough] public static DcrsLevelChangeLnk Select(ISql sql, int ledgerInfId, int levelChangeId) {
			      var where = $"ledger_inf_id = {sql.Esc(ledgerInfId)} AND level_change_id = {sql.Esc(levelChangeId)}";
			      List<DcrsLevelChangeLnk> list = SelectList(sql, where);
			      if (list.Count == 0){ return null; }
			      return list[0]; 
	      }
	[DebuggerStepThrough] public static List<DcrsLevelChangeLnk> SelectList(ISql sql, string where = null){
			      var result = new List<DcrsLevelChangeLnk>();
			      string q = $@"SELECT ledger_inf_id, level_change_id, profile_id, mem_code, created FROM dcrs_level_change_lnk";
			if (!string.IsNullOrEmpty(where)) {
				q += $" WHERE {where}"; }
			      int i = 0;
			      using(var r = sql.Exec(q)) {
	      		      while(r.Read()) {
	      			      // i restarts at zero for each row, so reads follow the SELECT column
	      			      // order, which must match the private constructor's parameter order.
	      			      i = 0;
					      var o = new DcrsLevelChangeLnk(
					                r.GetInt32(i++)// ledgerInfId
					                ,r.GetInt32(i++)// levelChangeId
					                ,r.GetInt32(i++)// profileId
					                ,r.GetInt32(i++)// memCode
					                ,r.GetDateTime(i++)// created
							); 
							result.Add(o); } }
			      return result;
	      }
	}
}
