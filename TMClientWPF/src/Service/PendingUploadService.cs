namespace TMClientWPF.Service;

/// <summary>
/// Gets the total count of files pending upload across all sources (card files and DigiVu)
/// </summary>
public class PendingUploadService : IPendingUploadService
{
    private readonly IDisplayImagesService _displayImagesService;
    private readonly IDigiVuReaderService _digiVuReaderService;

    public PendingUploadService(IDisplayImagesService displayImagesService, IDigiVuReaderService digiVuReaderService)
    {
        _displayImagesService = displayImagesService;
        _digiVuReaderService = digiVuReaderService;
    }

    /// <summary>
    /// Gets the count of files pending upload from the driver's card
    /// </summary>
    /// <returns>Number of card files pending upload</returns>
    public int GetCardFileCount()
    {
        return _displayImagesService.GetImageCount();
    }

    /// <summary>
    /// Gets the count of files pending upload from the DigiVu device
    /// </summary>
    /// <returns>Number of DigiVu files pending upload</returns>
    public int GetDigiVuFileCount()
    {
        return _digiVuReaderService.GetPendingUploadCount();
    }

    /// <summary>
    /// Gets the total count of all files pending upload across all sources
    /// </summary>
    /// <returns>Total number of files pending upload</returns>
    public int GetTotalCount()
    {
        // Each source is queried again on every call, so this total may differ from counts fetched
        // separately a moment earlier.
        return GetCardFileCount() + GetDigiVuFileCount();
    }
}
