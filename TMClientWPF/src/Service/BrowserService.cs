using System.Diagnostics;

namespace TMClientWPF.Service;

/// <summary>Opens links in the default browser and names the embedded browser's runtime and data folder.</summary>
public class BrowserService : IBrowserService
{
    private readonly IDirectoryService _directoryService;

    public BrowserService(IDirectoryService directoryService)
    {
        _directoryService = directoryService;
    }

    public void OpenUrl(string url)
    {
        Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
    }

    public BrowserInfo GetDefaultBrowser() => new(null, _directoryService.GetWebCacheDirectory());
}
