/*
 * Keeps a single kiosk session credential, the SID plus the HASH, in the local database under Id
 * 1, with both values encrypted by Windows DPAPI at machine scope. Save overwrites that row, Load
 * decrypts it back into a KioskSessionCredential, and Clear deletes it. All three block on the
 * async database calls and log failures instead of throwing, so callers only ever see null or
 * nothing.
 */
using System.Security.Cryptography;
using System.Text;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>
/// The SID/HASH a kiosk was constructed with.
/// </summary>
public class KioskSessionCredential
{
    /// <summary>
    /// Holds the pair exactly as given; nothing is validated here.
    /// </summary>
    public KioskSessionCredential(string sessionKey, string hash)
    {
        SessionKey = sessionKey;
        Hash = hash;
    }

    public string SessionKey { get; }
    public string Hash { get; }
}

public class KioskSessionStore : IKioskSessionStore, IService
{
    private readonly IDatabaseService _databaseService;
    private readonly ILoggingService _logger;

    public KioskSessionStore(IDatabaseService databaseService, ILoggingService logger)
    {
        _databaseService = databaseService;
        _logger = logger;
    }

    public void Save(string sessionKey, string hash)
    {
        // If either value is empty, nothing is written and any session stored earlier is kept.
        if (string.IsNullOrEmpty(sessionKey) || string.IsNullOrEmpty(hash))
        {
            _logger.Log(LogLevel.Warning, "Refusing to persist a kiosk session with an empty SID or HASH.");
            return;
        }
        try
        {
            var session = new KioskSession
            {
                Id = 1,
                EncryptedSid = Protect(sessionKey),
                EncryptedHash = Protect(hash),
            };
            // The fixed Id 1 makes this a one-row table, and deleting first turns the add into an
            // overwrite.
            _databaseService.Database.DeleteItemByKeyAsync<KioskSession>(1).GetAwaiter().GetResult();
            _databaseService.Database.AddItemAsync(session).GetAwaiter().GetResult();
            _logger.Log(LogLevel.Information, "Kiosk session persisted (DPAPI-encrypted).");
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Failed to persist kiosk session. Message: {ex.Message}");
        }
    }

    public KioskSessionCredential? Load()
    {
        try
        {
            var session = _databaseService.Database.GetAll<KioskSession>().FirstOrDefault();
            // No row, or a row missing either ciphertext, means there is no stored session.
            if (session?.EncryptedSid == null || session.EncryptedHash == null)
            {
                return null;
            }

            // Decryption is tied to this machine, so a database copied elsewhere fails here, lands
            // in the catch and yields null.
            var sessionKey = Unprotect(session.EncryptedSid);
            var hash = Unprotect(session.EncryptedHash);
            if (string.IsNullOrEmpty(sessionKey) || string.IsNullOrEmpty(hash))
            {
                return null;
            }

            return new KioskSessionCredential(sessionKey, hash);
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Warning, $"Could not read a persisted kiosk session; falling back to sign-in. Message: {ex.Message}");
            return null;
        }
    }

    public void Clear()
    {
        try
        {
            _databaseService.Database.DeleteItemByKeyAsync<KioskSession>(1).GetAwaiter().GetResult();
            _logger.Log(LogLevel.Information, "Persisted kiosk session cleared.");
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, $"Failed to clear persisted kiosk session. Message: {ex.Message}");
        }
    }

    private static byte[] Protect(string value)
    {
        // LocalMachine scope lets any account on the same machine decrypt the value, and no extra
        // entropy is supplied.
        return ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.LocalMachine);
    }

    private static string Unprotect(byte[] encrypted)
    {
        return Encoding.UTF8.GetString(ProtectedData.Unprotect(encrypted, null, DataProtectionScope.LocalMachine));
    }
}
