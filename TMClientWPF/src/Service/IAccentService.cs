/*
 * Applies the accent, chrome and chrome text colours to the app.
 */
namespace TMClientWPF.Service;

public interface IAccentService : IService
{
    void ApplyAccent();
    void ApplyChrome();
    void ApplyChromeText();
}
