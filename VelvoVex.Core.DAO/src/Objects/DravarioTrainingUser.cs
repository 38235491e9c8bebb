/*
 * Maps dravario_training_user rows, keyed by user_id, to objects. The comma-separated
 * all_mem_codes column has no plain field: SelectList passes its text to the private constructor,
 * which assigns it through _allMemCodes. That property's setter parses the text into the
 * AllMemCodes int array, and its getter joins the array back into text for the column. Update and
 * Insert run and return the SQL that SqlAtt builds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
//DravarioTrainingUser_Generated.cs
namespace VelvoVex.Core.DAO.Objects
{
[SqlName("dravario_training_user", false, true, false, false, false)]
public class DravarioTrainingUser
{
	#region //-- MyFields
	[SqlName("user_id", true, true, false, false, false)] public int UserId {get; private set;}
	[SqlName("mem_code", false, true, false, false, false)] public Int32? MemCode {get; set;}
	[SqlName("licence_no", false, true, false, false, false)] public string LicenceNo {get; set;}
	[SqlName("licence_no_2", false, true, false, false, false)] public string LicenceNo2 {get; set;}
	[SqlName("last_download", false, true, false, false, false)] public DateTime? LastDownload {get; set;}
	[SqlName("last_ops", false, true, false, false, false)] public string LastOps {get; set;}
	/// <summary>
	/// An array of 3 and 5 yields "3,5"; a null or empty array yields "".
	/// </summary>
	[SqlName("all_mem_codes", false, true, false, false, false)] public string _allMemCodes {
		get { return AllMemCodes==null || AllMemCodes.Length==0 ? "" : String.Join(",", AllMemCodes.Select(x => x.ToString()).ToArray()); }
		// The text "3,x,5" becomes an array of 3 and 5, because entries that Convert.ToInt32
		// rejects are skipped. Null or empty text gives an empty array.
		set { string[] arr = string.IsNullOrEmpty(value) ? new string[] { } : value.Split(','); 
		      List<int> ints = new List<int>();
		      foreach (string item in arr) { 
		         try { 
		            ints.Add(Convert.ToInt32(item)); 
		         } catch { continue; }
		      }
		      AllMemCodes = ints.ToArray();
		   }
	}
	/// <summary>
	/// AllMemCodes carries no SqlName of its own; it reaches the all_mem_codes column only through
	/// _allMemCodes.
	/// </summary>
	public int[] AllMemCodes {get; set;}
	[SqlName("created", false, true, false, true, false)] public System.DateTime Created { get; private set; }
	[SqlName("last_noip", false, true, false, false, false)] public DateTime? LastNoip {get; set;}
	[SqlName("finished_deleted", false, true, false, false, false)] public bool FinishedDeleted {get; set;}
	#endregion
	
	[SqlName("updated", false, true, false, true, false)] public System.DateTime Updated { get; private set; }
	[DebuggerStepThrough] public override string ToString(){
		return $"[DravarioTrainingUser UserId='{UserId}' MemCode='{MemCode}' LicenceNo='{LicenceNo}' LicenceNo2='{LicenceNo2}' LastDownload='{LastDownload.MyDt()}' LastOps='{LastOps}' AllMemCodes='{_allMemCodes}' LastNoip='{LastNoip.MyDt()}' FinishedDeleted='{FinishedDeleted}']";
      } 
	/// <summary>
	/// Sets only the key; the other columns are filled through their public setters, while Created
	/// and Updated stay default(DateTime) unless the object comes from SelectList.
	/// </summary>
	public DravarioTrainingUser(
		int userId
	){
	      UserId = userId;
   }
	private DravarioTrainingUser(
		int userId
		,Int32? memCode
		,string licenceNo
		,string licenceNo2
		,DateTime? lastDownload
		,string lastOps
		,string allMemCodes      
		,System.DateTime created
		,DateTime? lastNoip
		,bool finishedDeleted
		,System.DateTime updated
	){
      UserId = userId;
      MemCode = memCode;
      LicenceNo = licenceNo;
      LicenceNo2 = licenceNo2;
      LastDownload = lastDownload;
      LastOps = lastOps;
      _allMemCodes = allMemCodes;
      Created = created;
      LastNoip = lastNoip;
      FinishedDeleted = finishedDeleted;
      Updated = updated;         
   }
	public string Update(ISql sql) {
		      string q = SqlAtt.GetUpdateQuery(this);
		      sql.ExecNon(q);
		      return q;
      }
	public string Insert(ISql sql) {
		      string q = SqlAtt.GetInsertQuery(this);
		      sql.ExecNon(q);
		      return q;
      }
	/// <summary>
	/// userId goes into the WHERE text as a plain interpolated int, and the first matching row is
	/// returned, or null.
	/// </summary>
	public static DravarioTrainingUser Select(ISql sql, int userId) {
		      var where = $"user_id = {userId}";
		      List<DravarioTrainingUser> list = SelectList(sql, where);
		      if (list.Count == 0){ return null; }
		      return list[0]; 
      }
	public static List<DravarioTrainingUser> SelectList(ISql sql, string where = null){
		      var result = new List<DravarioTrainingUser>();
		      string q = $@"SELECT user_id, mem_code, licence_no, licence_no_2, last_download, last_ops, all_mem_codes, created, last_noip, finished_deleted, updated FROM dravario_training_user";
		if (!string.IsNullOrEmpty(where)) {
			q += $" WHERE {where}"; }
		      int i = 0;
		      using(var r = sql.Exec(q)) {
      		      while(r.Read()) {
      			      i = 0;
				      var o = new DravarioTrainingUser(
				                r.GetInt32(i++)// user_id
				                ,r.GetInt32N(i++)// mem_code
				                ,r.GetStringN(i++)// licence_no
				                ,r.GetStringN(i++)// licence_no_2
				                ,r.GetDateTimeN(i++)// last_download
				                ,r.GetStringN(i++)// last_ops
				                ,r.GetString(i++)// all_mem_codes
				                ,r.GetDateTime(i++)// created
				                ,r.GetDateTimeN(i++)// last_noip
				                ,r.GetBoolean(i++)// finished_deleted
				                ,r.GetDateTime(i++)// updated
						); 
						result.Add(o); } }
		      return result;
      }
}
}
