/*
 * Puts text on the clipboard and reports success as a bool.
 */
namespace TMClientWPF.Service;

public interface IClipboardService : IService
{
    bool SetText(string text);
}
