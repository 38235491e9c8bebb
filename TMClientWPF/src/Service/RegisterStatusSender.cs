/*
 * Delivers one register change to the server and turns the reply into a RegisterSendResult.
 * SendAsync builds a request from the row and the plain PIN and POSTs it with a timeout. A timeout
 * or HttpRequestException becomes Transient, and an exact 200 becomes Accepted. Any other status
 * has its problem-details body read for a code and reason, and Classify turns status and code into
 * a verdict.
 */
using System.Net.Http.Json;
using Microsoft.Extensions.Logging;
using TMClientWPF.Helpers;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

/// <summary>
/// Immutable outcome of one send; HttpStatus and Code are null when no response arrived.
/// </summary>
public sealed class RegisterSendResult
{
    public RegisterSendResult(RegisterSendVerdict verdict, int? httpStatus, string? code, string? reason)
    {
        Verdict = verdict;
        HttpStatus = httpStatus;
        Code = code;
        Reason = reason;
    }

    public RegisterSendVerdict Verdict { get; }
    public int? HttpStatus { get; }
    public string? Code { get; }
    public string? Reason { get; }
}

public class RegisterStatusSender : IRegisterStatusSender, IService
{
    private const string Endpoint = "register/UpdateWTDStatus";

    // A send that neither succeeds nor is refused promptly must not hold the single flusher lock indefinitely.
    internal static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(10);

    private readonly IRestService _restService;
    private readonly IConfigurationService _configurationService;
    private readonly ILoggingService _loggingService;
    private readonly TimeSpan _timeout;

    public RegisterStatusSender(IRestService restService, IConfigurationService configurationService, ILoggingService loggingService)
        : this(restService, configurationService, loggingService, DefaultTimeout)
    {
    }

    // Seam for tests: lets the timeout be set.
    internal RegisterStatusSender(IRestService restService, IConfigurationService configurationService, ILoggingService loggingService, TimeSpan timeout)
    {
        _restService = restService;
        _configurationService = configurationService;
        _loggingService = loggingService;
        _timeout = timeout;
    }

    public async Task<RegisterSendResult> SendAsync(RegisterOutboxEvent row, string pin)
    {
        // ClientId falls back to 0 when no instance key is configured.
        var request = new KioskStatusUpdateRequest
        {
            CompCode = row.CompCode,
            SiteNo = row.SiteNo,
            MemCode = row.MemCode,
            SignInStatus = row.SignInStatusValue,
            Pin = pin,
            ClientId = _configurationService.GetInstanceKey() ?? 0,
            TimeZone = row.TimeZoneId,
            OccurredAt = row.OccurredAt.UtcDateTime,
        };

        HttpResponseMessage response;
        // Cancel the request if it does not complete within the timeout.
        using (var cts = new CancellationTokenSource(_timeout))
        {
            // The timeout starts when the token source is created and covers only GetRequest;
            // reading the error body below runs without it.
            try
            {
                _loggingService.Log(LogLevel.Information, $"mem:{row.MemCode} Sending status {row.SignInStatus} (outbox #{row.Seq}, occurred {row.OccurredAt:o}).");
                response = await _restService.GetRequest(Endpoint, "POST", JsonContent.Create(request), false, cts.Token).ConfigureAwait(false);
            }
            // Timed out per the timeout above.
            catch (OperationCanceledException)
            {
                // TaskCanceledException derives from OperationCanceledException, so either form of
                // cancellation lands here.
                return Transient(null, null, $"The request to {Endpoint} timed out.");
            }
            // Error raised by the rest service (ie: device not connected)
            catch (HttpRequestException ex)
            {
                return Transient(null, null, $"Could not reach {Endpoint}. {ex.Message}");
            }
        }

        // Only exactly 200 counts as accepted; a 201 or 204 with no code goes through Classify and
        // is Paused.
        if (response.StatusCode == System.Net.HttpStatusCode.OK)
        {
            return new RegisterSendResult(RegisterSendVerdict.Accepted, 200, null, null);
        }

        var status = (int)response.StatusCode;
        var problem = await ProblemDetailsReader.TryReadAsync(response).ConfigureAwait(false);
        // Blank codes become null, so Classify and the callers' code checks treat them as absent.
        var code = string.IsNullOrWhiteSpace(problem?.Code) ? null : problem!.Code;
        // Prefers the problem's Reason, then its Detail, then the HTTP reason phrase, and is never
        // null.
        var reason = problem?.Reason ?? problem?.Detail ?? response.ReasonPhrase ?? string.Empty;

        _loggingService.Log(LogLevel.Warning, $"Kiosk sign-in rejected (HTTP {status}, code {code ?? "UNKNOWN"}): {reason}");
        return new RegisterSendResult(Classify(status, code), status, code, reason);
    }

    /// <summary>
    /// The order of checks matters: 500 and above is Transient even with a code, then any code
    /// means Rejected, a codeless 400 is Invalid, and the rest is Paused. Examples: 503 with
    /// WRONG_PIN gives Transient, 401 with WRONG_PIN gives Rejected, and 404 with no code gives
    /// Paused.
    /// </summary>
    internal static RegisterSendVerdict Classify(int status, string? code)
    {
        if (status >= 500)
        {
            return RegisterSendVerdict.Transient;
        }

        if (!string.IsNullOrWhiteSpace(code))
        {
            return RegisterSendVerdict.Rejected;
        }

        if (status == 400)
        {
            return RegisterSendVerdict.Invalid;
        }

        // 2xx with nothing parsed, or a 3xx/4xx that carried no recognisable code. Leave it pending rather than risk discarding a confirmed punch.
        return RegisterSendVerdict.Paused;
    }

    /// <summary>
    /// Both callers pass a null status and code, since no response was received.
    /// </summary>
    private RegisterSendResult Transient(int? status, string? code, string reason)
    {
        _loggingService.Log(LogLevel.Warning, $"Kiosk sign-in not sent: {reason}");
        return new RegisterSendResult(RegisterSendVerdict.Transient, status, code, reason);
    }
}
