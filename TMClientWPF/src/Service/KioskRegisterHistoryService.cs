using System.Net.Http.Json;
using TMClientWPF.Helpers;
using TMClientWPF.Models.Dto;
using TMClientWPF.Settings;

namespace TMClientWPF.Service;

/// <summary>
/// The kiosk History screen's sign-in and sign-out events of the current site, staff and visitors,
/// as the server records them (times in UTC). A failed request throws, which the screen shows as a
/// failed load.
/// </summary>
public class KioskRegisterHistoryService : IKioskRegisterHistoryService
{
    private readonly IRestService _restService;
    private readonly IKioskRegisterService _kioskRegisterService;

    public KioskRegisterHistoryService(IRestService restService, IKioskRegisterService kioskRegisterService)
    {
        _restService = restService;
        _kioskRegisterService = kioskRegisterService;
    }

    public Task<IReadOnlyList<KioskHistoryEvent>> GetStaffHistoryAsync() => GetAsync("register/GetStaffHistory");

    public Task<IReadOnlyList<KioskHistoryEvent>> GetVisitorHistoryAsync() => GetAsync("register/GetVisitorHistory");

    private async Task<IReadOnlyList<KioskHistoryEvent>> GetAsync(string endpoint)
    {
        var path = $"{endpoint}?compCode={CompanySettings.CompCode}&siteNo={_kioskRegisterService.CurrentSiteNo}";
        using var response = await _restService.GetRequest(path, "GET", null, true).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException(await ProblemDetailsReader.DescribeFailureAsync(response, endpoint).ConfigureAwait(false));
        }
        return await response.Content.ReadFromJsonAsync<List<KioskHistoryEvent>>().ConfigureAwait(false) ?? [];
    }
}
