/*
 * Enumerations of user interface state for the view models: severities, theme, layout width,
 * banners, driver card reading, card reader pages and upload progress.
 */
namespace TMClientWPF.ViewModels.ViewModelResources;

/// <summary>Severity of a status, alert or dot.</summary>
public enum RtStatus { New, Info, Success, Warning, Error, Critical }

public enum AppTheme { System, Light, Dark }

public enum LayoutBreakpoint { Narrow, Medium, Wide }

/// <summary>
/// OfflineAndOutdated is a member of its own rather than a combination, because the enum is not a
/// flags type.
/// </summary>
public enum BannerState { None, OfflineOnly, OutdatedOnly, OfflineAndOutdated }

public enum DriverCardReadStatus { NoReaderDetected, CardNotInserted, CardInserted, CardReading, ReadSuccessful, ReadError }

public enum CardReaderPageState { InsertCard, Results, NewDriver, EmploymentMap }

public enum FileUploadState { Queued, Uploading, Uploaded, Failed }
