namespace VelvoVex.Core.DAO.BI;

public static class Extensions
{
    /// <summary>
    /// This machine's host name without its domain, as the upload rows record it.
    /// </summary>
    public static string ShortServerName()
    {
        return Environment.MachineName.Split('.')[0];
    }
}
