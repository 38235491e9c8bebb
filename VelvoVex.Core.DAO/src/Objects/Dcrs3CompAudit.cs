using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// 车队信息
/// </summary>
[SqlName("dcrs3_comp_audit")]
public partial class Dcrs3CompAudit : IDbCrud
{
    #region 属性

    /// <summary>
    /// ID
    /// </summary>
    [SqlName("id", PrimaryKey: true)]
    public int Id { get; private set; }

    /// <summary>
    /// 变更时刻
    /// </summary>
    [SqlName("t", ReadOnly: true)]
    public DateTime T { get; private set; }

    /// <summary>
    /// EDml 的内部表示
    /// </summary>
    [SqlName("dml")]
    public string _dml
    {
        // The dml column stores the enum's description text, not its name or number. The getter
        // writes that text and the setter parses it back into Dml.
        get { return Dml.GetEnumDescription(); }
        set { Dml = (EDml)EnumExtension.Parse(typeof(EDml), value); }
    }

    /// <summary>
    /// 操作: [I]插入，[U]更新
    /// </summary>
    public EDml Dml { get; private set; }

    /// <summary>
    /// 车队代码
    /// </summary>
    [SqlName("comp_code")]
    public string CompCode { get; private set; }

    /// <summary>
    /// 默认配置ID
    /// </summary>
    [SqlName("default_profile_id")]
    public int? DefaultProfileId { get; private set; }

    /// <summary>
    /// 有登记的人工黄色违规信息时，也加以重建 默认值 false（关闭）
    /// </summary>
    [SqlName("rebuild_manual_infringements")]
    public bool RebuildManualInfringements { get; private set; }

    #endregion

    #region 构造函数

    /// <summary>
    /// 新对象
    /// </summary>
    /// <param name="dml">
    /// 操作: [I]插入，[U]更新
    /// </param>
    /// <param name="compCode">
    /// 车队代码
    /// </param>
    /// <param name="defaultProfileId">
    /// 默认配置ID
    /// </param>
    [DebuggerStepThrough]
    public Dcrs3CompAudit(
        EDml dml,
        string compCode,
        int? defaultProfileId,
        bool rebuildManualInfringements)
    {
        // Id and T stay at their defaults here. Id is filled by Insert, and T is load-only, so it
        // is only read back from the table.
        Dml = dml;
        CompCode = compCode;
        DefaultProfileId = defaultProfileId;
        RebuildManualInfringements = rebuildManualInfringements;
    }
	
    /// <summary>
    /// 从PHP兼容 UPDATE 和 INSERT 语句构造对象
    /// </summary>
    /// <param name="id">
    /// ID
    /// </param>
    /// <param name="t">
    /// 变更时刻
    /// </param>
    /// <param name="dml">
    /// EDml 的内部表示
    /// </param>
    /// <param name="compCode">
    /// 车队代码
    /// </param>
    /// <param name="defaultProfileId">
    /// 默认配置ID
    /// </param>
    [DebuggerStepThrough]
    private Dcrs3CompAudit(
        int id,
        DateTime t,
        string dml,
        string compCode,
        int? defaultProfileId,
        bool rebuildManualInfringements)
    {
        Id = id;
        T = t;
        // Goes through _dml so the stored text is parsed into Dml.
        _dml = dml;
        CompCode = compCode;
        DefaultProfileId = defaultProfileId;
        RebuildManualInfringements = rebuildManualInfringements;
    }

    #endregion

    #region object override 以获取更具识别信息

    /// <summary>
    /// object override 以获取更具识别信息
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString()
    {
        return $"[Dcrs3CompAudit Id='{Id}' Dml='{Dml}' CompCode='{CompCode}' DefaultProfileId='{DefaultProfileId}' RebuildManualInfringements='{RebuildManualInfringements}' ]";
    }

    /// <summary>
    /// 主键识别信息
    /// </summary>
    [DebuggerStepThrough]
    public string ToString_PrimaryKey()
    {
        return $"[PK Id='{Id}' ]";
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
    /// ID
    /// </param>
    [DebuggerStepThrough]
    public static Dcrs3CompAudit? Select(ISql sql, int id)
    {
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
    public static List<Dcrs3CompAudit> SelectList(ISql sql, string? where = null)
    {
        List<Dcrs3CompAudit> list = new();

        // The column order must match the index++ reads below, so adding or moving a column means
        // changing both.
        string query = "SELECT id, t, dml, comp_code, default_profile_id, rebuild_manual_infringements FROM " +
            "dcrs3_comp_audit";
        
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
                Dcrs3CompAudit c = new(
                    id: r.GetInt32(index++),
                    t: r.GetDateTime(index++),
                    dml: r.GetString(index++),
                    compCode: r.GetString(index++),
                    defaultProfileId: r.GetInt32N(index++),
                    rebuildManualInfringements: r.GetBoolean(index++)
                );
                list.Add(c);
            }

        return list;
    }

    /// <summary>
    /// 插入多个对象
    /// </summary>
    /// <param name="sqlPar">
    /// 数据库连接
    /// </param>
    /// <param name="items">
    /// 对象列表
    /// </param>
    /// <param name="includePrimaryKey">
    /// 是否包含主键插入 如果自动产生的话，MySQL 限制只能为 0 或 null
    /// </param>
    [DebuggerStepThrough]
    public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3CompAudit> items, bool includePrimaryKey = false)
    {
        // No items means no statement is sent at all.
        if (items.Count() == 0)
            return;

        var query = new StringBuilder();

        foreach (var item in items)
        {
            // A header starts each batch, including the one after a flush. Later rows in the batch
            // are only joined by a comma.
            if (query.Length == 0)
                query.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
            else 
                query.Append(", ");

            query.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

            // 强制 每 1M 写一下库
            if (query.Length > SqlAtt.maxPacketSize - 1024)
            {
                sqlPar.ExecNon(query);
                // Emptying the builder makes the next row open a new INSERT header.
                query.Length = 0;
            }
        }

        // Sends the last, partly filled batch.
        if (query.Length > 0)
        {
            sqlPar.ExecNon(query);
        }
    }

    #endregion
}
