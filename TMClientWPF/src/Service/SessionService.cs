/*
 * Holds the session key and hash in memory and passes each change on to the REST service, so both
 * keep the same session.
 */
namespace TMClientWPF.Service;

public class SessionService : ISessionService, IService
{
    private readonly IRestService _restService;
    private string _sessionKey;
    private string _sessionHash;
    private bool _hasAuth;

    public SessionService(IRestService restService)
    {
        _restService = restService;
    }
    public void RemoveAll()
    {
        _hasAuth = false;
        _sessionKey = null;
        _sessionHash = null;
        // The REST session is cleared with empty strings, not nulls.
        _restService.SetSession("", "");
    }

    public void SetSession(string sessionKey, string hash)
    {
        // CheckSession reports true after any call here, even with an empty key or hash, until
        // RemoveAll runs.
        _hasAuth = true;
        _sessionKey = sessionKey;
        _sessionHash = hash;
        _restService.SetSession(sessionKey, hash);
    }

    public bool CheckSession()
    {
        return _hasAuth;
    }

    public string GetSessionKey()
    {
        return _sessionKey;
    }

    public string GetSessionHash()
    {
        return _sessionHash;
    }
}
