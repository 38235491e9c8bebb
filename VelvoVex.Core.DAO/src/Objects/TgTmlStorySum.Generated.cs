using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {

  /// <summary>
  /// Instances of the class <c>TgTmlStorySum</c> represent rows
  /// of records from 'TgTmlStorySum'.
  /// </summary>
  [SqlName("tg_tml_story_sum", false, true, false, false, false)]
  public class TgTmlStorySum {
    /// <summary>
    /// The Description texts are what rec_type holds. Select writes the member name itself into its
    /// WHERE, so each Description must stay equal to its member name.
    /// </summary>
    public enum ERecType {
      [Description("act")]
      act,
      [Description("infringe")]
      infringe,
    }

    /// <summary>Gets the MemCode.</summary>
    [SqlName("mem_code", true, true, false, false, false)]
    public int MemCode {
      get;
      private set;
    }


    /// <summary>
    /// rec_type is mapped through this string property, since RecType itself has no SqlName. Both
    /// constructors go through this setter, which turns the stored text into RecType with
    /// EnumExtension.Parse.
    /// </summary>
    [SqlName("rec_type", true, true, false, false, false)]
    public string _recType {
      get {
        return this.RecType.GetEnumDescription();
      }
      set {
        this.RecType = (ERecType)EnumExtension.Parse(typeof(ERecType), value);
      }
    }

    public ERecType RecType {
      get;
      private set;
    }

    /// <summary>
    /// As with ERecType, each Description is the stored period text and must equal its member name,
    /// because Select quotes the name directly.
    /// </summary>
    public enum EPeriod {
      [Description("day")]
      day,
      [Description("week")]
      week,
      [Description("month")]
      month,
      [Description("year")]
      year,
    }


    /// <summary>
    /// This is the same string bridge as _recType, for the period column.
    /// </summary>
    [SqlName("period", true, true, false, false, false)]
    public string _period {
      get {
        return this.Period.GetEnumDescription();
      }
      set {
        this.Period = (EPeriod)EnumExtension.Parse(typeof(EPeriod), value);
      }
    }

    public EPeriod Period {
      get;
      private set;
    }


    /// <summary>
    /// T is part of the lookup in Select, where it is compared through EscDate.
    /// </summary>
    [SqlName("t", true, true, false, false, false)]
    public DateTime T {
      get;
      private set;
    }

    /// <summary>Gets the CompCode.</summary>
    [SqlName("comp_code", false, true, false, false, false)]
    public string CompCode {
      get;
      private set;
    }

    /// <summary>Gets the S0.</summary>
    [SqlName("s0", false, true, false, false, false)]
    public int S0 {
      // S0 to S11 are twelve int columns read in order s0 to s11. A change to their count must be
      // made together in the properties, both constructors, the SELECT and ToString.
      get;
      private set;
    }

    /// <summary>Gets the S1.</summary>
    [SqlName("s1", false, true, false, false, false)]
    public int S1 {
      get;
      private set;
    }

    /// <summary>Gets the S2.</summary>
    [SqlName("s2", false, true, false, false, false)]
    public int S2 {
      get;
      private set;
    }

    /// <summary>Gets the S3.</summary>
    [SqlName("s3", false, true, false, false, false)]
    public int S3 {
      get;
      private set;
    }

    /// <summary>Gets the S4.</summary>
    [SqlName("s4", false, true, false, false, false)]
    public int S4 {
      get;
      private set;
    }

    /// <summary>Gets the S5.</summary>
    [SqlName("s5", false, true, false, false, false)]
    public int S5 {
      get;
      private set;
    }

    /// <summary>Gets the S6.</summary>
    [SqlName("s6", false, true, false, false, false)]
    public int S6 {
      get;
      private set;
    }

    /// <summary>Gets the S7.</summary>
    [SqlName("s7", false, true, false, false, false)]
    public int S7 {
      get;
      private set;
    }

    /// <summary>Gets the S8.</summary>
    [SqlName("s8", false, true, false, false, false)]
    public int S8 {
      get;
      private set;
    }

    /// <summary>Gets the S9.</summary>
    [SqlName("s9", false, true, false, false, false)]
    public int S9 {
      get;
      private set;
    }

    /// <summary>Gets the S10.</summary>
    [SqlName("s10", false, true, false, false, false)]
    public int S10 {
      get;
      private set;
    }

    /// <summary>Gets the S11.</summary>
    [SqlName("s11", false, true, false, false, false)]
    public int S11 {
      get;
      private set;
    }

    /// <summary>Gets the Created.</summary>
    [SqlName("created", false, true, false, true, false)]
    public DateTime Created {
      get;
      private set;
    }


    /// <summary>
    /// Convert this tiny object to a string.
    /// </summary>
    /// <returns>
    /// A convenient and human-readable string representation of this instance.
    /// </returns>
    [DebuggerStepThrough]
    public override string ToString() {
      // Created is left out of this text.
      return $"[TgTmlStorySum MemCode='{this.MemCode}' RecType='{this.RecType}' Period='{this.Period}' T='{this.T.MyDt()}' CompCode='{this.CompCode}' S0='{this.S0}' S1='{this.S1}' S2='{this.S2}' S3='{this.S3}' S4='{this.S4}' S5='{this.S5}' S6='{this.S6}' S7='{this.S7}' S8='{this.S8}' S9='{this.S9}' S10='{this.S10}' S11='{this.S11}' ]";
    }


    /// <summary>
    /// Create an instance by specifying all writable properties.
    /// </summary>
    /// <remarks>
    /// <p>Use this constructor typically when you create an instances which you
    ///   might insert into the database, e.g. <c>new TgTmlStorySum(...).Insert(sql)</c>.
    /// </remarks>
    /// <param name="memCode">Initial value of the corresponding property.</param>
    /// <param name="recType">Initial value of the corresponding property.</param>
    /// <param name="period">Initial value of the corresponding property.</param>
    /// <param name="t">Initial value of the corresponding property.</param>
    /// <param name="compCode">Initial value of the corresponding property.</param>
    /// <param name="s0">Initial value of the corresponding property.</param>
    /// <param name="s1">Initial value of the corresponding property.</param>
    /// <param name="s2">Initial value of the corresponding property.</param>
    /// <param name="s3">Initial value of the corresponding property.</param>
    /// <param name="s4">Initial value of the corresponding property.</param>
    /// <param name="s5">Initial value of the corresponding property.</param>
    /// <param name="s6">Initial value of the corresponding property.</param>
    /// <param name="s7">Initial value of the corresponding property.</param>
    /// <param name="s8">Initial value of the corresponding property.</param>
    /// <param name="s9">Initial value of the corresponding property.</param>
    /// <param name="s10">Initial value of the corresponding property.</param>
    /// <param name="s11">Initial value of the corresponding property.</param>
    public TgTmlStorySum(int memCode, string recType, string period, DateTime t, string compCode, int s0, int s1, int s2, int s3, int s4, int s5, int s6, int s7, int s8, int s9, int s10, int s11) {
      // RecType and Period are set through the string setters, so recType and period must be texts
      // EnumExtension.Parse accepts. Created keeps default(DateTime) here.
      this.MemCode = memCode;
      this._recType = recType;
      this._period = period;
      this.T = t;
      this.CompCode = compCode;
      this.S0 = s0;
      this.S1 = s1;
      this.S2 = s2;
      this.S3 = s3;
      this.S4 = s4;
      this.S5 = s5;
      this.S6 = s6;
      this.S7 = s7;
      this.S8 = s8;
      this.S9 = s9;
      this.S10 = s10;
      this.S11 = s11;
    }

    /// <summary>
    /// Create a fully specified instance.
    /// </summary>
    /// <param name="memCode">Initial value of the corresponding property.</param>
    /// <param name="recType">Initial value of the corresponding property.</param>
    /// <param name="period">Initial value of the corresponding property.</param>
    /// <param name="t">Initial value of the corresponding property.</param>
    /// <param name="compCode">Initial value of the corresponding property.</param>
    /// <param name="s0">Initial value of the corresponding property.</param>
    /// <param name="s1">Initial value of the corresponding property.</param>
    /// <param name="s2">Initial value of the corresponding property.</param>
    /// <param name="s3">Initial value of the corresponding property.</param>
    /// <param name="s4">Initial value of the corresponding property.</param>
    /// <param name="s5">Initial value of the corresponding property.</param>
    /// <param name="s6">Initial value of the corresponding property.</param>
    /// <param name="s7">Initial value of the corresponding property.</param>
    /// <param name="s8">Initial value of the corresponding property.</param>
    /// <param name="s9">Initial value of the corresponding property.</param>
    /// <param name="s10">Initial value of the corresponding property.</param>
    /// <param name="s11">Initial value of the corresponding property.</param>
    /// <param name="created">Initial value of the corresponding property.</param>
    private TgTmlStorySum(int memCode, string recType, string period, DateTime t, string compCode, int s0, int s1, int s2, int s3, int s4, int s5, int s6, int s7, int s8, int s9, int s10, int s11, DateTime created) {
      this.MemCode = memCode;
      this._recType = recType;
      this._period = period;
      this.T = t;
      this.CompCode = compCode;
      this.S0 = s0;
      this.S1 = s1;
      this.S2 = s2;
      this.S3 = s3;
      this.S4 = s4;
      this.S5 = s5;
      this.S6 = s6;
      this.S7 = s7;
      this.S8 = s8;
      this.S9 = s9;
      this.S10 = s10;
      this.S11 = s11;
      this.Created = created;
    }


    /// <summary>
    /// Update matching row in database with this insance.
    /// </summary>
    /// <param name="sql"></param>
    /// <returns>The executed query.</returns>
    public string Update(ISql sql) {
      // Returns the statement that ran.
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }


    /// <summary>
    /// Insert row in database with this insance.
    /// </summary>
    /// <param name="sql"></param>
    /// <returns>The executed query.</returns>
    public string Insert(ISql sql) {
      // The query is returned after it has run, so the caller sees the exact statement.
      string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.None);
      sql.ExecNon(query);
      return query;
    }


    /// <summary>
    /// Select an instance.
    /// </summary>
    /// <param name="sql">Command Object.</param>
    /// <param name="memCode">Value for 'MemCode'.</param>
    /// <param name="recType">Value for 'RecType'.</param>
    /// <param name="period">Value for 'Period'.</param>
    /// <param name="t">Value for 'T'.</param>
    /// <returns>The matching instance, or <c>null</c>.</returns>
    public static TgTmlStorySum Select(ISql sql, int memCode, ERecType recType, EPeriod period, DateTime t) {
      // A row is looked up by mem_code, rec_type, period and t. The enums are concatenated by
      // name, so RecType.act gives rec_type = 'act'.
      string where = "mem_code = " + memCode + " AND rec_type = '" + recType + "' AND period = '" + period + "' AND t = " + sql.EscDate(t);
      List<TgTmlStorySum> list = SelectList(sql, where);
      // No ORDER BY is given, so with several matches the first one the database lists is
      // returned.
      if (list.Count == 0) return null;
      return list[0];
    }


    /// <summary>
    /// Select a list of instances of type <c>TgTmlStorySum</c> from the database.
    /// </summary>
    /// <param name="sql">Command Object.</param>
    /// <param name="where">The where-clause of this database select.</param>
    /// <returns>Returns a <c>List</c> of <c>TgTmlStorySum</c> objects.</returns>
    /// <example>
    /// <code>
    /// <![CDATA[ISql sql = new SqlNdbc();
    /// List<TgTmlStorySum> list = TgTmlStorySum.SelectList(sql, "length" + sql.Gt(10));
    /// foreach (TgTmlStorySum tm in list) { ... }]]>
    /// </code>
    /// </example>
    public static List<TgTmlStorySum> SelectList(ISql sql, string where = null) {
      List<TgTmlStorySum> list = new List<TgTmlStorySum>();
      // Values are read by position, so this column list must match the parameter order of the
      // private constructor, ending with created.
      string query = "SELECT mem_code, rec_type, period, t, comp_code, s0, s1, s2, s3, s4, s5, s6, s7, s8, s9, s10, s11, created FROM tg_tml_story_sum";
      // A null or empty where selects every row.
      if (!string.IsNullOrEmpty(where)) query += " WHERE " + where;

      int fno = 0;
      using (IRtMySqlDataReader reader = sql.Exec(query)) {
        while (reader.Read()) {
          // fno restarts at 0, so each row reads columns 0 to 17.
          fno = 0;
          TgTmlStorySum tm = new TgTmlStorySum(
            reader.GetInt32(fno++),
            reader.GetString(fno++),
            reader.GetString(fno++),
            reader.GetDateTime(fno++),
            reader.GetString(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetInt32(fno++),
            reader.GetDateTime(fno++));

          list.Add(tm);
        }

      }

      return list;
    }

  }

}
