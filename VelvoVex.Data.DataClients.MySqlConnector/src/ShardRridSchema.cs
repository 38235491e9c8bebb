/*
 * Maps rows of shard_rrid_schema to objects. SqlName attributes tie each property to a column, and
 * SqlAtt builds the INSERT and UPDATE statements from them. SelectList runs a fixed SELECT with an
 * optional raw WHERE clause and builds each object by column position, so the column list and the
 * constructor's argument order must stay aligned. Select narrows the result to one id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Data.DataClients.MySqlConnector;

[SqlName("shard_rrid_schema")]
class ShardRridSchema
{
    [SqlName("id", true)]
    public int Id { get; private set; }

    [SqlName("exec_order")]
    public decimal ExecOrder { get; private set; }

    [SqlName("in_use")]
    public bool InUse { get; private set; }

    [SqlName("table_name")]
    public string TableName { get; private set; }

    [SqlName("schema_text")]
    public string SchemaText { get; private set; }

    [SqlName("created", false, true, false, true)]
    public DateTime Created { get; private set; }

    [DebuggerStepThrough]
    public override string ToString()
        => $"[ShardRridSchema Id='{Id}' ExecOrder='{ExecOrder}' InUse='{InUse}' TableName='{TableName}' SchemaText='{SchemaText}' ]";

    public ShardRridSchema()
    {
    }

    public ShardRridSchema(int id)
    {
        Id = id;
    }

    public ShardRridSchema(int id, decimal execOrder, bool inUse, string tableName, string schemaText, DateTime created)
    {
        Id = id;
        ExecOrder = execOrder;
        InUse = inUse;
        TableName = tableName;
        SchemaText = schemaText;
        Created = created;
    }

    /// <summary>
    /// Runs the UPDATE that SqlAtt builds from the attributed properties and returns the SQL text
    /// it ran.
    /// </summary>
    public string Update(ISql sql)
    {
        string query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    public string Insert(ISql sql)
    {
        string query = SqlAtt.GetInsertQuery(this);
        sql.ExecNon(query);
        // Reads the connection's LastInsertID right after the insert, so the same ISql that ran
        // the INSERT must supply it. The value is cast to int.
        Id = (int)sql.LastInsertID;
        return query;
    }

    public static ShardRridSchema Select(ISql sql, int id)
    {
        // Returns the first match, or null when no row has that id.
        string w = $"id = {id}";
        List<ShardRridSchema> l = SelectList(sql, w);
        if (l.Count == 0)
            return null;

        return l[0];
    }

    public static List<ShardRridSchema> SelectList(ISql sql, string where = null)
    {
        List<ShardRridSchema> l = new();
        string q = "SELECT id, exec_order, in_use, table_name, schema_text, created FROM shard_rrid_schema";
        // The where text is appended verbatim after WHERE. Null or empty selects every row.
        if (!string.IsNullOrEmpty(where)) q += $" WHERE {where}";
        using IRtMySqlDataReader rcr = sql.Exec(q);
        while (rcr.Read())
        {
            // Reader positions 0 to 5 follow the SELECT column list and the constructor's
            // parameter order; reordering either one breaks the mapping.
            ShardRridSchema s = new(
                rcr.GetInt32(0),
                rcr.GetDecimal(1),
                rcr.GetBoolean(2),
                rcr.GetString(3),
                rcr.GetString(4),
                rcr.GetDateTime(5)
            );
            l.Add(s);
        }

        return l;
    }
}
