/*
 * Turns workflow messages on the default WeakReferenceMessenger into activity-log entries. Start
 * registers the three handlers and fires an unawaited trim of old entries, and nothing is recorded
 * until it has run. Each handler builds a title from the message, plus an expiry detail for card
 * reads. For card reads and dip tests, the driver is described from the card reader service's
 * current state. Each entry is handed to Record without waiting for it to be stored.
 */
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Messages;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>
/// Subscribes the activity log (<see cref="IActivityLogService"/>) to the workflow messages the
/// app publishes:
///
/// - <see cref="CardReaderStatusMessage"/> with a finished read: a driver card was read.
/// - <see cref="DipTestCompleteMessage"/>: a dip test completed.
/// - <see cref="FilesUploadedToTGMMessage"/>: downloaded files were uploaded.
/// </summary>
public class ActivityLogRecorder : IActivityLogRecorder
{
    private readonly IActivityLogService _activityLogService;
    private readonly IDriverCardReaderService _driverCardReaderService;

    public ActivityLogRecorder(IActivityLogService activityLogService, IDriverCardReaderService driverCardReaderService)
    {
        _activityLogService = activityLogService;
        _driverCardReaderService = driverCardReaderService;
    }

    /// <summary>
    /// Call once per instance, because WeakReferenceMessenger throws when the same recipient
    /// registers twice for one message type.
    /// </summary>
    public void Start()
    {
        WeakReferenceMessenger.Default.Register<CardReaderStatusMessage>(this, OnCardReaderStatus);
        WeakReferenceMessenger.Default.Register<DipTestCompleteMessage>(this, OnDipTestComplete);
        WeakReferenceMessenger.Default.Register<FilesUploadedToTGMMessage>(this, OnFilesUploaded);

        // The discard lets Start return at once instead of waiting for the old entries to be
        // deleted.
        _ = _activityLogService.TrimAsync();
    }

    internal void OnCardReaderStatus(object recipient, CardReaderStatusMessage message)
    {
        // Only the two finish statuses record an entry. Every other status falls through the
        // switch and leaves the log unchanged.
        switch (message.Status)
        {
            case CardReaderStatus.FinishFullRead:
            case CardReaderStatus.FinishFileRead:
            {
                // The driver and expiry are read from the reader service at the moment the message
                // is handled, not taken from the message.
                string driver = DescribeDriver();
                string expiry = _driverCardReaderService?.CardExpiry;
                // For example, no name and card number "ABC123" gives the title "Read card —
                // ABC123". A blank or null expiry gives a null detail instead of "expires ".
                _activityLogService.Record(
                    ActivityLogKind.CardRead,
                    $"Read card — {driver}",
                    string.IsNullOrWhiteSpace(expiry) ? null : $"expires {expiry}");
                break;
            }
        }
    }

    internal void OnDipTestComplete(object recipient, DipTestCompleteMessage message)
    {
        _activityLogService.Record(ActivityLogKind.DipTest, $"Dip test — {DescribeDriver()}");
    }

    internal void OnFilesUploaded(object recipient, FilesUploadedToTGMMessage message)
    {
        // Zero or negative counts record nothing. A count of 1 gives "Uploaded 1 file" and 3 gives
        // "Uploaded 3 files".
        if (message.FileCount <= 0) return;
        string noun = message.FileCount == 1 ? "file" : "files";
        _activityLogService.Record(ActivityLogKind.Upload, $"Uploaded {message.FileCount} {noun}");
    }

    /// <summary>
    /// Tries the trimmed driver name, then the trimmed card number, then the literal "driver card".
    /// A null reader service also ends at "driver card" through the null-conditional reads.
    /// </summary>
    private string DescribeDriver()
    {
        string name = _driverCardReaderService?.DriverName;
        if (!string.IsNullOrWhiteSpace(name)) return name.Trim();

        string number = _driverCardReaderService?.CardNumber;
        if (!string.IsNullOrWhiteSpace(number)) return number.Trim();

        return "driver card";
    }
}
