/*
 * Maps rows of the MySQL tables member_metrics_sum and member_metrics_wp to objects and back. Each
 * property carries a SqlName column name, and both classes hand their own instance to SqlAtt to
 * build UPDATE and INSERT text, which they run with ISql.ExecNon and return. Reading works the
 * other way: SelectList sends a fixed SELECT, optionally with a caller's WHERE, and feeds each row
 * by position into the constructor that takes every column. Select builds a key WHERE clause on
 * top of SelectList and returns the first match or null. MemberMetricsSum is keyed by mem_code,
 * period and t, supplied by the caller, while MemberMetricsWp is keyed by id, which Insert reads
 * back from the connection.
 */
namespace VelvoVex.Core.DAO.Objects;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;

using VelvoVex.Data.DataClients.MySqlConnector;

/// <summary>
/// Generated via TTDesigner
/// </summary>
[SqlName("member_metrics_sum")]
public class MemberMetricsSum
{
    /// <summary>
    /// One of three PrimaryKey columns, with period and t; Select matches a row only on all three
    /// together.
    /// </summary>
    [SqlName("mem_code", PrimaryKey: true)]
    public int MemCode { get; set; }
    [SqlName("comp_code")]
    public string CompCode { get; set; }

    /// <summary>
    /// Column-facing bridge for Period: the getter returns the enum member's Description text, and
    /// the setter parses text back into Period, so Period = week is stored and read as "week".
    /// </summary>
    [SqlName("period", PrimaryKey: true)]
    public string _period
    {
        get => Period.GetEnumDescription();
        set => Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value);
    }

    /// <summary>
    /// Has no SqlName of its own, so it reaches the database only through _period.
    /// </summary>
    public EPeriod Period { get; set; }

    [SqlName("t", PrimaryKey: true)]
    public DateTime T { get; set; }
    [SqlName("duty_count")]
    public int DutyCount { get; set; }
    [SqlName("shift_count")]
    public int ShiftCount { get; set; }
    [SqlName("sum_odo")]
    public int SumOdo { get; set; }
    [SqlName("sum_single")]
    public int SumSingle { get; set; }
    [SqlName("sum_crew")]
    public int SumCrew { get; set; }
    [SqlName("sum_lead_in")]
    public int SumLeadIn { get; set; }
    [SqlName("sum_lead_out")]
    public int SumLeadOut { get; set; }
    [SqlName("time_w")]
    public int TimeW { get; set; }
    [SqlName("time_r")]
    public int TimeR { get; set; }
    [SqlName("time_a")]
    public int TimeA { get; set; }
    [SqlName("time_d")]
    public int TimeD { get; set; }
    [SqlName("time_w_out")]
    public int TimeWOut { get; set; }
    [SqlName("time_r_out")]
    public int TimeROut { get; set; }
    [SqlName("time_a_out")]
    public int TimeAOut { get; set; }
    [SqlName("time_d_out")]
    public int TimeDOut { get; set; }
    [SqlName("infr_wtd")]
    public int InfrWtd { get; set; }
    [SqlName("infr_ukd")]
    public int InfrUkd { get; set; }
    [SqlName("infr_ecdh")]
    public int InfrEcdh { get; set; }
    [SqlName("infr_psv")]
    public int InfrPsv { get; set; }
    [SqlName("infr_chart")]
    public int InfrChart { get; set; }
    [SqlName("infr_manual")]
    public int InfrManual { get; set; }
    /// <summary>
    /// The column spelling infr_preDrive differs in case from the property name, and the SELECT in
    /// SelectList uses the same column spelling.
    /// </summary>
    [SqlName("infr_preDrive")]
    public int InfrPredrive { get; set; }
    [SqlName("infr_b1")]
    public int InfrB1 { get; set; }
    [SqlName("infr_b2")]
    public int InfrB2 { get; set; }
    [SqlName("infr_b3")]
    public int InfrB3 { get; set; }
    [SqlName("infr_b4")]
    public int InfrB4 { get; set; }
    /// <summary>
    /// Created and Updated are marked ReadOnly; the public constructor leaves them at default, and
    /// only the private reader constructor fills them.
    /// </summary>
    [SqlName("created", ReadOnly: true)]
    public DateTime Created { get; set; }
    [SqlName("updated", ReadOnly: true)]
    public DateTime Updated { get; set; }

    /// <summary>
    /// Each Description is the text stored in the period column, so changing one changes what is
    /// written and which stored rows still parse.
    /// </summary>
    public enum EPeriod
    {
        [Description("day")] day,
        [Description("week")] week,
        [Description("month")] month,
        [Description("year")] year,
    }

    /// <summary>
    /// Omits Created and Updated; T is formatted through MyDt.
    /// </summary>
    [DebuggerStepThrough]
    public override string ToString() { return $"[MemberMetricsSum MemCode='{MemCode}' CompCode='{CompCode}' Period='{Period}' T='{T.MyDt()}' DutyCount='{DutyCount}' ShiftCount='{ShiftCount}' SumOdo='{SumOdo}' SumSingle='{SumSingle}' SumCrew='{SumCrew}' SumLeadIn='{SumLeadIn}' SumLeadOut='{SumLeadOut}' TimeW='{TimeW}' TimeR='{TimeR}' TimeA='{TimeA}' TimeD='{TimeD}' TimeWOut='{TimeWOut}' TimeROut='{TimeROut}' TimeAOut='{TimeAOut}' TimeDOut='{TimeDOut}' InfrWtd='{InfrWtd}' InfrUkd='{InfrUkd}' InfrEcdh='{InfrEcdh}' InfrPsv='{InfrPsv}' InfrChart='{InfrChart}' InfrManual='{InfrManual}' InfrPredrive='{InfrPredrive}' InfrB1='{InfrB1}' InfrB2='{InfrB2}' InfrB3='{InfrB3}' InfrB4='{InfrB4}' ]"; }

    /// <summary>
    /// Leaves every int at 0, CompCode null and Period at day, the enum member with value 0.
    /// </summary>
    public MemberMetricsSum() { }

    /// <summary>
    /// Constructor taking all props minus auto auto set props (such as dates) so all props can be inited
    /// </summary>
    [DebuggerStepThrough]
    public MemberMetricsSum(int memCode, string compCode, EPeriod period, DateTime t, int dutyCount, int shiftCount, int sumOdo, int sumSingle, int sumCrew, int sumLeadIn, int sumLeadOut, int timeW, int timeR, int timeA, int timeD, int timeWOut, int timeROut, int timeAOut, int timeDOut, int infrWtd, int infrUkd, int infrEcdh, int infrPsv, int infrChart, int infrManual, int infrPredrive, int infrB1, int infrB2, int infrB3, int infrB4)
    {
        MemCode = memCode;
        CompCode = compCode;
        Period = period;
        T = t;
        DutyCount = dutyCount;
        ShiftCount = shiftCount;
        SumOdo = sumOdo;
        SumSingle = sumSingle;
        SumCrew = sumCrew;
        SumLeadIn = sumLeadIn;
        SumLeadOut = sumLeadOut;
        TimeW = timeW;
        TimeR = timeR;
        TimeA = timeA;
        TimeD = timeD;
        TimeWOut = timeWOut;
        TimeROut = timeROut;
        TimeAOut = timeAOut;
        TimeDOut = timeDOut;
        InfrWtd = infrWtd;
        InfrUkd = infrUkd;
        InfrEcdh = infrEcdh;
        InfrPsv = infrPsv;
        InfrChart = infrChart;
        InfrManual = infrManual;
        InfrPredrive = infrPredrive;
        InfrB1 = infrB1;
        InfrB2 = infrB2;
        InfrB3 = infrB3;
        InfrB4 = infrB4;
    }

    /// <summary>
    /// Ctor taking all public props is used internally by SelectList only
    /// </summary>
    [DebuggerStepThrough]
    private MemberMetricsSum(int memCode, string compCode, string period, DateTime t, int dutyCount, int shiftCount, int sumOdo, int sumSingle, int sumCrew, int sumLeadIn, int sumLeadOut, int timeW, int timeR, int timeA, int timeD, int timeWOut, int timeROut, int timeAOut, int timeDOut, int infrWtd, int infrUkd, int infrEcdh, int infrPsv, int infrChart, int infrManual, int infrPredrive, int infrB1, int infrB2, int infrB3, int infrB4, DateTime created, DateTime updated)
    {
        MemCode = memCode;
        CompCode = compCode;
        // Assigns through _period rather than Period so the text read from the period column is
        // parsed into the enum.
        _period = period;
        T = t;
        DutyCount = dutyCount;
        ShiftCount = shiftCount;
        SumOdo = sumOdo;
        SumSingle = sumSingle;
        SumCrew = sumCrew;
        SumLeadIn = sumLeadIn;
        SumLeadOut = sumLeadOut;
        TimeW = timeW;
        TimeR = timeR;
        TimeA = timeA;
        TimeD = timeD;
        TimeWOut = timeWOut;
        TimeROut = timeROut;
        TimeAOut = timeAOut;
        TimeDOut = timeDOut;
        InfrWtd = infrWtd;
        InfrUkd = infrUkd;
        InfrEcdh = infrEcdh;
        InfrPsv = infrPsv;
        InfrChart = infrChart;
        InfrManual = infrManual;
        InfrPredrive = infrPredrive;
        InfrB1 = infrB1;
        InfrB2 = infrB2;
        InfrB3 = infrB3;
        InfrB4 = infrB4;
        // Only this constructor sets Created and Updated, because they come back from the database
        // row.
        Created = created;
        Updated = updated;
    }

    /// <summary>
    /// Updates the database record with corresponding PKs with all _other_ props
    /// </summary>
    [DebuggerStepThrough]
    public string Update(ISql sql)
    {
        // The generated SQL is returned after it runs so the caller can log or inspect it.
        string q = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(q);
        return q;
    }

    [DebuggerStepThrough]
    public string Insert(ISql sql)
    {
        // Passes true where MemberMetricsWp passes false; no ID is read back here since the caller
        // supplies the whole key.
        string q = SqlAtt.GetInsertQuery(this, true);
        sql.ExecNon(q);
        return q;
    }

    /// <summary>
    /// Returns an instance of MemberMetricsSum table with corresponding PKs matches
    /// </summary>
    [DebuggerStepThrough]
    public static MemberMetricsSum Select(ISql sql, int memCode, EPeriod period, DateTime t)
    {

        // Each key value goes through sql.Esc; the cast to object makes the period argument bind
        // to an Esc overload that accepts object.
        string where = "mem_code = " + sql.Esc(memCode) + " AND period = " + sql.Esc((object)period) + " AND t = " + sql.Esc(t);
        var list = SelectList(sql, where);
        // A key with no row gives null; if several rows matched, only the first in reader order is
        // returned.
        if (list.Count == 0) return null;
        return list[0];
    }

    [DebuggerStepThrough]
    public static List<MemberMetricsSum> SelectList(ISql sql, string where = null)
    {
        var list = new List<MemberMetricsSum>();
        // Column order here must match the parameter order of the private constructor exactly,
        // since values are read by position.
        string q = "SELECT mem_code, comp_code, period, t, duty_count, shift_count, sum_odo, sum_single, sum_crew, sum_lead_in, sum_lead_out, time_w, time_r, time_a, time_d, time_w_out, time_r_out, time_a_out, time_d_out, infr_wtd, infr_ukd, infr_ecdh, infr_psv, infr_chart, infr_manual, infr_preDrive, infr_b1, infr_b2, infr_b3, infr_b4, created, updated FROM member_metrics_sum";
        // The WHERE text is appended as given; null or empty selects the whole table.
        if (!string.IsNullOrEmpty(where))
            q += " WHERE " + where;
        int ord = 0;
        // The using block disposes the reader even if a row fails to convert.
        using (IRtMySqlDataReader dr = sql.Exec(q))
        {
            while (dr.Read())
            {
                // ord restarts for every row; C# evaluates arguments left to right, so the ord++
                // calls read ordinals 0 through 31 in order, mem_code at 0, comp_code at 1, period
                // at 2, through updated at 31.
                ord = 0;
                MemberMetricsSum mi = new MemberMetricsSum(dr.GetInt32(ord++), dr.GetString(ord++), dr.GetString(ord++), dr.GetDateTime(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetDateTime(ord++), dr.GetDateTime(ord++));
                list.Add(mi);
            }
        }
        return list;
    }
};

