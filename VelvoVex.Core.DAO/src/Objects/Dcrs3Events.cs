using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// 变更记录
/// </summary>
[SqlName("dcrs3_events" )]
public class Dcrs3Events
{
    #region 属性

    /// <summary>
    /// 自增索引
    /// </summary>
    [SqlName("id", PrimaryKey: true)]
    public int Id { get; private set; }

    /// <summary>
    /// 源ID eg. 报文ID
    /// </summary>
    [SqlName("orig_id")]
    public int OrigId { get; private set; }

    /// <summary>
    /// 事件实际发生时刻
    /// </summary>
    [SqlName("t")]
    public DateTime T { get; private set; }

    /// <summary>
    /// 公共配置id
    /// </summary>
    [SqlName("profile_id")]
    public int ProfileId { get; private set; }

    /// <summary>
    /// 是否是历史数据 一般是上传时，出现的非常老的数据
    /// </summary>
    [SqlName("historic")]
    public bool Historic { get; private set; }

    /// <summary>
    /// 创建时间 自动产生 到秒。服务器处理
    /// </summary>
    [SqlName("created", ReadOnly: true)]
    public DateTime Created { get; private set; }

    /// <summary>
    /// 更新时间 自动产生 到秒。服务器处理
    /// </summary>
    [SqlName("updated", ReadOnly: true)]
    public DateTime Updated { get; private set; }

    #endregion

    #region 构造函数

    /// <summary>
    /// 新对象
    /// </summary>
    /// <param name="origId">
    /// 源ID eg. 报文ID
    /// </param>
    /// <param name="t">
    /// 事件实际发生时刻
    /// </param>
    /// <param name="profileId">
    /// 公共配置id
    /// </param>
    /// <param name="historic">
    /// 是否是历史数据 一般是上传时，出现的非常老的数据
    /// </param>
    [DebuggerStepThrough]
    public Dcrs3Events(
        int origId,
        DateTime t,
        int profileId,
        bool historic)
    {
        // Id, Created and Updated are left at their defaults. Id comes from Insert, while Created
        // and Updated are load-only, set by the server and only read back.
        OrigId = origId;
        T = t;
        ProfileId = profileId;
        Historic = historic;
    }
	
    /// <summary>
    /// 从PHP兼容 UPDATE 和 INSERT 语句构造对象
    /// </summary>
    /// <param name="id">
    /// 自增索引
    /// </param>
    /// <param name="origId">
    /// 源ID eg. 报文ID
    /// </param>
    /// <param name="t">
    /// 事件实际发生时刻
    /// </param>
    /// <param name="profileId">
    /// 公共配置id
    /// </param>
    /// <param name="historic">
    /// 是否是历史数据 一般是上传时，出现的非常老的数据
    /// </param>
    /// <param name="created">
    /// 创建时间 自动产生 到秒。服务器处理
    /// </param>
    /// <param name="updated">
    /// 更新时间 自动产生 到秒。服务器处理
    /// </param>
    [DebuggerStepThrough]
    private Dcrs3Events(
        int id,
        int origId,
        DateTime t,
        int profileId,
        bool historic,
        DateTime created,
        DateTime updated)
    {
        // Only SelectList calls this, to rebuild a row including the server-set columns.
        Id = id;
        OrigId = origId;
        T = t;
        ProfileId = profileId;
        Historic = historic;
        Created = created;
        Updated = updated;
    }

    #endregion

    #region object override 以获取更具识别信息

    /// <summary>
    /// object override 以获取更具识别信息
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString()
    {
        return $"[Dcrs3Events Id='{Id}' OrigId='{OrigId}' T='{T.MyDt()}' ProfileId='{ProfileId}' Historic='{Historic}' ]";
    }

    #endregion

    #region 数据操作方法

    /// <summary>
    /// 更新到数据库
    /// </summary>
    /// <param name="sql">
    /// 数据库连接
    /// </param>
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
        string query = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(query);
        return query;
    }

    /// <summary>
    /// 插入到数据库
    /// </summary>
    /// <param name="sql">
    /// 数据库连接
    /// </param>
    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
        string query = SqlAtt.GetInsertQuery(this);
        sql.ExecNon(query);
        // Read right after the insert on the same connection so that LastInsertID belongs to this
        // row.
        Id = (int)sql.LastInsertID;
        return query;
    }

    /// <summary>
    /// 从数据库获取对象 按照主键
    /// </summary>
    /// <param name="sql">
    /// 数据库连接
    /// </param>
    /// <param name="id">
    /// 自增索引
    /// </param>
    [DebuggerStepThrough]
    public static Dcrs3Events? Select(ISql sql, int id)
    {
        // Takes the first matching row and returns null when the id does not exist.
        string where = $"id = {sql.Esc(id)}";
        
        var l = SelectList(sql, where);

        if (l.Count == 0)
            return null;

        return l[0];
    }

    /// <summary>
    /// 从数据库获取列表
    /// </summary>
    /// <param name="sql">
    /// 数据库连接
    /// </param>
    /// <param name="where">
    /// SQL WHERE 语句
    /// </param>
    [DebuggerStepThrough]
    public static List<Dcrs3Events> SelectList(ISql sql, string? where = null)
    {
        List<Dcrs3Events> list = new();

        // The column order must match the index++ reads below: seven columns, from id to updated.
        string query = "SELECT id, orig_id, t, profile_id, " +
            "historic, created, updated FROM " +
            "dcrs3_events";
        
        // A null or empty where selects every row in the table.
        if (!string.IsNullOrEmpty(where))
        {
            query += " WHERE " + where;
        }
        
        int index = 0;

        using (var r = sql.Exec(query))
            while (r.Read())
            {
                // Reset for every row so each one is read from column 0.
                index = 0;
                Dcrs3Events c = new(
                    id: r.GetInt32(index++),
                    origId: r.GetInt32(index++),
                    t: r.GetDateTime(index++),
                    profileId: r.GetInt32(index++),
                    historic: r.GetBoolean(index++),
                    created: r.GetDateTime(index++),
                    updated: r.GetDateTime(index++)
                );
                list.Add(c);
            }

        return list;
    }

    #endregion
}
