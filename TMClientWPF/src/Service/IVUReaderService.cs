/*
 * Reads VU data into a string, either directly or from given file paths.
 */
namespace TMClientWPF.Service;

public interface IVUReaderService : IService
{
    string ReadVu();
    string ReadVuFiles(IEnumerable<string> filePaths);
}
