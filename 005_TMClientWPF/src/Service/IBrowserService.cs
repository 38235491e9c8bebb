namespace TMClientWPF.Service;

public interface IBrowserService : IService
{
    void OpenUrl(string url);
    BrowserInfo GetDefaultBrowser();
}
