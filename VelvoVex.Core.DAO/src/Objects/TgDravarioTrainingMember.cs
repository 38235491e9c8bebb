/*
 * Maps tg_dravario_training_member rows, keyed by mem_code, to objects. The two enum columns are
 * stored as text: the employee_status and employee_type columns sit on string properties that
 * convert to and from the EmployeeStatus and EmployeeType enums. SelectList reads the text columns
 * and hands them to the private constructor, which assigns them through those string properties,
 * so each row is parsed as it is built. Select looks up one mem_code, and Update and Insert run
 * and return the SQL that SqlAtt builds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.ComponentModel;
//TgDravarioTrainingMember_Generated.cs
namespace VelvoVex.Core.DAO.Objects
{
[SqlName("tg_dravario_training_member", false, true, false, false, false)]
public class TgDravarioTrainingMember  
{
	/// <summary>
	/// The Description texts are the column values; for notEmployed the text "not_employed" differs
	/// from the member name.
	/// </summary>
	public enum EEmployeeStatus {
		[Description("employed")] employed, 
		[Description("not_employed")] notEmployed,
		}
	#region // MyFields

	[SqlName("mem_code", true, true, false, false, false)] public int MemCode {get; set;}
	[SqlName("dhlt_user", false, true, false, false, false)] public Int32? DhltUser {get; set;}
	[SqlName("given_names", false, true, false, false, false)] public string GivenNames {get; set;}
	[SqlName("surname", false, true, false, false, false)] public string Surname {get; set;}
	[SqlName("site_cost_centre", false, true, false, false, false)] public string SiteCostCentre {get; set;}
	[SqlName("driver_licence", false, true, false, false, false)] public string DriverLicence {get; set;}
	/// <summary>
	/// The getter produces the column text with GetEnumDescription, and the setter turns text back
	/// into the enum with EnumExtension.Parse, so the enum property and this string always describe
	/// the same value.
	/// </summary>
	[SqlName("employee_status", false, true, false, false, false)] public string _employeeStatus {
		get { return EmployeeStatus.GetEnumDescription(); }
		set { EmployeeStatus = (EEmployeeStatus)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EEmployeeStatus), value); }
	}
	public EEmployeeStatus EmployeeStatus {get; set;}
	[SqlName("employee_type", false, true, false, false, false)] public string _employeeType {
		get { return EmployeeType.GetEnumDescription(); }
		set { EmployeeType = (EEmployeeType)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EEmployeeType), value); }
	}
	public EEmployeeType EmployeeType {get; set;}
	[SqlName("dqc_number", false, true, false, false, false)] public string DqcNumber {get; set;}
	[SqlName("dqc_expiry", false, true, false, false, false)] public DateTime? DqcExpiry {get; set;}
	[SqlName("created", false, true, false, true, false)] public System.DateTime Created { get; set; }
	#endregion

	
	[DebuggerStepThrough] public override string ToString(){
		return $"[TgDravarioTrainingMember MemCode='{MemCode}' DhltUser='{DhltUser}' GivenNames='{GivenNames}' Surname='{Surname}' SiteCostCentre='{SiteCostCentre}' DriverLicence='{DriverLicence}' EmployeeStatus='{EmployeeStatus}' EmployeeType='{EmployeeType}' DqcNumber='{DqcNumber}' DqcExpiry='{DqcExpiry.MyDt()}' ]";
      } 
	/// <summary>
	/// All properties keep their defaults, so EmployeeStatus is employed, the member with value 0,
	/// until it is set.
	/// </summary>
	public TgDravarioTrainingMember(){ }
	[DebuggerStepThrough] public TgDravarioTrainingMember(
		int memCode
		,Int32? dhltUser
		,string givenNames
		,string surname
		,string siteCostCentre
		,string driverLicence
		,EEmployeeStatus employeeStatus
		,EEmployeeType employeeType
		,string dqcNumber
		,DateTime? dqcExpiry
	){
      MemCode = memCode;
      DhltUser = dhltUser;
      GivenNames = givenNames;
      Surname = surname;
      SiteCostCentre = siteCostCentre;
      DriverLicence = driverLicence;
      EmployeeStatus = employeeStatus;
      EmployeeType = employeeType;
      DqcNumber = dqcNumber;
      DqcExpiry = dqcExpiry;
   }
	/// <summary>
	/// Takes the two enum columns as raw text and assigns them through _employeeStatus and
	/// _employeeType, so they are parsed while each row is built.
	/// </summary>
	[DebuggerStepThrough] private TgDravarioTrainingMember(
		int memCode
		,Int32? dhltUser
		,string givenNames
		,string surname
		,string siteCostCentre
		,string driverLicence
		,string employeeStatus
		,string employeeType
		,string dqcNumber
		,DateTime? dqcExpiry
		,System.DateTime created
	){
      MemCode = memCode;
      DhltUser = dhltUser;
      GivenNames = givenNames;
      Surname = surname;
      SiteCostCentre = siteCostCentre;
      DriverLicence = driverLicence;
		_employeeStatus = employeeStatus;
		_employeeType = employeeType;
      DqcNumber = dqcNumber;
      DqcExpiry = dqcExpiry;
      Created = created;
   }
	[DebuggerStepThrough] public string Update(ISql sql) {
		      string q = SqlAtt.GetUpdateQuery(this);
		      sql.ExecNon(q);
		      return q;
      }
	[DebuggerStepThrough] public string Insert(ISql sql) {
		      string q = SqlAtt.GetInsertQuery(this, true);
		      sql.ExecNon(q);
		      return q;
      }
	[DebuggerStepThrough] public static TgDravarioTrainingMember Select(ISql sql, int memCode) {
		      var where = $"mem_code = {sql.Esc(memCode)}";
		      List<TgDravarioTrainingMember> list = SelectList(sql, where);
		      if (list.Count == 0){ return null; }
		      return list[0]; 
      }
	[DebuggerStepThrough] public static List<TgDravarioTrainingMember> SelectList(ISql sql, string where = null){
		      var result = new List<TgDravarioTrainingMember>();
		      string q = $@"SELECT mem_code, dhlt_user, given_names, surname, site_cost_centre, driver_licence, employee_status, employee_type, dqc_number, dqc_expiry, created FROM tg_dravario_training_member";
		if (!string.IsNullOrEmpty(where)) {
			q += $" WHERE {where}"; }
		      int i = 0;
		      using(var r = sql.Exec(q)) {
      		      while(r.Read()) {
      			      i = 0;
			      // The reads follow the SELECT column order. The N-suffixed readers fill the
			      // nullable properties dhltUser and dqcExpiry and the string columns
			      // site_cost_centre, driver_licence and dqc_number; given_names, surname and both
			      // enum columns use the plain readers.
			      var o = new TgDravarioTrainingMember(
			                r.GetInt32(i++)// memCode
			                ,r.GetInt32N(i++)// dhltUser
			                ,r.GetString(i++)// givenNames
			                ,r.GetString(i++)// surname
			                ,r.GetStringN(i++)// siteCostCentre
			                ,r.GetStringN(i++)// driverLicence
			                ,r.GetString(i++)// employeeStatus
			                ,r.GetString(i++)// employeeType
			                ,r.GetStringN(i++)// dqcNumber
			                ,r.GetDateTimeN(i++)// dqcExpiry
			                ,r.GetDateTime(i++)// created
					); 
					result.Add(o); } }
		      return result;
      }
}
}
