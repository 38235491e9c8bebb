using System.Data;

namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// A command parameter. MySqlDbType carries the driver's type as an int.
    /// </summary>
    public interface IRtMySqlParameter
    {
        T InternalParameter<T>() where T : class;
        DbType DbType { get; set; }
        int MySqlDbType { get; set; }
        ParameterDirection Direction { get; set; }
        bool IsNullable { get; set; }
        byte Precision { get; set; }
        byte Scale { get; set; }
        string ParameterName { get; set; }
        int Size { get; set; }
        string SourceColumn { get; set; }
        bool SourceColumnNullMapping { get; set; }
        DataRowVersion SourceVersion { get; set; }
        object Value { get; set; }
        void ResetDbType();
        IRtMySqlParameter Clone();
    }
}
