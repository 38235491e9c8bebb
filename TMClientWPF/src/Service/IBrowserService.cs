namespace TMClientWPF.Service;

/// <summary>The browser runtime the sign-in window uses: a null path takes the installed WebView2 runtime.</summary>
public sealed record BrowserInfo(string? ExecutablePath, string UserDataPath);

public interface IBrowserService : IService
{
    void OpenUrl(string url);
    BrowserInfo GetDefaultBrowser();
}
