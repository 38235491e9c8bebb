using System.Windows;

namespace TMClientWPF.Service;

/// <summary>Puts text on the Windows clipboard; false when the clipboard could not be written.</summary>
public class ClipboardService : IClipboardService
{
    public bool SetText(string text)
    {
        try
        {
            Clipboard.SetText(text);
            return true;
        }
        catch (Exception)
        {
            // The clipboard is held open by another program, or there is no UI thread.
            return false;
        }
    }
}
