/*
 * Gives access to the local database context and stores, checks and deletes card and file images
 * kept there.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IDatabaseService : IService
{
    TMClientWPF.Data.DatabaseContext Database { get; }
    /// <summary>
    /// SaveToLocalDb returns nothing, while TrySaveToLocalDb hands back the stored record.
    /// </summary>
    void SaveToLocalDb(string sCardVinNumber, byte[] bData, string sReference, string sFileType, string sDataSource, string driverName = null, bool bUploadedToTGM = false);
    TgCardImg TrySaveToLocalDb(string sCardVinNumber, byte[] bData, string sReference, string sFileType, string sDataSource, string driverName, bool bUploadedToTGM);
    bool UnsentImageExists(string compCode, string fileReference, string fileType);
    void DeleteItemFromLocalDb(TgCardImg img);
}
