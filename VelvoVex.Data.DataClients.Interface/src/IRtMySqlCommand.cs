using System;

namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// A command on an open connection, with its parameters.
    /// </summary>
    public interface IRtMySqlCommand : IDisposable
    {
        string CommandText { get; set; }
        IRtMySqlParameterCollection Parameters { get; }
        IRtMySqlDataReader ExecuteReader();
        object ExecuteScalar();
        int ExecuteNonQuery();
        void Prepare();
    }
}
