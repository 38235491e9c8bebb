/*
 * Stores and checks per-driver PIN hashes so a PIN can be checked offline. RememberAsync writes a
 * fresh salted hash once the server has accepted a PIN. CheckAsync compares a typed PIN against
 * that hash, counting failures and applying a timed lockout. MatchesAsync makes the same
 * comparison with no counting or lockout. Every public check first loads or creates the pepper
 * under a semaphore, and creating a new pepper also erases all stored verifiers, so no hash
 * outlives the pepper it was built with.
 */
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using TMClientWPF.Models;

namespace TMClientWPF.Service;

/// <summary>
/// The client half of the offline-PIN match gate. For each driver it keeps a PBKDF2 hash of a PIN the
/// server has previously accepted, so a PIN can be checked when the server cannot be reached. The hash
/// is derived from the PIN plus a pepper protected to this Windows user with DPAPI, so it cannot be
/// reversed to a PIN if anyone ever sees the database file.
/// </summary>
public class PinVerifier : IPinVerifier
{
    /// <summary>
    /// Work factor for new hashes only; each existing row keeps the count stored with it.
    /// </summary>
    internal const int DefaultIterations = 210_000;
    /// <summary>
    /// Five consecutive misses lock the driver for five minutes (300,000 ms), during which
    /// CheckAsync reports Mismatch without hashing.
    /// </summary>
    internal static readonly TimeSpan LockDuration = TimeSpan.FromMinutes(5);
    internal const int MaxLocalAttempts = 5;
    /// <summary>
    /// Byte sizes of the random salt, the PBKDF2 output and the random pepper.
    /// </summary>
    private const int SaltBytes = 16;
    private const int HashBytes = 32;
    private const int PepperBytes = 32;

    private readonly IDatabaseService _databaseService;
    private readonly TimeProvider _timeProvider;
    private readonly int _iterations;
    /// <summary>
    /// Serialises loading or creating the pepper, so two concurrent first calls cannot each create
    /// and store a different pepper.
    /// </summary>
    private readonly SemaphoreSlim _pepperLock = new(1, 1);

    public PinVerifier(IDatabaseService databaseService, TimeProvider timeProvider)
        : this(databaseService, timeProvider, DefaultIterations)
    {
    }

    /// <summary>
    /// Lets a caller choose the iteration count; the public constructor passes DefaultIterations.
    /// </summary>
    internal PinVerifier(IDatabaseService databaseService, TimeProvider timeProvider, int iterations)
    {
        _databaseService = databaseService;
        _timeProvider = timeProvider;
        _iterations = iterations;
    }

    /// <summary>
    /// Current UTC time in Unix milliseconds, the unit of LockedUntilUtcMs and VerifiedAtUtcMs.
    /// </summary>
    private long NowMs => _timeProvider.GetUtcNow().ToUnixTimeMilliseconds();

    /// <inheritdoc />
    public async Task<PinGateResult> CheckAsync(string compCode, int memCode, string pin)
    {
        // The pepper is fetched before the lookup because creating a new one deletes every
        // verifier, so the lookup then finds nothing and the result is NoCache.
        var pepper = await GetOrCreatePepperAsync().ConfigureAwait(false);
        var verifier = await FindAsync(memCode).ConfigureAwait(false);
        // A verifier stored under another company is treated the same as having no row.
        if (verifier == null || verifier.CompCode != compCode)
            return PinGateResult.NoCache;

        var now = NowMs;
        // While locked, even the correct PIN is reported as Mismatch and no attempt is counted.
        if (verifier.LockedUntilUtcMs > now)
            return PinGateResult.Mismatch;

        // Uses the iteration count saved with the row, so hashes made under a different count
        // still verify.
        var candidate = Derive(pepper, pin, verifier.Salt, verifier.Iterations);
        if (CryptographicOperations.FixedTimeEquals(candidate, verifier.Hash))
        {
            // Writes to the database only when there is failure or lock state to clear.
            if (verifier.FailedLocalAttempts != 0 || verifier.LockedUntilUtcMs != 0)
            {
                verifier.FailedLocalAttempts = 0;
                verifier.LockedUntilUtcMs = 0;
                await _databaseService.Database.UpdateItemAsync(verifier).ConfigureAwait(false);
            }

            return PinGateResult.Match;
        }

        verifier.FailedLocalAttempts++;
        // For example, the fifth miss in a row resets the count to 0 and sets the lock to now plus
        // 300,000 ms, so counting starts over once the lock ends.
        if (verifier.FailedLocalAttempts >= MaxLocalAttempts)
        {
            verifier.FailedLocalAttempts = 0;
            verifier.LockedUntilUtcMs = now + (long)LockDuration.TotalMilliseconds;
        }

        // Every miss is saved, so the count survives a restart.
        await _databaseService.Database.UpdateItemAsync(verifier).ConfigureAwait(false);
        return PinGateResult.Mismatch;
    }

