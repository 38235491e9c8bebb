/*
 * Holds the name and value of one command parameter. The T of InternalParameter must be a
 * reference type.
 */
namespace VelvoVex.Data.DataClients.Interface
{
    /// <summary>
    /// A command parameter.
    /// </summary>
    public interface IRtMySqlParameter
    {
        T InternalParameter<T>() where T : class;
        string ParameterName { get; set; }
        object Value { get; set; }
    }
}
