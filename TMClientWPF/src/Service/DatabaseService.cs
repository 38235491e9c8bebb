using System;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.Configuration;

using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using SQLite;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>
/// Access to the local database (<see cref="TMClientWPF.Data.DatabaseContext"/>) and its queue of card images.
/// </summary>
internal class DatabaseService : IDatabaseService
{
    private readonly IPreferencesService _preferencesService;
    private readonly IDirectoryService _directoryService;
    private readonly IConfigurationService _configurationService;
    private TMClientWPF.Data.DatabaseContext _database;

    public DatabaseService(IPreferencesService preferencesService, IDirectoryService directoryService, IConfigurationService configurationService)
    {
        _preferencesService = preferencesService;
        _directoryService = directoryService;
        _configurationService = configurationService;
    }

    /// <summary>
    /// The underlying <see cref="TMClientWPF.Data.DatabaseContext"/>, created on first use.
    /// </summary>
    public TMClientWPF.Data.DatabaseContext Database => _database ??= new TMClientWPF.Data.DatabaseContext(_preferencesService, _directoryService);

    #region Methods
    /// <summary>
    /// Builds an image record and adds it to the local queue without waiting for the insert.
    /// </summary>
    public async void SaveToLocalDb(string sCardVinNumber, byte[] bData, string sReference, string sFileType, string sDataSource, string driverName, bool bUploadedToTGM)
    {
        // A null or empty card/VIN number queues nothing.
        if (string.IsNullOrEmpty(sCardVinNumber)) return;

        TgCardImg img = BuildLocalImage(sCardVinNumber, bData, sReference, sFileType, sDataSource, driverName, bUploadedToTGM);

        await Database.GetAllAsync<TgCardImg>();
        await Database.AddItemAsync(img);
    }

    /// <summary>
    /// Adds an already built image record to the local queue without waiting for the insert.
    /// </summary>
    public async void SaveToLocalDb(TgCardImg img)
    {
        await Database.GetAllAsync<TgCardImg>();
        await Database.AddItemAsync(img);
    }

    /// <summary>
    /// Builds an image record and adds it to the local queue synchronously, returning the record,
    /// or null when nothing was saved.
    /// </summary>
    public TgCardImg TrySaveToLocalDb(string sCardVinNumber, byte[] bData, string sReference, string sFileType, string sDataSource, string driverName, bool bUploadedToTGM)
    {
        if (string.IsNullOrEmpty(sCardVinNumber)) return null;

        TgCardImg img = BuildLocalImage(sCardVinNumber, bData, sReference, sFileType, sDataSource, driverName, bUploadedToTGM);

        // Blocks the caller until the insert finishes. GetAwaiter().GetResult() rethrows the
        // insert's own exception, not an AggregateException. The record is returned only when
        // AddItemAsync reports true.
        return Database.AddItemAsync(img).GetAwaiter().GetResult() ? img : null;
    }

    /// <summary>
    /// True when the local queue already holds an un-uploaded image with the same compCode/fileReference/fileType.
    /// </summary>
    public bool UnsentImageExists(string compCode, string fileReference, string fileType)
    {
        // Loads every row and filters in memory. All three fields must match and the row must not
        // be uploaded yet.
        return Database.GetAll<TgCardImg>()
            .Any(img => !img.UploadedToTGM
                        && img.CompCode == compCode
                        && img.FileType == fileType
                        && img.FileReference == fileReference);
    }

    public async void DeleteItemFromLocalDb(TgCardImg img)
    {
        await Database.DeleteItemAsync(img);
        await Database.GetAllAsync<TgCardImg>();
    }

    private TgCardImg BuildLocalImage(string sCardVinNumber, byte[] bData, string sReference, string sFileType, string sDataSource, string driverName, bool bUploadedToTGM)
    {
        TgCardImg img = new();
        // Null or empty data leaves FileData at its default.
        if (bData != null && bData.Length != 0)
        {
            img.FileData = bData;
        }

        // CompCode is copied from preferences at save time, so a later change to the preference
        // does not alter rows already queued.
        img.CompCode = _preferencesService.Get("CompCode", "");
        img.ClientVersion = _configurationService.GetAppVersion().ToString();
        img.CardOrRegNo = sCardVinNumber;
        img.FileFormat = "DDD";
        img.DataSource = sDataSource;
        img.FileType = sFileType;
        img.FileReference = sReference;
        img.UploadedToTGM = bUploadedToTGM;
        // Local wall-clock time. The TgCardImg retention rule uses LocalTicks to match, so
        // changing this to UTC needs that rule changed too.
        img.CreatedDt = DateTime.Now;

        return img;
    }
    #endregion
}