    /// <inheritdoc />
    public async Task<bool> MatchesAsync(string compCode, int memCode, string pin)
    {
        // Makes the same comparison as CheckAsync, but reads no lock, counts no miss and writes
        // nothing.
        var pepper = await GetOrCreatePepperAsync().ConfigureAwait(false);
        var verifier = await FindAsync(memCode).ConfigureAwait(false);
        if (verifier == null || verifier.CompCode != compCode)
            return false;

        var candidate = Derive(pepper, pin, verifier.Salt, verifier.Iterations);
        return CryptographicOperations.FixedTimeEquals(candidate, verifier.Hash);
    }

    /// <inheritdoc />
    public async Task RememberAsync(string compCode, int memCode, string pin)
    {
        var pepper = await GetOrCreatePepperAsync().ConfigureAwait(false);
        // A new salt on each call, so remembering the same PIN again gives a different hash.
        var salt = RandomNumberGenerator.GetBytes(SaltBytes);
        var verifier = new KioskPinVerifier
        {
            MemCode = memCode,
            CompCode = compCode,
            Salt = salt,
            Hash = Derive(pepper, pin, salt, _iterations),
            Iterations = _iterations,
            VerifiedAtUtcMs = NowMs,
            FailedLocalAttempts = 0,
            LockedUntilUtcMs = 0
        };

        // Delete then add replaces any earlier verifier for this driver, which also clears its
        // misses and lock.
        await _databaseService.Database.DeleteItemByKeyAsync<KioskPinVerifier>(memCode).ConfigureAwait(false);
        await _databaseService.Database.AddItemAsync(verifier).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public Task ForgetAsync(int memCode) =>
        _databaseService.Database.DeleteItemByKeyAsync<KioskPinVerifier>(memCode);

    /// <inheritdoc />
    public Task<int> ForgetOtherCompaniesAsync(string compCode) =>
        _databaseService.Database.DeleteWhereAsync<KioskPinVerifier>(v => v.CompCode != compCode);

    private async Task<KioskPinVerifier?> FindAsync(int memCode)
    {
        var matches = await _databaseService.Database
            .WhereAsync<KioskPinVerifier>(v => v.MemCode == memCode)
            .ConfigureAwait(false);
        // Takes the first row if several match.
        return matches.FirstOrDefault();
    }

    private async Task<byte[]> GetOrCreatePepperAsync()
    {
        await _pepperLock.WaitAsync().ConfigureAwait(false);
        try
        {
            // Only the first KioskSecret row is read; the pepper is always written under Id 1.
            var existing = (await _databaseService.Database.GetAllAsync<KioskSecret>().ConfigureAwait(false))
                .FirstOrDefault();
            if (existing?.EncryptedPepper != null)
            {
                try
                {
                    // Succeeds only for the Windows user whose profile protected it.
                    return ProtectedData.Unprotect(existing.EncryptedPepper, null, DataProtectionScope.CurrentUser);
                }
                catch (CryptographicException)
                {
                    // The pepper cannot be recovered (profile changed or reset), so every previously
                    // verified PIN is unverifiable. Drop both and start again.
                }
            }

            // Reached when no pepper is stored or the stored one cannot be unprotected.
            var pepper = RandomNumberGenerator.GetBytes(PepperBytes);
            var secret = new KioskSecret
            {
                Id = 1,
                EncryptedPepper = ProtectedData.Protect(pepper, null, DataProtectionScope.CurrentUser)
            };

            await _databaseService.Database.DeleteItemByKeyAsync<KioskSecret>(1).ConfigureAwait(false);
            await _databaseService.Database.AddItemAsync(secret).ConfigureAwait(false);
            // All verifiers are deleted because their hashes were made with the old pepper and can
            // no longer match.
            await _databaseService.Database.DeleteAllAsync<KioskPinVerifier>().ConfigureAwait(false);
            return pepper;
        }
        finally
        {
            _pepperLock.Release();
        }
    }

    private static byte[] Derive(byte[] pepper, string pin, byte[] salt, int iterations)
    {
        // A null PIN is hashed as an empty one.
        var pinBytes = Encoding.UTF8.GetBytes(pin ?? string.Empty);
        // The key material is the pepper followed by the PIN bytes; with a four-character ASCII
        // PIN that is 32 + 4 = 36 bytes.
        var material = new byte[pepper.Length + pinBytes.Length];
        try
        {
            Buffer.BlockCopy(pepper, 0, material, 0, pepper.Length);
            Buffer.BlockCopy(pinBytes, 0, material, pepper.Length, pinBytes.Length);
            // PBKDF2 with HMAC-SHA256 yields 32 bytes, which callers compare with FixedTimeEquals.
            return Rfc2898DeriveBytes.Pbkdf2(material, salt, iterations, HashAlgorithmName.SHA256, HashBytes);
        }
        finally
        {
            // Both buffers are zeroed even if derivation throws.
            CryptographicOperations.ZeroMemory(material);
            CryptographicOperations.ZeroMemory(pinBytes);
        }
    }
}
