/*
 * Lists the locally stored images, uploads one or all of them, and saves an image to a file,
 * either by id or from raw bytes.
 */
using TMClientWPF.ViewModels;

namespace TMClientWPF.Service;

public interface IDisplayImagesService : IService
{
    List<CardImageViewModel> GetAllImages();
    int GetImageCount();
    int UploadAllToTGM();
    bool UploadToTgm(int id);
    FileSaveResult SaveToFile(int id);
    FileSaveResult SaveToFile(string fileReference, byte[] fileData);
}
