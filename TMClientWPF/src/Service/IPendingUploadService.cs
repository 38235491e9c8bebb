/*
 * Counts the files awaiting upload: card files, DigiVu files and both together.
 */
namespace TMClientWPF.Service;

public interface IPendingUploadService : IService
{
    int GetCardFileCount();
    int GetDigiVuFileCount();
    int GetTotalCount();
}
