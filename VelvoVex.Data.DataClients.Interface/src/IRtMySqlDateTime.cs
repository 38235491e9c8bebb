using System;

namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// A MySQL date-time value as stored, which may be a zero date that DateTime cannot hold.
    /// </summary>
    public interface IRtMySqlDateTime
    {
        bool IsValidDateTime { get; }
        DateTime GetDateTime();
    }
}
