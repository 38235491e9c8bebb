/*
 * Fetches the kiosk's staff and visitor history events asynchronously.
 */
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

public interface IKioskRegisterHistoryService : IService
{
    Task<IReadOnlyList<KioskHistoryEvent>> GetStaffHistoryAsync();
    Task<IReadOnlyList<KioskHistoryEvent>> GetVisitorHistoryAsync();
}
