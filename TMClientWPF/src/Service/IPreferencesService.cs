/*
 * Stores and reads named string preferences, falling back to a default, and has a Startup step.
 */
namespace TMClientWPF.Service;

public interface IPreferencesService : IService
{
    void Set(string preferenceName, string preferenceValue);
    string Get(string preferenceName, string defaultValue);
    void Startup();
}
