using Tachosys.digiDevice;
using TMClientWPF.Service;

namespace TMClientWPF.Service;

public interface IVUReaderService : IService
{
    Device Device { get; set; }
    string Message { get; }
    IReadOnlyList<string> AcceptedExtensions { get; }
    string ReadVu();
    string ReadVuFiles(IEnumerable<string> filePaths);
}
