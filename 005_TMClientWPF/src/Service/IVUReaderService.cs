using Tachosys.digiDevice;
using TMClientWPF.Service;

namespace TMClientWPF.Service;

public interface IVUReaderService : IService
{
    string ReadVu();
    string ReadVuFiles(IEnumerable<string> filePaths);
}
