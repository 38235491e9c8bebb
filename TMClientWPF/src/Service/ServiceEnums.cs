/*
 * Shared enumerations for service options and results: navigation targets, site lock kinds,
 * retention time bases, PIN gate results, session, member creation and register send outcomes, and
 * file save results.
 */
namespace TMClientWPF.Service;

public enum NavigationPage { Home, Login, DriverCardReader, VUReader, DigiVuReader, UploadsManager, Settings, About }

public enum SiteLockType { None, Site, User }

public enum RetentionTimeBasis { UtcTicks, LocalTicks, UnixMilliseconds }

public enum PinGateResult { NoCache, Match, Mismatch }

public enum SessionValidationOutcome { Valid, Rejected, Unavailable }

public enum MemberCreationOutcome { Created, NotCreated, MayExist }

public enum RegisterSendVerdict { Accepted, Rejected, Invalid, Transient, Paused }

public enum DigiVuReadOutcome { Sent, Retained }

public enum FileSaveResult { Saved, Cancelled, Failed }
