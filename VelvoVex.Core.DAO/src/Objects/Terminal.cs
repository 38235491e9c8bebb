/*
 * Maps rows of the terminal table to Terminal objects and back, using SqlName attributes on the
 * properties together with the SqlAtt helpers for insert and update text, and a hand-written
 * SELECT for reads. Every read goes through SelectList, which runs one fixed column list and feeds
 * each row by position into the private constructor. Each Select variant builds a WHERE clause
 * with sql.Esc, calls SelectList and returns the first row or null. Writes turn the current
 * instance into SQL through SqlAtt and run it with ExecNon, and Insert copies the new insert id
 * back into RecId. Four enum-typed properties are stored as text through string wrapper properties
 * that convert with GetEnumDescription and EnumExtension.Parse.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using SqlAtt = VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Binds the class to the terminal table for the SqlAtt query builders; the hand-written SELECT in
/// SelectList names the same table and must be kept in step with it.
/// </summary>
[SqlName("terminal", false, true, false, false, false)]
public class Terminal : IDbCrud
{
  #region Fields

  #region Primary Key

  /// <summary>
  /// TerminalId is the string primary key and the value Select(sql, terminalId) matches on. It has
  /// a private setter, so it is set only by the constructors and is never changed by Insert.
  /// </summary>
  [SqlName("terminal_id", PrimaryKey: true)]
  public string TerminalId { get; private set; }

  #endregion

  /// <summary>
  /// RecId is filled only from a database row in the private constructor or from LastInsertID in
  /// Insert. Objects built with either public constructor hold 0 here until they are inserted.
  /// </summary>
  [SqlName("rec_id", ReadOnly: true)]
  public int RecId { get; private set; }

  [SqlName("term_uuid")]
  public string TermUuid { get; set; }

  [SqlName("imsi")]
  public string Imsi { get; set; }

  /// <summary>
  /// The column attribute is on this string wrapper and not on TerminalType, so the stored value is
  /// the text form. Reading returns the enum's Description text, and writing parses text back into
  /// TerminalType through EnumExtension.Parse. The private constructor assigns through this
  /// wrapper, which is how a row's text becomes an enum.
  /// </summary>
  [SqlName("terminal_type")]
  public string _terminalType { get { return TerminalType.GetEnumDescription(); } set { TerminalType = (ETerminalType)EnumExtension.Parse(typeof(ETerminalType), value); } }

  /// <summary>
  /// sdi, telematic, microlise
  /// </summary>
  public ETerminalType TerminalType { get; set; }

  [SqlName("terminal_type_sub")]
  public string TerminalTypeSub { get; set; }

  [SqlName("descript")]
  public string Descript { get; set; }

  [SqlName("mem_code")]
  public int? MemCode { get; set; }

  [SqlName("version")]
  public string Version { get; set; }

  [SqlName("version_software")]
  public string VersionSoftware { get; set; }

  [SqlName("version_protocol")]
  public string VersionProtocol { get; set; }

  [SqlName("modem_model")]
  public string ModemModel { get; set; }

  [SqlName("sdi_credits")]
  public int SdiCredits { get; set; }

  [SqlName("sdi_credit_valid_until")]
  public DateTime SdiCreditValidUntil { get; set; }

  [SqlName("comp_code")]
  public string CompCode { get; set; }

  [SqlName("comp_asset_id")]
  public string CompAssetId { get; set; }

  [SqlName("driver_code")]
  public string DriverCode { get; set; }

  /// <summary>
  /// Has a private setter, so it can be changed only by building a new instance through one of the
  /// constructors. Select(sql, compCode, vehCode) matches on this column together with comp_code.
  /// </summary>
  [SqlName("vehicle_code")]
  public string VehicleCode { get; private set; }

  [SqlName("veh_rtid")]
  public int? VehRtid { get; set; }

  [SqlName("veh_rtid_prev")]
  public int? VehRtidPrev { get; set; }

  [SqlName("fleet_no")]
  public string FleetNo { get; set; }

  [SqlName("trailer_code")]
  public string TrailerCode { get; set; }

  /// <summary>
  /// Has a private setter like VehicleCode. Only the full constructors set it, so the minimal
  /// constructor leaves it null.
  /// </summary>
  [SqlName("site")]
  public int? Site { get; private set; }

  /// <summary>
  /// Has a private setter and no public constructor parameter. It is set only when a row is read in
  /// the private constructor, so new objects hold DateTime.MinValue until they are reloaded.
  /// </summary>
  [SqlName("created", false, true, false, true, false)]
  public DateTime Created { get; private set; }

  /// <summary>
  /// This is the only unsigned column. SelectList reads it with GetUInt32N, so changing its type
  /// means changing that reader call as well.
  /// </summary>
  [SqlName("timeout")]
  public uint? Timeout { get; set; }

  [SqlName("timeout_trip")]
  public int? TimeoutTrip { get; set; }

  [SqlName("timeout_ack")]
  public bool TimeoutAck { get; set; }

  [SqlName("timeout_ticket")]
  public int? TimeoutTicket { get; set; }

  [SqlName("timeout_ticket_comm")]
  public int? TimeoutTicketComm { get; set; }

  [SqlName("timeout_ticket_trip")]
  public int? TimeoutTicketTrip { get; set; }

  [SqlName("timeout_ticket_fault")]
  public int? TimeoutTicketFault { get; set; }

  [SqlName("timeout_ticket_bad_imsi")]
  public int? TimeoutTicketBadImsi { get; set; }

  [SqlName("timeout_ticket_can")]
  public int? TimeoutTicketCan { get; set; }

  [SqlName("ignition_on_valid")]
  public bool IgnitionOnValid { get; set; }

  [SqlName("stationary_on_valid")]
  public bool StationaryOnValid { get; set; }

  [SqlName("battery_on_valid")]
  public bool BatteryOnValid { get; set; }

  [SqlName("lights_on_valid")]
  public bool LightsOnValid { get; set; }

  [SqlName("terminal_out_of_date")]
  public bool TerminalOutOfDate { get; set; }

  [SqlName("send_frequency_on_power")]
  public int? SendFrequencyOnPower { get; set; }

  [SqlName("send_frequency_on_power_ignition")]
  public int? SendFrequencyOnPowerIgnition { get; set; }

  [SqlName("send_frequency_on_battery")]
  public int? SendFrequencyOnBattery { get; set; }

  [SqlName("service_code")]
  public string ServiceCode { get; set; }

  [SqlName("service_sub_code")]
  public string ServiceSubCode { get; set; }

  [SqlName("tag_terminal")]
  public bool TagTerminal { get; set; }

  [SqlName("shipping_date")]
  public DateTime? ShippingDate { get; set; }

  [SqlName("active_from")]
  public DateTime? ActiveFrom { get; set; }

  [SqlName("active_to")]
  public DateTime? ActiveTo { get; set; }

  [SqlName("fitted_date")]
  public DateTime? FittedDate { get; set; }

  [SqlName("fitted_who")]
  public string FittedWho { get; set; }

  [SqlName("fitted_check")]
  public DateTime FittedCheck { get; set; }

  /// <summary>
  /// This is the only nullable enum wrapper. A null column gives a null TachoType, and a null
  /// TachoType gives null on read, so no Description lookup runs on a missing value. SelectList
  /// reads this column with GetStringN to match.
  /// </summary>
  [SqlName("tacho_type")]
  public string _tachoType { get { return TachoType.HasValue ? TachoType.Value.GetEnumDescription() : null; } set { TachoType = value == null ? null : (ETachoType)EnumExtension.Parse(typeof(ETachoType), value); } }

  public ETachoType? TachoType { get; set; }

  [SqlName("sending_trips")]
  public bool SendingTrips { get; set; }

  [SqlName("process_trips")]
  public bool ProcessTrips { get; set; }

  [SqlName("stationary_on_now")]
  public bool StationaryOnNow { get; set; }

  [SqlName("fl_process")]
  public bool FlProcess { get; set; }

  /// <summary>
  /// Why was Terminal FlProcess set
  /// </summary>
  [SqlName("fl_process_reason")]
  public string FlProcessReason { get; set; }

  [SqlName("site_visit_booked")]
  public bool SiteVisitBooked { get; set; }

  [SqlName("upgrade_in_progress")]
  public bool UpgradeInProgress { get; set; }

  [SqlName("faulty_flag")]
  public bool FaultyFlag { get; set; }

  [SqlName("suspended")]
  public bool Suspended { get; set; }

  [SqlName("falcon_sent_first_trip")]
  public bool FalconSentFirstTrip { get; set; }

  [SqlName("terminal_comp_hist")]
  public int? TerminalCompHist { get; set; }

  [SqlName("t_last_ignition_off")]
  public DateTime TLastIgnitionOff { get; set; }

  [SqlName("t_last_ignition_on")]
  public DateTime TLastIgnitionOn { get; set; }

  [SqlName("dead_date")]
  public DateTime? DeadDate { get; set; }

  [SqlName("dead_comment")]
  public string DeadComment { get; set; }

  [SqlName("ignore_pto")]
  public bool IgnorePto { get; set; }

  [SqlName("asset_tracker")]
  public bool AssetTracker { get; set; }

  /// <summary>
  /// Works like _terminalType but for BatteryType. Because the property is not nullable, an object
  /// built without a battery type (for example by the minimal constructor) reports the Description
  /// of the first member, none.
  /// </summary>
  [SqlName("battery_type")]
  public string _batteryType { get { return BatteryType.GetEnumDescription(); } set { BatteryType = (EBatteryType)EnumExtension.Parse(typeof(EBatteryType), value); } }

  public EBatteryType BatteryType { get; set; }

  [SqlName("battery_install")]
  public DateTime BatteryInstall { get; set; }

  [SqlName("battery_reports_max")]
  public int? BatteryReportsMax { get; set; }

  [SqlName("virtual_tacho")]
  public bool VirtualTacho { get; set; }

  /// <summary>
  /// Works the same way for ServicePlanFrom. With the default value serviceCodes, the stored text
  /// is service_codes.
  /// </summary>
  [SqlName("service_plan_from")]
  public string _servicePlanFrom { get { return ServicePlanFrom.GetEnumDescription(); } set { ServicePlanFrom = (EServicePlanFrom)EnumExtension.Parse(typeof(EServicePlanFrom), value); } }

  public EServicePlanFrom ServicePlanFrom { get; set; }

  [SqlName("service_plan_id")]
  public int? ServicePlanId { get; set; }

  [SqlName("parked_veh")]
  public int? ParkedVeh { get; set; }

  #endregion


  #region ToString

  /// <summary>
  /// Returns string with all fields
  /// </summary>
  [DebuggerStepThrough]
  public override string ToString()
  {
    // Prints 74 values in the order of the format indexes 0 to 73, so adding a property means
    // adding both a placeholder and an argument in the same position. Dates go through MyDt,
    // including the nullable ones. Enums are printed by their member names, for example oneTime,
    // not by their Description text. Created is not part of the output.
    return string.Format("[Terminal TerminalId='{0}' RecId='{1}' TermUuid='{2}' Imsi='{3}' TerminalType='{4}' TerminalTypeSub='{5}' Descript='{6}' MemCode='{7}' Version='{8}' VersionSoftware='{9}' VersionProtocol='{10}' ModemModel='{11}' SdiCredits='{12}' SdiCreditValidUntil='{13}' CompCode='{14}' CompAssetId='{15}' DriverCode='{16}' VehicleCode='{17}' VehRtid='{18}' VehRtidPrev='{19}' FleetNo='{20}' TrailerCode='{21}' Site='{22}' Timeout='{23}' TimeoutTrip='{24}' TimeoutAck='{25}' TimeoutTicket='{26}' TimeoutTicketComm='{27}' TimeoutTicketTrip='{28}' TimeoutTicketFault='{29}' TimeoutTicketBadImsi='{30}' TimeoutTicketCan='{31}' IgnitionOnValid='{32}' StationaryOnValid='{33}' BatteryOnValid='{34}' LightsOnValid='{35}' TerminalOutOfDate='{36}' SendFrequencyOnPower='{37}' SendFrequencyOnPowerIgnition='{38}' SendFrequencyOnBattery='{39}' ServiceCode='{40}' ServiceSubCode='{41}' TagTerminal='{42}' ShippingDate='{43}' ActiveFrom='{44}' ActiveTo='{45}' FittedDate='{46}' FittedWho='{47}' FittedCheck='{48}' TachoType='{49}' SendingTrips='{50}' ProcessTrips='{51}' StationaryOnNow='{52}' FlProcess='{53}' FlProcessReason='{54}' SiteVisitBooked='{55}' UpgradeInProgress='{56}' FaultyFlag='{57}' Suspended='{58}' FalconSentFirstTrip='{59}' TerminalCompHist='{60}' TLastIgnitionOff='{61}' TLastIgnitionOn='{62}' DeadDate='{63}' DeadComment='{64}' IgnorePto='{65}' AssetTracker='{66}' BatteryType='{67}' BatteryInstall='{68}' BatteryReportsMax='{69}' VirtualTacho='{70}' ServicePlanFrom='{71}' ServicePlanId='{72}' ParkedVeh='{73}' ]", TerminalId, RecId, TermUuid, Imsi, TerminalType, TerminalTypeSub, Descript, MemCode, Version, VersionSoftware, VersionProtocol, ModemModel, SdiCredits, SdiCreditValidUntil.MyDt(), CompCode, CompAssetId, DriverCode, VehicleCode, VehRtid, VehRtidPrev, FleetNo, TrailerCode, Site, Timeout, TimeoutTrip, TimeoutAck, TimeoutTicket, TimeoutTicketComm, TimeoutTicketTrip, TimeoutTicketFault, TimeoutTicketBadImsi, TimeoutTicketCan, IgnitionOnValid, StationaryOnValid, BatteryOnValid, LightsOnValid, TerminalOutOfDate, SendFrequencyOnPower, SendFrequencyOnPowerIgnition, SendFrequencyOnBattery, ServiceCode, ServiceSubCode, TagTerminal, ShippingDate.MyDt(), ActiveFrom.MyDt(), ActiveTo.MyDt(), FittedDate.MyDt(), FittedWho, FittedCheck.MyDt(), TachoType, SendingTrips, ProcessTrips, StationaryOnNow, FlProcess, FlProcessReason, SiteVisitBooked, UpgradeInProgress, FaultyFlag, Suspended, FalconSentFirstTrip, TerminalCompHist, TLastIgnitionOff.MyDt(), TLastIgnitionOn.MyDt(), DeadDate.MyDt(), DeadComment, IgnorePto, AssetTracker, BatteryType, BatteryInstall.MyDt(), BatteryReportsMax, VirtualTacho, ServicePlanFrom, ServicePlanId, ParkedVeh);
  }

  /// <summary>
  /// Returns this instance's primary key in text format
  /// </summary>
  [DebuggerStepThrough]
  public string ToString_PrimaryKey()
  {
    // Gives only the key, for messages where the full dump from ToString would be too long.
    return string.Format("[PK TerminalId='{0}' ]", TerminalId);
  }
  #endregion


  #region Constructors

  /// <summary>
  /// Builds a complete object from typed values, enums included. It takes no recId or created, so
  /// those keep their defaults until Insert or a reload sets them.
  /// </summary>
  [DebuggerStepThrough]
  public Terminal(string terminalId, string termUuid, string imsi, ETerminalType terminalType, string terminalTypeSub, string descript, int? memCode, string version, string versionSoftware, string versionProtocol, string modemModel, int sdiCredits, DateTime sdiCreditValidUntil, string compCode, string compAssetId, string driverCode, string vehicleCode, int? vehRtid, int? vehRtidPrev, string fleetNo, string trailerCode, int? site, uint? timeout, int? timeoutTrip, bool timeoutAck, int? timeoutTicket, int? timeoutTicketComm, int? timeoutTicketTrip, int? timeoutTicketFault, int? timeoutTicketBadImsi, int? timeoutTicketCan, bool ignitionOnValid, bool stationaryOnValid, bool batteryOnValid, bool lightsOnValid, bool terminalOutOfDate, int? sendFrequencyOnPower, int? sendFrequencyOnPowerIgnition, int? sendFrequencyOnBattery, string serviceCode, string serviceSubCode, bool tagTerminal, DateTime? shippingDate, DateTime? activeFrom, DateTime? activeTo, DateTime? fittedDate, string fittedWho, DateTime fittedCheck, ETachoType? tachoType, bool sendingTrips, bool processTrips, bool stationaryOnNow, bool flProcess, string flProcessReason, bool siteVisitBooked, bool upgradeInProgress, bool faultyFlag, bool suspended, bool falconSentFirstTrip, int? terminalCompHist, DateTime tLastIgnitionOff, DateTime tLastIgnitionOn, DateTime? deadDate, string deadComment, bool ignorePto, bool assetTracker, EBatteryType batteryType, DateTime batteryInstall, int? batteryReportsMax, bool virtualTacho, EServicePlanFrom servicePlanFrom, int? servicePlanId, int? parkedVeh)
  {
    // All assignments here go to the enum properties directly, so no text parsing happens, unlike
    // the private constructor.
    this.TerminalId = terminalId;
    this.TermUuid = termUuid;
    this.Imsi = imsi;
    this.TerminalType = terminalType;
    this.TerminalTypeSub = terminalTypeSub;
    this.Descript = descript;
    this.MemCode = memCode;
    this.Version = version;
    this.VersionSoftware = versionSoftware;
    this.VersionProtocol = versionProtocol;
    this.ModemModel = modemModel;
    this.SdiCredits = sdiCredits;
    this.SdiCreditValidUntil = sdiCreditValidUntil;
    this.CompCode = compCode;
    this.CompAssetId = compAssetId;
    this.DriverCode = driverCode;
    this.VehicleCode = vehicleCode;
    this.VehRtid = vehRtid;
    this.VehRtidPrev = vehRtidPrev;
    this.FleetNo = fleetNo;
    this.TrailerCode = trailerCode;
    this.Site = site;
    this.Timeout = timeout;
    this.TimeoutTrip = timeoutTrip;
    this.TimeoutAck = timeoutAck;
    this.TimeoutTicket = timeoutTicket;
    this.TimeoutTicketComm = timeoutTicketComm;
    this.TimeoutTicketTrip = timeoutTicketTrip;
    this.TimeoutTicketFault = timeoutTicketFault;
    this.TimeoutTicketBadImsi = timeoutTicketBadImsi;
    this.TimeoutTicketCan = timeoutTicketCan;
    this.IgnitionOnValid = ignitionOnValid;
    this.StationaryOnValid = stationaryOnValid;
    this.BatteryOnValid = batteryOnValid;
    this.LightsOnValid = lightsOnValid;
    this.TerminalOutOfDate = terminalOutOfDate;
    this.SendFrequencyOnPower = sendFrequencyOnPower;
    this.SendFrequencyOnPowerIgnition = sendFrequencyOnPowerIgnition;
    this.SendFrequencyOnBattery = sendFrequencyOnBattery;
    this.ServiceCode = serviceCode;
    this.ServiceSubCode = serviceSubCode;
    this.TagTerminal = tagTerminal;
    this.ShippingDate = shippingDate;
    this.ActiveFrom = activeFrom;
    this.ActiveTo = activeTo;
    this.FittedDate = fittedDate;
    this.FittedWho = fittedWho;
    this.FittedCheck = fittedCheck;
    this.TachoType = tachoType;
    this.SendingTrips = sendingTrips;
    this.ProcessTrips = processTrips;
    this.StationaryOnNow = stationaryOnNow;
    this.FlProcess = flProcess;
    this.FlProcessReason = flProcessReason;
    this.SiteVisitBooked = siteVisitBooked;
    this.UpgradeInProgress = upgradeInProgress;
    this.FaultyFlag = faultyFlag;
    this.Suspended = suspended;
    this.FalconSentFirstTrip = falconSentFirstTrip;
    this.TerminalCompHist = terminalCompHist;
    this.TLastIgnitionOff = tLastIgnitionOff;
    this.TLastIgnitionOn = tLastIgnitionOn;
    this.DeadDate = deadDate;
    this.DeadComment = deadComment;
    this.IgnorePto = ignorePto;
    this.AssetTracker = assetTracker;
    this.BatteryType = batteryType;
    this.BatteryInstall = batteryInstall;
    this.BatteryReportsMax = batteryReportsMax;
    this.VirtualTacho = virtualTacho;
    this.ServicePlanFrom = servicePlanFrom;
    this.ServicePlanId = servicePlanId;
    this.ParkedVeh = parkedVeh;
  }

  /// <summary>
  /// Constructor with allowed for fromDb from public constructor
  /// </summary>
  [DebuggerStepThrough]
  private Terminal(string terminalId, int recId, string termUuid, string imsi, string terminalType, string terminalTypeSub, string descript, int? memCode, string version, string versionSoftware, string versionProtocol, string modemModel, int sdiCredits, DateTime sdiCreditValidUntil, string compCode, string compAssetId, string driverCode, string vehicleCode, int? vehRtid, int? vehRtidPrev, string fleetNo, string trailerCode, int? site, DateTime created, uint? timeout, int? timeoutTrip, bool timeoutAck, int? timeoutTicket, int? timeoutTicketComm, int? timeoutTicketTrip, int? timeoutTicketFault, int? timeoutTicketBadImsi, int? timeoutTicketCan, bool ignitionOnValid, bool stationaryOnValid, bool batteryOnValid, bool lightsOnValid, bool terminalOutOfDate, int? sendFrequencyOnPower, int? sendFrequencyOnPowerIgnition, int? sendFrequencyOnBattery, string serviceCode, string serviceSubCode, bool tagTerminal, DateTime? shippingDate, DateTime? activeFrom, DateTime? activeTo, DateTime? fittedDate, string fittedWho, DateTime fittedCheck, string tachoType, bool sendingTrips, bool processTrips, bool stationaryOnNow, bool flProcess, string flProcessReason, bool siteVisitBooked, bool upgradeInProgress, bool faultyFlag, bool suspended, bool falconSentFirstTrip, int? terminalCompHist, DateTime tLastIgnitionOff, DateTime tLastIgnitionOn, DateTime? deadDate, string deadComment, bool ignorePto, bool assetTracker, string batteryType, DateTime batteryInstall, int? batteryReportsMax, bool virtualTacho, string servicePlanFrom, int? servicePlanId, int? parkedVeh)
  {
    // Used only by SelectList; its parameter order is the SELECT column order. The enum columns
    // arrive as raw text and are assigned through the underscore wrappers so that they are parsed
    // into the enum properties.
    this.TerminalId = terminalId;
    this.RecId = recId;
    this.TermUuid = termUuid;
    this.Imsi = imsi;
    // Text from the column is parsed into TerminalType here. What happens if the text matches no
    // Description depends on EnumExtension.Parse.
    this._terminalType = terminalType;
    this.TerminalTypeSub = terminalTypeSub;
    this.Descript = descript;
    this.MemCode = memCode;
    this.Version = version;
    this.VersionSoftware = versionSoftware;
    this.VersionProtocol = versionProtocol;
    this.ModemModel = modemModel;
    this.SdiCredits = sdiCredits;
    this.SdiCreditValidUntil = sdiCreditValidUntil;
    this.CompCode = compCode;
    this.CompAssetId = compAssetId;
    this.DriverCode = driverCode;
    this.VehicleCode = vehicleCode;
    this.VehRtid = vehRtid;
    this.VehRtidPrev = vehRtidPrev;
    this.FleetNo = fleetNo;
    this.TrailerCode = trailerCode;
    this.Site = site;
    // This is the only place that sets Created.
    this.Created = created;
    this.Timeout = timeout;
    this.TimeoutTrip = timeoutTrip;
    this.TimeoutAck = timeoutAck;
    this.TimeoutTicket = timeoutTicket;
    this.TimeoutTicketComm = timeoutTicketComm;
    this.TimeoutTicketTrip = timeoutTicketTrip;
    this.TimeoutTicketFault = timeoutTicketFault;
    this.TimeoutTicketBadImsi = timeoutTicketBadImsi;
    this.TimeoutTicketCan = timeoutTicketCan;
    this.IgnitionOnValid = ignitionOnValid;
    this.StationaryOnValid = stationaryOnValid;
    this.BatteryOnValid = batteryOnValid;
    this.LightsOnValid = lightsOnValid;
    this.TerminalOutOfDate = terminalOutOfDate;
    this.SendFrequencyOnPower = sendFrequencyOnPower;
    this.SendFrequencyOnPowerIgnition = sendFrequencyOnPowerIgnition;
    this.SendFrequencyOnBattery = sendFrequencyOnBattery;
    this.ServiceCode = serviceCode;
    this.ServiceSubCode = serviceSubCode;
    this.TagTerminal = tagTerminal;
    this.ShippingDate = shippingDate;
    this.ActiveFrom = activeFrom;
    this.ActiveTo = activeTo;
    this.FittedDate = fittedDate;
    this.FittedWho = fittedWho;
    this.FittedCheck = fittedCheck;
    // Goes through the nullable wrapper, so a NULL tacho_type leaves TachoType null.
    this._tachoType = tachoType;
    this.SendingTrips = sendingTrips;
    this.ProcessTrips = processTrips;
    this.StationaryOnNow = stationaryOnNow;
    this.FlProcess = flProcess;
    this.FlProcessReason = flProcessReason;
    this.SiteVisitBooked = siteVisitBooked;
    this.UpgradeInProgress = upgradeInProgress;
    this.FaultyFlag = faultyFlag;
    this.Suspended = suspended;
    this.FalconSentFirstTrip = falconSentFirstTrip;
    this.TerminalCompHist = terminalCompHist;
    this.TLastIgnitionOff = tLastIgnitionOff;
    this.TLastIgnitionOn = tLastIgnitionOn;
    this.DeadDate = deadDate;
    this.DeadComment = deadComment;
    this.IgnorePto = ignorePto;
    this.AssetTracker = assetTracker;
    // _batteryType and _servicePlanFrom below are parsed the same way as _terminalType.
    this._batteryType = batteryType;
    this.BatteryInstall = batteryInstall;
    this.BatteryReportsMax = batteryReportsMax;
    this.VirtualTacho = virtualTacho;
    this._servicePlanFrom = servicePlanFrom;
    this.ServicePlanId = servicePlanId;
    this.ParkedVeh = parkedVeh;
  }

  /// <summary>
  /// Constructor with the minimal set of fields for a new terminal
  /// </summary>
  [DebuggerStepThrough]
  public Terminal(string terminalId, ETerminalType terminalType, string terminalTypeSub, string descript, string compCode, string vehicleCode, int? vehRtid, string serviceCode, string serviceSubCode, EServicePlanFrom servicePlanFrom, int? servicePlanId)
  {
    // Every property not assigned here keeps its type default. For example, the flags are false,
    // SdiCredits is 0, dates such as FittedCheck are DateTime.MinValue, strings such as Imsi are
    // null, TachoType is null and BatteryType is none. Insert writes those defaults as they stand.
    this.TerminalId = terminalId;
    this.TerminalType = terminalType;
    this.TerminalTypeSub = terminalTypeSub;
    this.Descript = descript;
    this.CompCode = compCode;
    this.VehicleCode = vehicleCode;
    this.VehRtid = vehRtid;
    this.ServiceCode = serviceCode;
    this.ServiceSubCode = serviceSubCode;
    // Both the service code pair and the plan id are stored whichever ServicePlanFrom value is
    // passed; nothing here checks them against each other.
    this.ServicePlanFrom = servicePlanFrom;
    this.ServicePlanId = servicePlanId;
  }
  #endregion


  #region Crud

  /// <summary>
  /// Issue an update query for this Terminal, escaping all values
  /// </summary>
  [DebuggerStepThrough]
  public string Update(ISql sql)
  {
    // SqlAtt builds the statement from the SqlName attributes on this instance. The text is
    // returned after it has run, so callers can log exactly what was executed.
    var query = SqlAtt.GetUpdateQuery(this);
    sql.ExecNon(query);
    return query;
  }

  /// <summary>
  /// Issue an insert query for this Terminal, escaping all values.
  /// LastInsertId is stored in this instance's primary key (if auto increment/int)
  /// </summary>
  [DebuggerStepThrough]
  public string Insert(ISql sql)
  {
    // Uses EInsertOption.Normal. The overload below also stores the new id in RecId.
    return Insert(sql, SqlAtt.EInsertOption.Normal);
  }

  /// <summary>
  /// Issue an insert query for this Terminal, escaping all values.
  /// LastInsertId is stored in this instance's primary key (if auto increment/int)
  /// </summary>
  [DebuggerStepThrough]
  public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
  {
    // The second argument is passed as false here. BulkInsert, by contrast, lets the caller choose
    // its includePrimaryKey flag.
    var query = SqlAtt.GetInsertQuery(this, false, insertOption);
    sql.ExecNon(query);
    // The generated id goes into RecId, not TerminalId, because TerminalId is a caller-supplied
    // string key. This line runs only after ExecNon returns, so if the insert throws, RecId is
    // left unchanged.
    RecId = (int)sql.LastInsertID;
    return query;
  }

  /// <summary>
  /// Perform a select for a single item based on primary Key fields, and any non-empty/null fields (condensed where clause)
  /// </summary>
  [DebuggerStepThrough]
  public static Terminal Select(ISql sql, string terminalId)
  {
    // The value is escaped by sql.Esc before it is joined into the clause. The same pattern is
    // used by every Select variant below.
    var where = "terminal_id = " + sql.Esc(terminalId);
    var items = SelectList(sql, where);
    // If no row matches, the result is null rather than an exception, so callers must check for
    // null.
    if (items.Count == 0) {
      return null;
    }
    // If several rows match, only the first one the database returns is used, and the rest are
    // dropped.
    return items[0];
  }

  /// <summary>
  /// Looks up by the pair of company code and vehicle code. As with the other lookups, it returns
  /// null on no match and the first row otherwise.
  /// </summary>
  public static Terminal Select(ISql sql, string compCode, string vehCode)
  {
    var where = "comp_code = " + sql.Esc(compCode) + " AND vehicle_code = " + sql.Esc(vehCode);
    var items = SelectList(sql, where);
    if (items.Count == 0) {
      return null;
    }
    return items[0];
  }

  /// <summary>
  /// Looks up by vehicle route id. The int goes through sql.Esc like the string keys do.
  /// </summary>
  public static Terminal Select(ISql sql, int vehRtid)
  {
    var where = "veh_rtid = " + sql.Esc(vehRtid);
    var items = SelectList(sql, where);
    if (items.Count == 0) {
      return null;
    }
    return items[0];
  }


  /// <summary>
  /// Perform a select for a single item based on non-primary key unique index fields, and any non-empty/null fields (condensed where clause)
  /// </summary>
  [DebuggerStepThrough]
  public static Terminal Select_ByDriver(ISql sql, string compCode, string driverCode)
  {
    // Combines comp_code with driver_code, so the same driver code under two companies does not
    // collide.
    var where = "comp_code = " + sql.Esc(compCode) + " AND driver_code = " + sql.Esc(driverCode);
    var items = SelectList(sql, where);
    if (items.Count == 0) {
      return null;
    }
    return items[0];
  }

  /// <summary>
  /// Perform a select for a single item based on non-primary key unique index fields, and any non-empty/null fields (condensed where clause)
  /// </summary>
  [DebuggerStepThrough]
  public static Terminal Select_ByTrailer(ISql sql, string compCode, string trailerCode)
  {
    // Combines comp_code with trailer_code in the same way as Select_ByDriver.
    var where = "comp_code = " + sql.Esc(compCode) + " AND trailer_code = " + sql.Esc(trailerCode);
    var items = SelectList(sql, where);
    if (items.Count == 0) {
      return null;
    }
    return items[0];
  }

  /// <summary>
  /// Perform a select for a single item based on non-primary key unique index fields, and any non-empty/null fields (condensed where clause)
  /// </summary>
  [DebuggerStepThrough]
  public static Terminal Select_ByImsi(ISql sql, string imsi)
  {
    // Matches on imsi alone, with no company filter.
    var where = "imsi = " + sql.Esc(imsi);
    var items = SelectList(sql, where);
    if (items.Count == 0) {
      return null;
    }
    return items[0];
  }

  /// <summary>
  /// Perform a select for a single item based on non-primary key unique index fields, and any non-empty/null fields (condensed where clause)
  /// </summary>
  [DebuggerStepThrough]
  public static Terminal Select_ByTermUuid(ISql sql, string termUuid)
  {
    // Matches on term_uuid alone, with no company filter.
    var where = "term_uuid = " + sql.Esc(termUuid);
    var items = SelectList(sql, where);
    if (items.Count == 0) {
      return null;
    }
    return items[0];
  }

  /// <summary>
  /// Perform a select for a single item based on non-primary key unique index fields, and any non-empty/null fields (condensed where clause)
  /// </summary>
  [DebuggerStepThrough]
  public static Terminal Select_ByCompAssetId(ISql sql, string compCode, string compAssetId)
  {
    // Combines comp_code with comp_asset_id, so asset ids only need to be distinct within one
    // company.
    var where = "comp_code = " + sql.Esc(compCode) + " AND comp_asset_id = " + sql.Esc(compAssetId);
    var items = SelectList(sql, where);
    if (items.Count == 0) {
      return null;
    }
    return items[0];
  }


  /// <summary>
  /// Perform a select for a list of this Terminal, using the specified SQL where clause
  /// </summary>
  [DebuggerStepThrough]
  public static List<Terminal> SelectList(ISql sql, string where = null)
  {
    // Returns an empty list rather than null when nothing matches, so the Select variants can test
    // Count.
    List<Terminal> list = new List<Terminal>();
    // The order of this column list must match the order of the private constructor's parameters
    // and of the reader calls below exactly, because values are read by index. Adding or moving a
    // column means editing all three together.
    var query = "SELECT terminal_id, rec_id, term_uuid, imsi, terminal_type, terminal_type_sub, descript, mem_code, version, version_software, version_protocol, modem_model, sdi_credits, sdi_credit_valid_until, comp_code, comp_asset_id, driver_code, vehicle_code, veh_rtid, veh_rtid_prev, fleet_no, trailer_code, site, created, timeout, timeout_trip, timeout_ack, timeout_ticket, timeout_ticket_comm, timeout_ticket_trip, timeout_ticket_fault, timeout_ticket_bad_imsi, timeout_ticket_can, ignition_on_valid, stationary_on_valid, battery_on_valid, lights_on_valid, terminal_out_of_date, send_frequency_on_power, send_frequency_on_power_ignition, send_frequency_on_battery, service_code, service_sub_code, tag_terminal, shipping_date, active_from, active_to, fitted_date, fitted_who, fitted_check, tacho_type, sending_trips, process_trips, stationary_on_now, fl_process, fl_process_reason, site_visit_booked, upgrade_in_progress, faulty_flag, suspended, falcon_sent_first_trip, terminal_comp_hist, t_last_ignition_off, t_last_ignition_on, dead_date, dead_comment, ignore_pto, asset_tracker, battery_type, battery_install, battery_reports_max, virtual_tacho, service_plan_from, service_plan_id, parked_veh FROM terminal";
    // A null or empty where returns every row in the table. The where text is appended as given,
    // so any values in it must already be escaped by the caller, as the Select variants do with
    // sql.Esc.
    if (!string.IsNullOrEmpty(where)) {
      query += " WHERE " + where;
    }
    var i = 0;
    // The reader is disposed when the loop ends, including when a constructor call throws partway
    // through.
    using (var reader = sql.Exec(query)) {
      while (reader.Read()) {
        // The index restarts at 0 for every row and moves forward one column per argument. Each
        // getter's type matches its parameter: the N-suffixed getters feed the nullable parameters
        // and some string columns such as term_uuid, imsi and comp_code, while columns like
        // descript, fleet_no and dead_comment use the plain GetString.
        i = 0;
        // see ctor Terminal(string terminalId, int recId, string termUuid, string imsi, string terminalType, string terminalTypeSub, string descript, int? memCode, string version, string versionSoftware, string versionProtocol, string modemModel, int sdiCredits, DateTime sdiCreditValidUntil, string compCode, string compAssetId, string driverCode, string vehicleCode, int? vehRtid, int? vehRtidPrev, string fleetNo, string trailerCode, int? site, DateTime created, uint? timeout, int? timeoutTrip, bool timeoutAck, int? timeoutTicket, int? timeoutTicketComm, int? timeoutTicketTrip, int? timeoutTicketFault, int? timeoutTicketBadImsi, int? timeoutTicketCan, bool ignitionOnValid, bool stationaryOnValid, bool batteryOnValid, bool lightsOnValid, bool terminalOutOfDate, int? sendFrequencyOnPower, int? sendFrequencyOnPowerIgnition, int? sendFrequencyOnBattery, string serviceCode, string serviceSubCode, bool tagTerminal, DateTime? shippingDate, DateTime? activeFrom, DateTime? activeTo, DateTime? fittedDate, string fittedWho, DateTime fittedCheck, string tachoType, bool sendingTrips, bool processTrips, bool stationaryOnNow, bool flProcess, string flProcessReason, bool siteVisitBooked, bool upgradeInProgress, bool faultyFlag, bool suspended, bool falconSentFirstTrip, int? terminalCompHist, DateTime tLastIgnitionOff, DateTime tLastIgnitionOn, DateTime? deadDate, string deadComment, bool ignorePto, bool assetTracker, string batteryType, DateTime batteryInstall, int? batteryReportsMax, bool virtualTacho, string servicePlanFrom, int? servicePlanId, int? parkedVeh)
        var item = new Terminal(reader.GetString(i++), reader.GetInt32(i++), reader.GetStringN(i++), reader.GetStringN(i++), reader.GetString(i++), reader.GetString(i++), reader.GetString(i++), reader.GetInt32N(i++), reader.GetString(i++), reader.GetString(i++), reader.GetString(i++), reader.GetString(i++), reader.GetInt32(i++), reader.GetDateTime(i++), reader.GetStringN(i++), reader.GetStringN(i++), reader.GetStringN(i++), reader.GetStringN(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetString(i++), reader.GetStringN(i++), reader.GetInt32N(i++), reader.GetDateTime(i++), reader.GetUInt32N(i++), reader.GetInt32N(i++), reader.GetBoolean(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetInt32N(i++), reader.GetString(i++), reader.GetStringN(i++), reader.GetBoolean(i++), reader.GetDateTimeN(i++), reader.GetDateTimeN(i++), reader.GetDateTimeN(i++), reader.GetDateTimeN(i++), reader.GetString(i++), reader.GetDateTime(i++), reader.GetStringN(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetString(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetInt32N(i++), reader.GetDateTime(i++), reader.GetDateTime(i++), reader.GetDateTimeN(i++), reader.GetString(i++), reader.GetBoolean(i++), reader.GetBoolean(i++), reader.GetString(i++), reader.GetDateTime(i++), reader.GetInt32N(i++), reader.GetBoolean(i++), reader.GetString(i++), reader.GetInt32N(i++), reader.GetInt32N(i++));
        // Rows are added in reader order, which is why the single-item Select variants take
        // items[0] as the first returned row.
        list.Add(item);
      }
    }
    // Rows become objects as they are read, so a large where-less call holds every terminal in
    // memory at once.
    return list;
  }
  #endregion

  /// <summary>
  /// Bulk insert a bunch of items, but only if the sql builder is not pending
  /// </summary>
  [DebuggerStepThrough]
  public static void BulkInsert(ISql sql, IEnumerable<Terminal> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
  {
    // A null or empty sequence returns before any SQL is built or run.
    if (items == null || items.Count() == 0) {
      return;
    }
    // One builder collects a multi-row INSERT: a header from the first item, then rows joined by
    // ", ". The header options come from the first item of each batch only.
    var sb = new StringBuilder();
    foreach (var item in items) {
      // Length 0 marks the start of a batch, both for the first item and right after a flush, so
      // each batch gets its own header.
      if (sb.Length == 0) {
        sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
      } else {
        sb.Append(", ");
      }
      sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
      // The size check runs after a row is appended, so a batch can pass the threshold by up to
      // one row. The 512 margin is meant to absorb that. For example, if maxPacketSize were
      // 1,048,576, a batch would be sent as soon as it passed 1,048,064 characters.
      if (sb.Length > SqlAtt.maxPacketSize - 512) {
        sql.ExecNon(sb);
        // Clearing the length lets the next item start a fresh statement with a new header.
        sb.Length = 0;
      }
    }
    // Sends whatever rows are left after the loop. With three small items, this is the only
    // ExecNon that runs.
    if (sb.Length > 0) {
      sql.ExecNon(sb);
    }
  }

  #region Enums

  /// <summary>
  /// The Description strings on these enums are what the underscore wrapper properties read and
  /// write. Some differ from the member names, such as one_time for oneTime, so renaming a member
  /// does not change the stored text, but editing a Description does.
  /// </summary>
  public enum EBatteryType
  {
    [Description("none")]
    none,
    [Description("rechargable")]
    rechargable,
    [Description("one_time")]
    oneTime,
  }

  /// <summary>
  /// The default value, serviceCodes, is what the full and minimal constructors receive unless the
  /// caller passes servicePlanId.
  /// </summary>
  public enum EServicePlanFrom
  {
    [Description("service_codes")]
    serviceCodes,
    [Description("service_plan_id")]
    servicePlanId,
  }

  /// <summary>
  /// Used only through the nullable TachoType, so a terminal can also have no tacho type at all,
  /// shown as null and not as unknown.
  /// </summary>
  public enum ETachoType
  {
    [Description("vdo")]
    vdo,
    [Description("stone")]
    stone,
    [Description("actia")]
    actia,
    [Description("unknown")]
    unknown,
    [Description("vt")]
    vt,
  }

  /// <summary>
  /// The Description strings are the stored terminal_type text. A row whose text matches none of
  /// these four is handed to EnumExtension.Parse unchanged.
  /// </summary>
  public enum ETerminalType
  {
    [Description("sdi")]
    sdi,

    [Description("telematic")]
    telematic,

    [Description("microlise")]
    microlise,

    [Description("dynafleet")]
    dynafleet,
  }
  #endregion
}