/// <summary>
/// Generated via TTDesigner
/// </summary>
[SqlName("member_metrics_wp")]
public class MemberMetricsWp
{
    /// <summary>
    /// Id, MemCode, Created and Updated have private setters, so outside code sets them only
    /// through constructors, and Id also through Insert.
    /// </summary>
    [SqlName("id", PrimaryKey: true)]
    public int Id { get; private set; }
    [SqlName("mem_code")]
    public int MemCode { get; private set; }
    [SqlName("t")]
    public DateTime T { get; set; }
    [SqlName("meta_data")]
    public string MetaData { get; set; }
    [SqlName("created", ReadOnly: true)]
    public DateTime Created { get; private set; }
    [SqlName("updated", ReadOnly: true)]
    public DateTime Updated { get; private set; }

    [DebuggerStepThrough]
    public override string ToString() { return $"[MemberMetricsWp Id='{Id}' MemCode='{MemCode}' T='{T.MyDt()}' MetaData='{MetaData}' ]"; }

    public MemberMetricsWp() { }

    /// <summary>
    /// Constructor taking the PKs. This exists to delete and update database records
    /// </summary>
    public MemberMetricsWp(int id)
    {
        // Leaves every other property at default, which fits calls that only need the key.
        Id = id;
    }

    /// <summary>
    /// Constructor taking all props
    /// </summary>
    public MemberMetricsWp(int id, int memCode, DateTime t, string metaData, DateTime created, DateTime updated)
    {
        Id = id;
        MemCode = memCode;
        T = t;
        MetaData = metaData;
        Created = created;
        Updated = updated;
    }

