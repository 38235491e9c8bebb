namespace VelvoVex.Data.DataClients.Models
{
    /// <summary>
    /// Whether a BulkQuery runs as a command (Execute) or returns a reader (ExecuteReader).
    /// </summary>
    public enum BulkQueryType
    {
        ExecuteNonQuery,
        ExecuteReader
    }

    /// <summary>
    /// How BulkQuery joins its items after the header.
    /// </summary>
    public enum BulkQueryWhereClauseType
    {
        ListOfValueSets,
        InList,
        UnionAllSubqueries,
        OrExpressions
    }
}
