/*
 * Sends HTTP requests to the API; the API key, app version and session are supplied through
 * setters, and GetRequest can skip authentication when useAuth is false.
 */
namespace TMClientWPF.Service;

public interface IRestService : IService
{
    void SetApiKey(string apiKey);
    void SetAppVersion(Version appVersion);
    void SetSession(string sessionKey, string hash);
    Task<HttpResponseMessage> GetRequest(string endpoint, string method, HttpContent? content, bool useAuth = true, CancellationToken cancellationToken = default);
    Task<HttpResponseMessage?> GetAsync(string endpoint, CancellationToken cancellationToken = default);
}
