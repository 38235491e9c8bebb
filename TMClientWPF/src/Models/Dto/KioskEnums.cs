/*
 * Enumerations for the kiosk register: a person's sign-in state, the history and register filters,
 * and the results that a staff status update or a visitor sign-in can end with.
 */
namespace TMClientWPF.Models.Dto;

/// <summary>
/// Break states come in in-office and out-of-office pairs, matching the two targets of
/// KioskLocationPrompt.
/// </summary>
public enum SignInStatus { NotWorking, WorkingInOffice, WorkingOutOfOffice, OnBreakInOffice, OnBreakOutOfOffice, AnnualLeave, Sick }

public enum HistoryCategory { Staff, Visitors }

public enum RegisterStatusFilter { AllStaffAndVisitors, OnSite, StaffWorkingOnSite, StaffWorkingOffSite, Visitors }

public enum KioskStatusUpdateOutcome { Success, Queued, WrongPin, EmployeeNotFound, InvalidRequest, ServiceUnavailable }

public enum KioskVisitorSignInOutcome { Success, VisitorNotFound, InvalidRequest, NotAuthenticated, Timeout, ServiceUnavailable }

/// <summary>The break-location question: its heading and the status each answer sets.</summary>
public sealed record KioskLocationPrompt(string Heading, SignInStatus InOfficeTarget, SignInStatus OutOfOfficeTarget);
