/*
 * Maps rows of the dcrs3_tw_site_metric table to objects and back. Reads go through SelectList,
 * which runs one SELECT with optional caller-supplied WHERE text and fills each object through the
 * private constructor by column position. Select narrows that to one row by profile_id, site_no
 * and t. Update and Insert hand the object to SqlAtt for the SQL text, execute it on the given
 * ISql and return it. BulkInsert joins many rows into multi-row INSERT statements, each kept under
 * the packet size limit.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
[SqlName("dcrs3_tw_site_metric", false, true, false, false, false)]
public class Dcrs3TwSiteMetric  : IDbCrud         
{
	#region //-- private-- MyFields
    /// <summary>
    /// ProfileId, SiteNo and T are the columns Select filters on and ToString_PrimaryKey prints;
    /// their setters are private, so they stay fixed once the object is constructed.
    /// </summary>
    [SqlName("profile_id", true, true, false, false, false)] public int ProfileId {get; private set;}
    [SqlName("site_no", true, true, false, false, false)] public int SiteNo {get; private set;}
    [SqlName("t", true, true, false, false, false)] public DateTime T {get; private set;}
    [SqlName("comp_code", false, true, false, false, false)] public string CompCode {get; private set;}
    [SqlName("mem_count", false, true, false, false, false)] public int MemCount {get; set;}
    [SqlName("pro_max", false, true, false, false, false)] public System.Decimal ProMax {get; set;}
    [SqlName("pro_min", false, true, false, false, false)] public System.Decimal ProMin {get; set;}
    [SqlName("int_max", false, true, false, false, false)] public System.Decimal IntMax {get; set;}
    [SqlName("int_min", false, true, false, false, false)] public System.Decimal IntMin {get; set;}
    [SqlName("dif_max", false, true, false, false, false)] public System.Decimal DifMax {get; set;}
    [SqlName("dif_min", false, true, false, false, false)] public System.Decimal DifMin {get; set;}
    /// <summary>
    /// Created and Updated are assigned only by the private constructor that SelectList uses, so an
    /// object built with the public constructor keeps default(DateTime) in both.
    /// </summary>
    [SqlName("created", false, true, false, true, false)] public System.DateTime Created { get; private set; }
    [SqlName("updated", false, true, false, true, false)] public System.DateTime Updated { get; private set; }
	#endregion

	
	[DebuggerStepThrough] public override string ToString(){
		return $"[Dcrs3TwSiteMetric ProfileId='{ProfileId}' SiteNo='{SiteNo}' T='{T.MyDt()}' CompCode='{CompCode}' MemCount='{MemCount}' ProMax='{ProMax}' ProMin='{ProMin}' IntMax='{IntMax}' IntMin='{IntMin}' DifMax='{DifMax}' DifMin='{DifMin}' ]";
      }
	[DebuggerStepThrough] public string ToString_PrimaryKey(){
		return $"[PK ProfileId='{ProfileId}' SiteNo='{SiteNo}' T='{T.MyDt()}' ]";
      }
	[DebuggerStepThrough] public Dcrs3TwSiteMetric(
		int profileId
		,int siteNo
		,DateTime t
		,string compCode
		,int memCount
		,decimal proMax
		,decimal proMin
		,decimal intMax
		,decimal intMin
		,decimal difMax
		,decimal difMin
	){
      ProfileId = profileId;
      SiteNo = siteNo;
      T = t;
      CompCode = compCode;
      MemCount = memCount;
      ProMax = proMax;
      ProMin = proMin;
      IntMax = intMax;
      IntMin = intMin;
      DifMax = difMax;
      DifMin = difMin;
   }
	[DebuggerStepThrough] private Dcrs3TwSiteMetric(
		int profileId
		,int siteNo
		,DateTime t
		,string compCode
		,int memCount
		,decimal proMax
		,decimal proMin
		,decimal intMax
		,decimal intMin
		,decimal difMax
		,decimal difMin
		,System.DateTime created
		,System.DateTime updated
	){
      ProfileId = profileId;
      SiteNo = siteNo;
      T = t;
      CompCode = compCode;
      MemCount = memCount;
      ProMax = proMax;
      ProMin = proMin;
      IntMax = intMax;
      IntMin = intMin;
      DifMax = difMax;
      DifMin = difMin;
      Created = created;
      Updated = updated;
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
	/// Returns the first row SelectList finds for the three key values, or null when none match;
	/// sql.Esc formats each value before it goes into the WHERE text.
	/// </summary>
	[DebuggerStepThrough] public static Dcrs3TwSiteMetric Select(ISql sql, int profileId, int siteNo, DateTime t) {
		      var where = $"profile_id = {sql.Esc(profileId)} AND site_no = {sql.Esc(siteNo)} AND t = {sql.Esc(t)}";
		      List<Dcrs3TwSiteMetric> list = SelectList(sql, where);
		      if (list.Count == 0){ return null; }
		      return list[0]; 
      }
	/// <summary>
	/// The where argument is appended verbatim after WHERE; null or empty returns every row of the
	/// table.
	/// </summary>
	[DebuggerStepThrough] public static List<Dcrs3TwSiteMetric> SelectList(ISql sql, string where = null){
		      var result = new List<Dcrs3TwSiteMetric>();
		      string q = $@"SELECT profile_id, site_no, t, comp_code, mem_count, pro_max, pro_min, int_max, int_min, dif_max, dif_min, created, updated FROM dcrs3_tw_site_metric";
		if (!string.IsNullOrEmpty(where)) {
			q += $" WHERE {where}"; }
		      int i = 0;
		      using(var r = sql.Exec(q)) {
      		      while(r.Read()) {
      			      // Resetting i for each row keeps the reads aligned with the SELECT list, so
      			      // the column order in q must match the private constructor's parameter
      			      // order.
      			      i = 0;
				      var o = new Dcrs3TwSiteMetric(
				                r.GetInt32(i++)// profileId
				                ,r.GetInt32(i++)// siteNo
				                ,r.GetDateTime(i++)// t
				                ,r.GetString(i++)// compCode
				                ,r.GetInt32(i++)// memCount
				                ,r.GetDecimal(i++)// proMax
				                ,r.GetDecimal(i++)// proMin
				                ,r.GetDecimal(i++)// intMax
				                ,r.GetDecimal(i++)// intMin
				                ,r.GetDecimal(i++)// difMax
				                ,r.GetDecimal(i++)// difMin
				                ,r.GetDateTime(i++)// created
				                ,r.GetDateTime(i++)// updated
						); 
						result.Add(o); } }
		      return result;
      }
	/// <summary>
	/// For items A and B the first statement is A's header and row followed by ", " and B's row,
	/// executed once at the end. An empty sequence returns before any SQL is built.
	/// </summary>
	[DebuggerStepThrough] public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3TwSiteMetric> items, bool includePrimaryKey = true){
		   if (items.Count() == 0) { return; }
		   var sb = new StringBuilder();
		   foreach(var item in items) {
			   if (sb.Length == 0) {
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
				} else {
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Once the buffer passes SqlAtt.maxPacketSize minus 1024 it is executed and
				// cleared, and the next item starts a new statement with its own header.
				if (sb.Length > SqlAtt.maxPacketSize - 1024) {
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if (sb.Length > 0) {
				sqlPar.ExecNon(sb);
			}
      }
}
}
