/*
 * Wraps the client's server calls. Each method builds a relative endpoint, sends it through
 * IRestService, reads JSON from an OK (or Accepted) response and logs any failure through
 * ProblemDetailsReader. ValidateSessionAsync stores the session's company, user and member in
 * preferences and in CompanySettings, then starts SetCompanySettings, which fetches company
 * settings and broadcasts CompanySettingsUpdatedMessage. Failures become outcome values
 * (SessionValidationOutcome, MemberCreationOutcome) or null results, depending on the method. Some
 * methods await their requests and others block on them, so callers may see exceptions propagate.
 * A LogsRequestedMessage received through the messenger triggers UploadLogs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using TMClientWPF.Helpers;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Models.Dto;
using TMClientWPF.Settings;


namespace TMClientWPF.Service;

public class TachomasterApiService : ITachomasterApiService, IService
{ 
    private readonly IRestService _restService;
    private readonly ILoggingService _logger;
    private readonly IPreferencesService _preferencesService;
    private readonly IDatabaseService _databaseService;
    private readonly IDirectoryService _directoryService;
    private readonly IConfigurationService _configurationService;
    /// <summary>
    /// Preference key under which ValidateSessionAsync stores the member code as a string; being
    /// internal, other code in the assembly can read the same entry.
    /// </summary>
    internal const string LoggedInMemCodeKey = "LoggedInMemCode";

    /// <summary>
    /// Used both to build the request and as the label in its log lines.
    /// </summary>
    private const string DriverWtdSettingsEndpoint = "Member/GetDriverWtdSettings";

    public TachomasterApiService(IRestService restService, ILoggingService logger, IPreferencesService preferencesService, IDatabaseService databaseService, IDirectoryService directoryService, IConfigurationService configurationService)
    {
        _restService = restService;
        _logger = logger;
        _preferencesService = preferencesService;
        _databaseService = databaseService;
        _directoryService = directoryService;
        _configurationService = configurationService;        
        // Every LogsRequestedMessage sent on the default messenger starts a log upload for as long
        // as this instance stays registered.
        WeakReferenceMessenger.Default.Register<LogsRequestedMessage>(this, HandleLogsRequestedMessage);
    }

    /// <summary>
    /// Nothing awaits an async void handler, so the try/catch is what keeps an upload failure from
    /// escaping; it is only logged.
    /// </summary>
    private async void HandleLogsRequestedMessage(object recipient, LogsRequestedMessage message)
    {
        try
        {
            await UploadLogs();
        }
        catch (Exception ex)
        {
            _logger.Log(LogLevel.Error, "Failed to upload logs after a server request: " + ex.Message);
        }
    }

    /// <summary>
    /// Rejected and Unavailable both surface here as null; callers that must tell them apart need
    /// ValidateSessionAsync.
    /// </summary>
    public async Task<SessionInfo> GetSessionInfo(string sessionId)
    {
        var result = await ValidateSessionAsync(sessionId);
        return result.Info;
    }

    /// <summary>
    /// Validates the stored session against the server.
    /// A rejected session is a rejecting status or an empty (null) body; a
    /// failed or unreadable request is reported as unavailable.
    /// </summary>
    public async Task<SessionValidationResult> ValidateSessionAsync(string sessionId)
    {
        var endPoint = "auth/GetInfoFromSession/?SessionId=" + sessionId;
        HttpResponseMessage responseMessage;
        SessionInfo info;
        try
        {
            responseMessage = await _restService.GetRequest(endPoint, "GET", null, false);
            if (responseMessage.StatusCode != HttpStatusCode.OK)
            {
                // The problem document decides rejection versus unavailability; the failure
                // description is logged in either case.
                var failureProblem = await ProblemDetailsReader.TryReadAsync(responseMessage);
                _logger.Log(LogLevel.Error, await ProblemDetailsReader.DescribeFailureAsync(responseMessage, "auth/GetInfoFromSession"));
                // For example, a 401 gives Rejected, a 404 whose problem document has a Code gives
                // Rejected, and a 500 gives Unavailable.
                var rejected = IsSessionRejection(responseMessage.StatusCode, failureProblem);
                return new SessionValidationResult(
                    rejected ? SessionValidationOutcome.Rejected : SessionValidationOutcome.Unavailable,
                    null);
            }

            // A body of JSON null deserializes to null and is classed as Rejected below; a parse
            // error lands in the catch as Unavailable.
            info = await responseMessage.Content.ReadFromJsonAsync<SessionInfo>();
        }
        catch (Exception e)
        {
            // Transport or parse failure during validation — an interrupted
            // check is not evidence the session is wrong.
            _logger.Log(LogLevel.Warning, "auth/GetInfoFromSession could not be checked: " + e.GetBaseException().Message);
            return new SessionValidationResult(SessionValidationOutcome.Unavailable, null);
        }

        if (info == null)
        {
            return new SessionValidationResult(SessionValidationOutcome.Rejected, null);
        }

        // Preferences are written before the CompanySettings statics, and the member code is
        // stored as its string form.
        _preferencesService.Set("CompCode", info.CompCode);
        _preferencesService.Set("UserName", info.UserName);
        _preferencesService.Set(LoggedInMemCodeKey, info.MemCode.ToString());

        // Feed the app-wide logged-in attribution store from the session response.
        CompanySettings.LoggedInUsername = info.UserName;
        CompanySettings.LoggedInMemCode = info.MemCode;
        CompanySettings.LoggedInSiteNo = info.SiteNo;
        // SetCompanySettings is not awaited, so Valid is returned before company settings arrive;
        // code that needs them should wait for CompanySettingsUpdatedMessage.
        SetCompanySettings();
        return new SessionValidationResult(SessionValidationOutcome.Valid, info);
    }

    /// <summary>
    /// Interprets a failed session request. A 401 or 403 is a rejection. A 404
    /// is a rejection only when it carries a problem document that reports
    /// status 404 or has a code; any other failure is unavailability.
    /// </summary>
    internal static bool IsSessionRejection(HttpStatusCode status, ProblemDetails problem)
    {
        // 401 and 403 are rejections whatever the body says.
        if (status == HttpStatusCode.Unauthorized || status == HttpStatusCode.Forbidden)
        {
            return true;
        }

        // A bare 404, or one whose problem document reports another status and a blank Code,
        // returns false and so counts as unavailability.
        return status == HttpStatusCode.NotFound
               && problem != null
               && (problem.Status == 404 || !string.IsNullOrWhiteSpace(problem.Code));
    }

    /// <summary>
    /// Awaits the GET request and then the body. It always ends by applying settings and
    /// sending CompanySettingsUpdatedMessage, even after a failed status or a failed request.
    /// </summary>
    public async void SetCompanySettings()
    {        
        var endPoint = "company/GetCompanySettings";
        CompanySettingsFromServer ret = null;
        try
        {
            var responseMessage = await _restService.GetRequest(endPoint, "GET", null, false);
            // Only 200 is read; any other status, including other 2xx codes, is logged as a
            // failure and leaves ret null.
            if (responseMessage.StatusCode == HttpStatusCode.OK)
            {
                ret = await responseMessage.Content.ReadFromJsonAsync<CompanySettingsFromServer>();
            }
            else
            {
                _logger.Log(LogLevel.Error, await ProblemDetailsReader.DescribeFailureAsync(responseMessage, "company/GetCompanySettings").ConfigureAwait(false));
            }
        }
        catch (Exception ex)
        {
            // Makes SetFromServer receive null after any exception, including one thrown while
            // reading the body.
            ret = null;
            _logger.Log(LogLevel.Error, endPoint + " failed: " + ex.Message);
        }

        // Receives null after every failure path, so its handling of null decides what settings
        // the app ends up with.
        CompanySettings.SetFromServer(ret);
        // Sent on every path, so subscribers refresh even when the fetch failed.
        WeakReferenceMessenger.Default.Send(new CompanySettingsUpdatedMessage());
    }

    public DriverAssessment GetDriverAssessment(int memCode)
    {
        DriverAssessment ret = null;
        var endPoint = "Member/GetDriverAssessment?memCode=" + memCode;
        // Blocks until the response arrives; transport exceptions are not caught here and reach
        // the caller wrapped in an AggregateException.
        var responseMessage = _restService.GetRequest(endPoint, "GET", null, true).Result;
        // Any status other than 200 returns null after a warning.
        if (responseMessage.StatusCode == HttpStatusCode.OK)
        {
            ret = responseMessage.Content.ReadFromJsonAsync<DriverAssessment>().Result;
        }
        else
        {
            _logger.Log(LogLevel.Warning, ProblemDetailsReader.DescribeFailureAsync(responseMessage, "Member/GetDriverAssessment").GetAwaiter().GetResult());
        }

        return ret;
    }

    public MemberEmploymentType GetEmployeeType(string cardNo)
    {
        // cardNo must not be null, since Length dereferences it; a 16-character number keeps only
        // its first 14 characters.
        if (cardNo.Length > 14)
        {
            cardNo = cardNo.Substring(0, 14);
        }

        MemberEmploymentType ret = null;
        var endPoint = "Member/GetMemberEmploymentType?CardNo=" + cardNo;
        var responseMessage = _restService.GetRequest(endPoint, "GET", null, true).Result;
        if (responseMessage.StatusCode == HttpStatusCode.OK)
        {
            ret = responseMessage.Content.ReadFromJsonAsync<MemberEmploymentType>().Result;
        }
        else
        {
            _logger.Log(LogLevel.Warning, ProblemDetailsReader.DescribeFailureAsync(responseMessage, "Member/GetMemberEmploymentType").GetAwaiter().GetResult());
        }
        return ret;
    }

    /// <summary>
    /// Asks the server for one driver's effective WTD settings, keyed by card
    /// number. Returns null on any unavailable outcome (a failed status, a
    /// timeout or any other error), so the caller falls back to the
    /// company-wide settings.
    /// </summary>
    /// <remarks>
    /// Like GetEmployeeType, the card number is truncated to 14 characters.
    /// The request is bounded by the given cancellation token.
    /// </remarks>
    public async Task<CompanyWtdSettings> GetDriverWtdSettingsAsync(string cardNo, CancellationToken cancellationToken)
    {
        // Null, empty or whitespace card numbers return null before any request is made.
        if (string.IsNullOrWhiteSpace(cardNo))
        {
            return null;
        }

        if (cardNo.Length > 14)
        {
            cardNo = cardNo.Substring(0, 14);
        }

        // Escaping keeps characters such as spaces or '&' in the card number from altering the
        // query string.
        var endPoint = $"{DriverWtdSettingsEndpoint}?CardNo={Uri.EscapeDataString(cardNo)}";
        try
        {
            // The token bounds both the request and the body read below, and the using disposes
            // the response once the method leaves this block.
            using var responseMessage = await _restService.GetRequest(endPoint, "GET", null, true, cancellationToken).ConfigureAwait(false);
            if (responseMessage.StatusCode == HttpStatusCode.OK)
            {
                // A JSON null body also yields null, which the caller treats like any other
                // unavailable lookup.
                return await responseMessage.Content.ReadFromJsonAsync<CompanyWtdSettings>(cancellationToken).ConfigureAwait(false);
            }

            // A non-OK status is logged and falls through to the null return.
            _logger.Log(LogLevel.Warning, await ProblemDetailsReader.DescribeFailureAsync(responseMessage, DriverWtdSettingsEndpoint).ConfigureAwait(false));
        }
        catch (OperationCanceledException)
        {
            // Treated exactly as an unavailable lookup: fall back.
            _logger.Log(LogLevel.Warning, $"{DriverWtdSettingsEndpoint}: the request timed out.");
        }
        catch (Exception ex)
        {
            // The earlier catch also takes TaskCanceledException, which derives from
            // OperationCanceledException; any other exception, parse errors included, is logged
            // here with its full text.
            _logger.Log(LogLevel.Warning, $"{DriverWtdSettingsEndpoint}: the request failed. Detail: {ex}");
        }

        // Reached on every path except a successful OK read.
        return null;
    }

    public async Task<TEmploymentMap> GetEmploymentMapFromServer(int memCode, DateTime dtFrom, DateTime dtTo)
    {
        TEmploymentMap ret = null;
        var endPoint = $"member/SelectMemberEmploymentMap?memCode={memCode}&dtFrom={dtFrom.MyDate()}&dtTo={dtTo.MyDate()}";
        // The request is waited on synchronously, holding the calling thread; only the body read
        // and the failure log are awaited.
        var responseMessage = _restService.GetRequest(endPoint, "GET", null, true).Result;
        if (responseMessage.StatusCode == HttpStatusCode.OK)
        {
            ret = await responseMessage.Content.ReadFromJsonAsync<TEmploymentMap>();
        }
        else
        {
            _logger.Log(LogLevel.Warning, await ProblemDetailsReader.DescribeFailureAsync(responseMessage, "member/SelectMemberEmploymentMap").ConfigureAwait(false));
        }
        return ret;
    }

    public async Task<bool> PostToTGM(string compCode, string fileReference, byte[] tachoImg, int? fileKeyToDelete = null)
    {
        var bRet = false;
        var endPoint = "PostBox/PostImageFromTMClient";
        // Json.NET writes these property names as declared and encodes the byte array as a base64
        // string; DtCre is local time.
        var data = new
        {
            Comp_code = compCode,
            DtCre = DateTime.Now,
            FileReference = fileReference,
            BufFileImage = tachoImg
        };
        var callContent =
            new StringContent(JsonConvert.SerializeObject(data), System.Text.Encoding.UTF8, "application/json");
        // There is no try/catch, so transport exceptions propagate to the caller.
        var responseMessage = await _restService.GetRequest(endPoint, "POST", callContent, true).ConfigureAwait(false);

        // Only 202 counts as success; a 200 would be logged as a failure and return false.
        if (responseMessage.StatusCode == HttpStatusCode.Accepted)
        {
            // With no key the result is true; with key 5 the result is whether TgCardImg row 5 was
            // deleted, so a failed delete returns false even though the upload was accepted.
            bRet = fileKeyToDelete == null || await DeleteFile((int)fileKeyToDelete);
        }
        else
        {
            _logger.Log(LogLevel.Error, await ProblemDetailsReader.DescribeFailureAsync(responseMessage, "PostBox/PostImageFromTMClient").ConfigureAwait(false));
        }

        return bRet;
    }

    public MemberCreationResult CreateMember(MemberModel member)
    {
        var endPoint = "TmClient/NewMemberFromClient";
        // Serialized with System.Text.Json, not Json.NET as in PostToTGM, so the JSON follows
        // System.Text.Json's defaults.
        var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(member), Encoding.UTF8, "application/json");
        HttpResponseMessage response;
        try
        {
            response = _restService.GetRequest(endPoint, "POST", content, true).GetAwaiter().GetResult();
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            // Only these two exception types map to MayExist; any other exception from the request
            // propagates to the caller.
            _logger.Log(LogLevel.Error, endPoint + " failed: " + ex.Message);
            return new MemberCreationResult(MemberCreationOutcome.MayExist, null);
        }

        // A null response skips this branch and reaches classification with a null status, which
        // yields MayExist.
        if (response?.IsSuccessStatusCode == true)
        {
            return new MemberCreationResult(MemberCreationOutcome.Created, null);
        }

        _logger.Log(LogLevel.Error, ProblemDetailsReader.DescribeFailureAsync(response, endPoint).GetAwaiter().GetResult());
        // The problem document's Detail, when there is one, is returned alongside the outcome.
        var problem = ProblemDetailsReader.TryReadAsync(response).GetAwaiter().GetResult();
        return new MemberCreationResult(
            ClassifyCreateMemberFailure(response?.StatusCode),
            problem?.Detail);
    }

    /// <summary>
    /// Whether a failed member creation is a refusal or not. A 4xx other than
    /// 409 is a refusal: the server ruled the member cannot be created. A 409,
    /// any other status and no response at all are treated alike — the member
    /// may already exist.
    /// </summary>
    internal static MemberCreationOutcome ClassifyCreateMemberFailure(HttpStatusCode? status)
    {
        // For example, 400 and 422 give NotCreated; 409, a 3xx, 500 and null give MayExist,
        // because a null status matches no relational pattern.
        if (status is >= HttpStatusCode.BadRequest and < HttpStatusCode.InternalServerError)
        {
            return status == HttpStatusCode.Conflict
                ? MemberCreationOutcome.MayExist
                : MemberCreationOutcome.NotCreated;
        }

        return MemberCreationOutcome.MayExist;
    }

    public async Task UploadLogs()
    {
        var instanceKey = _configurationService.GetInstanceKey();
        // Without an instance key nothing is read or sent.
        if (instanceKey == null)
        {
            _logger.Log(LogLevel.Warning, "UploadLogs called but no instance key is set — skipping.");
            return;
        }

        var today = DateTime.Today;
        var yesterday = today.AddDays(-1);
        // Suffixes are year plus two-digit month and day, so month 3, day 5 of year Y gives Y0305;
        // DateTime.Today uses local time.
        var todaySuffix = $"{today.Year}{today.Month:D2}{today.Day:D2}";
        var yesterdaySuffix = $"{yesterday.Year}{yesterday.Month:D2}{yesterday.Day:D2}";
        var todayFile = Path.Combine(_directoryService.GetLogDirectory(), "Log" + todaySuffix + ".txt");
        var yesterdayFile = Path.Combine(_directoryService.GetLogDirectory(), "Log" + yesterdaySuffix + ".txt");

        // Yesterday's file (if it still exists) goes first so the upload is in
        // chronological order; today's follows.
        byte[] yesterdayBytes = File.Exists(yesterdayFile) ? await File.ReadAllBytesAsync(yesterdayFile) : [];

        // Today's file may still be open for writing, so it is read with
        // FileShare.ReadWrite.
        byte[] todayBytes;
        if (File.Exists(todayFile))
        {
            await using var stream = new FileStream(todayFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            await using var ms = new MemoryStream();
            await stream.CopyToAsync(ms);
            todayBytes = ms.ToArray();
        }
        else
        {
            todayBytes = [];
        }

        // The two files are joined with no separator; if both are missing, an empty array is still
        // compressed and sent.
        var combined = yesterdayBytes.Concat(todayBytes).ToArray();

        var instanceKeyString = instanceKey.Value.ToString();
        // The name records the two days covered, for example Log-{key}-{yesterday}-{today}.txt.
        var fileName = $"Log-{instanceKeyString}-{yesterdaySuffix}-{todaySuffix}.txt";
        var properties = "TmClient/UploadLog?instanceKey=" + instanceKeyString + "&fileName=" + fileName;

        // The compressed bytes go out base64-encoded as a raw JSON string
        // literal.
        string callContent = Convert.ToBase64String(
            TachographUtilities.CompressData(combined));

        // Base64 output uses only letters, digits, '+', '/' and '=', so wrapping it in quotes
        // gives a valid JSON string without any escaping.
        var httpContent = new StringContent("\"" + callContent + "\"", Encoding.UTF8, "application/json");

        // Waits synchronously for the response; an exception from the request propagates, which
        // HandleLogsRequestedMessage catches and logs.
        var result = _restService.GetRequest(properties, "POST", httpContent, false).Result;
        // Any 2xx counts as success here, unlike the OK-only checks elsewhere.
        if (!result.IsSuccessStatusCode)
        {
            _logger.Log(LogLevel.Error, await ProblemDetailsReader.DescribeFailureAsync(result, "TmClient/UploadLog").ConfigureAwait(false));
        }
    }

    /// <summary>
    /// Fetches the configuration of the given instance as raw JSON. Returns
    /// null when the server does not answer with OK.
    /// </summary>
    public async Task<string> GetInstanceConfig(int instanceKey)
    {
        var response = await _restService
            .GetRequest($"TmClient/GetInstanceConfig?instanceKey={instanceKey}", "GET", null, false)
            .ConfigureAwait(false);
        if (response.StatusCode == HttpStatusCode.OK)
        {
            // The JSON is returned unparsed; the caller interprets it.
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        _logger.Log(LogLevel.Warning, await ProblemDetailsReader.DescribeFailureAsync(response, "TmClient/GetInstanceConfig").ConfigureAwait(false));
        return null;
    }

    private async Task<bool> DeleteFile(int fileKey)
    {
        // This boolean becomes PostToTGM's result when a key is given.
        return await _databaseService.Database.DeleteItemByKeyAsync<TgCardImg>(fileKey);
    }
}