    /// <summary>
    /// Constructor without auto PKs and auto set props (such as dates) so all props can be inited, this is used to create new records
    /// </summary>
    public MemberMetricsWp(int memCode, DateTime t, string metaData)
    {
        // Id stays 0 here until Insert assigns the generated value.
        MemCode = memCode;
        T = t;
        MetaData = metaData;
    }

    /// <summary>
    /// Updates the database record with corresponding PKs with all _other_ props
    /// </summary>
    public string Update(ISql sql)
    {
        // Returns the SQL text after running it, as MemberMetricsSum.Update does.
        string q = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(q);
        return q;
    }

    public string Insert(ISql sql)
    {
        // After the statement runs, Id is set from sql.LastInsertID, narrowed to int by the cast,
        // so the object can then be passed to Update.
        string q = SqlAtt.GetInsertQuery(this, false);
        sql.ExecNon(q);
        Id = (int)sql.LastInsertID;
        return q;
    }

    /// <summary>
    /// Returns an instance of MemberMetricsWp table with corresponding PKs matches
    /// </summary>
    public static MemberMetricsWp Select(ISql sql, int id)
    {

        // id is an int, so it is concatenated as plain digits without going through Esc.
        string where = "id = " + id;
        var list = SelectList(sql, where);
        if (list.Count == 0) return null;
        return list[0];
    }

