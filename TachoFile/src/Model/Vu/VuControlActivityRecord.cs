/*
 * Immutable value holding one control event: type, card number, and optional time and
 * download-period bounds.
 */
namespace TachoFile.Model.Vu;

public sealed record VuControlActivityRecord(
    ControlType ControlType,
    DateTime? ControlTime,
    FullCardNumber ControlCardNumber,
    DateTime? DownloadPeriodBegin,
    DateTime? DownloadPeriodEnd
);
