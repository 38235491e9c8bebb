namespace TMClientWPF.Service;

/// <summary>
/// Sends the client's requests to the API through the shared HttpClient. Endpoints are relative to
/// the "ApiUrl" preference; every request carries the API key and the app version, and a request
/// with useAuth also carries the signed-in session.
/// </summary>
public class RestService : IRestService
{
    private readonly HttpClient _httpClient;
    private readonly IPreferencesService _preferencesService;
    private string _apiKey = string.Empty;
    private string _appVersion = string.Empty;
    private string _sessionKey = string.Empty;
    private string _hash = string.Empty;

    public RestService(HttpClient httpClient, IPreferencesService preferencesService)
    {
        _httpClient = httpClient;
        _preferencesService = preferencesService;
    }

    public void SetApiKey(string apiKey) => _apiKey = apiKey ?? string.Empty;

    public void SetAppVersion(Version appVersion) => _appVersion = appVersion?.ToString() ?? string.Empty;

    public void SetSession(string sessionKey, string hash)
    {
        _sessionKey = sessionKey ?? string.Empty;
        _hash = hash ?? string.Empty;
    }

    public Task<HttpResponseMessage> GetRequest(string endpoint, string method, HttpContent? content, bool useAuth = true, CancellationToken cancellationToken = default)
    {
        var apiUrl = _preferencesService.Get("ApiUrl", string.Empty);
        var request = new HttpRequestMessage(new HttpMethod(method), new Uri(new Uri(apiUrl.EndsWith('/') ? apiUrl : apiUrl + "/"), endpoint)) { Content = content };
        request.Headers.TryAddWithoutValidation("ApiKey", _apiKey);
        request.Headers.TryAddWithoutValidation("AppVersion", _appVersion);
        if (useAuth)
        {
            request.Headers.TryAddWithoutValidation("SessionId", _sessionKey);
            request.Headers.TryAddWithoutValidation("Hash", _hash);
        }
        return _httpClient.SendAsync(request, cancellationToken);
    }

    /// <summary>An authenticated GET; null when the server could not be reached.</summary>
    public async Task<HttpResponseMessage?> GetAsync(string endpoint, CancellationToken cancellationToken = default)
    {
        try
        {
            return await GetRequest(endpoint, "GET", null, true, cancellationToken).ConfigureAwait(false);
        }
        catch (HttpRequestException)
        {
            return null;
        }
    }
}
