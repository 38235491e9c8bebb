namespace TMClientWPF.Models;

public enum DriversHoursRuleSet { AETR, EC, UK_Domestic, UK_Domestic_PSV }

/// <summary>A map day's state on the server: 1 employed, 0 not employed; negative when the server has no entry.</summary>
public enum MapServerStates { NotOnServer = -1, NotEmployed = 0, Employed = 1 }

/// <summary>Where an employee is shown on the site register.</summary>
public enum RegisterRowPresence { OnSite, Away, OffSite }

/// <summary>How the PIN of an outbox row was, or is to be, checked.</summary>
public enum RegisterPinGate { Online, Local, Unverified }

public enum RegisterOutboxStatus { Pending, Acked, Failed }

public enum ActivityLogKind { Card, CardRead, DipTest, Upload, VuDownload }

/// <summary>Employment types as the server names them.</summary>
public enum EmploymentTypes { permanent, casual, agency }

public enum EmploymentState { NoActivities, ActivitiesOnThisDay, AlreadyEmployed, AlreadyNotEmployed, EmployedVehicleMatch, NewlySelected, OutOfScope }
