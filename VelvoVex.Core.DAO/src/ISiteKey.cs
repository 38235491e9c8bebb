namespace VelvoVex.Core.DAO;

/// <summary>
/// A row that names one site: its company and site number.
/// </summary>
public interface ISiteKey
{
    string CompCode { get; }
    int SiteNo { get; }
}