    /// <summary>
    /// extra is appended after the WHERE clause with a space; where "mem_code = 5" and extra "ORDER
    /// BY t" produce "... FROM member_metrics_wp WHERE mem_code = 5 ORDER BY t".
    /// </summary>
    public static List<MemberMetricsWp> SelectList(ISql sql, string where = null, string extra = null)
    {
        var list = new List<MemberMetricsWp>();
        string q = "SELECT id, mem_code, t, meta_data, created, updated FROM member_metrics_wp";
        if (!string.IsNullOrEmpty(where))
            q += " WHERE " + where;
        // extra is added even when where is empty, so it can carry a clause such as ORDER BY or
        // LIMIT on its own.
        if (!string.IsNullOrEmpty(extra))
            q += " " + extra;
        int ord = 0;
        // The reader is disposed when the block ends, including on an exception during conversion.
        using (IRtMySqlDataReader dr = sql.Exec(q))
        {
            while (dr.Read())
            {
                ord = 0;
                // Ordinals 0 through 5 follow the six selected columns: id, mem_code, t,
                // meta_data, created, updated.
                MemberMetricsWp mi = new MemberMetricsWp(dr.GetInt32(ord++), dr.GetInt32(ord++), dr.GetDateTime(ord++), dr.GetString(ord++), dr.GetDateTime(ord++), dr.GetDateTime(ord++));
                list.Add(mi);
            }
        }
        return list;
    }
};
