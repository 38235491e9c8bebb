/*
 * Wraps one file record for display, turning per-report availability flags into Success or Error
 * statuses and offering two commands that act on the file by its id. The constructor copies the
 * record fields into observable properties and maps each of the six report flags through
 * GetTrepStatusFromField. The upload command logs the click, asks the reader service to upload the
 * file, and sets Uploaded and Status from the returned result. The save command logs the click and
 * asks the same service to write the file to disk. Both commands use the service and logger passed
 * to the constructor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using System;
using TMClientWPF.Service;
using TMClientWPF.ViewModels.ViewModelResources;

namespace TMClientWPF.ViewModels;
public partial class TachoFilesViewModel : ObservableObject
{
    private readonly IDigiVuReaderService _digiVuReaderService;
    private readonly ILoggingService _logger;

    [ObservableProperty]
    private ushort _fileId;

    [ObservableProperty]
    private string _name;

    [ObservableProperty]
    private int _blocks;

    [ObservableProperty]
    private int _daysOfActivity;

    [ObservableProperty]
    private DateTime? _downloadDate;

    [ObservableProperty]
    private int _length;
    [ObservableProperty]
    private RtStatus _status;
    [ObservableProperty]
    private string _statusText;
    [ObservableProperty]
    private string _type;
    [ObservableProperty]
    private bool _uploaded;
    [ObservableProperty] private bool _isSelected;
    
    [ObservableProperty]
    private RtStatus _overview;
    [ObservableProperty]
    private RtStatus _eventsAndFaults;
    [ObservableProperty]
    private RtStatus _speed;
    [ObservableProperty]
    private RtStatus _technical;
    [ObservableProperty]
    private RtStatus _activity;
    [ObservableProperty]
    private RtStatus _vdo;

    public TachoFilesViewModel(
        IDigiVuReaderService digiVuReaderService, ILoggingService logger,
        ushort fileId, string name, int blocks, int dayOfActivity, DateTime downloadDate, int length,
        RtStatus status, string statusText, string type, bool overview, bool activity, bool eventsandfaults,
        bool speed, bool technical, bool vdo, bool isSelected = false)
    {
        _logger = logger;
        _digiVuReaderService = digiVuReaderService;
        FileId = fileId;
        Name = name;
        Blocks = blocks;
        DaysOfActivity = dayOfActivity;
        DownloadDate = downloadDate;
        Length = length;
        Status = status;
        StatusText = statusText;
        Type = type;
        IsSelected = isSelected;
        Uploaded = Status != RtStatus.Success;
        Overview = GetTrepStatusFromField(overview);
        Activity = GetTrepStatusFromField(activity);
        EventsAndFaults = GetTrepStatusFromField(eventsandfaults);
        Speed = GetTrepStatusFromField(speed);
        Technical = GetTrepStatusFromField(technical);
        Vdo = GetTrepStatusFromField(vdo);
    }

    [RelayCommand]
    private void Upload()
    {
        _logger.Log(LogLevel.Information, "User clicked upload button in tacho files screen.");
        Uploaded = _digiVuReaderService.Upload(FileId);
        // A true result from the service gives Success and false gives Error, so Status reflects
        // the latest upload attempt.
        Status = Uploaded ? RtStatus.Success : RtStatus.Error;
    }

    [RelayCommand]
    private void SaveFile()
    {
        _logger.Log(LogLevel.Information, "User clicked save-a-copy button in tacho files screen.");
        _digiVuReaderService.SaveFileToDisk(FileId);
    }

    /// <summary>
    /// True becomes Success and false becomes Error; no other RtStatus value is returned.
    /// </summary>
    public RtStatus GetTrepStatusFromField(bool bValue)
    {
        if (bValue)
        {
            return RtStatus.Success;
        }
        return RtStatus.Error;
    }
}

/// <summary>
/// Design-time instance with fixed sample values and null services. Only the status text and
/// selection vary, and the six report flags alternate true and false, so the view shows a mix of
/// Success and Error.
/// </summary>
internal class TachoFilesViewModelDT(string statusText, bool isSelected) : TachoFilesViewModel(
        null!, null!, 1, "Name", 2, 3, DateTime.Now, 4, RtStatus.Success, statusText, "Type", true, false, true, false, true, false, isSelected)
{
}
