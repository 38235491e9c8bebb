/*
 * Saves and loads register snapshots by key and company, and deletes the snapshots of other
 * companies, returning how many were removed.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IKioskRegisterSnapshotStore : IService
{
    Task SaveAsync(KioskRegisterSnapshot snapshot);
    Task<KioskRegisterSnapshot?> LoadAsync(string key, string compCode);
    Task<int> DeleteOtherCompaniesAsync(string compCode);
}
