/*
 * Maps one row of tg_acuc_directive_audit, a record of a directive row's fields together with a
 * dml kind, and reads and writes it through an ISql connection. SqlAtt builds INSERT and UPDATE
 * statements from the SqlName attributes. SelectList reads rows with a fixed column list into the
 * private all-fields constructor. Two text columns, dml and directive, go through the _dml and
 * _directive bridges, which parse into the EDml and EDirective enums and return their
 * descriptions. Compared with TgAcucDirective, the record has no lua_script, tally or updated
 * columns.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects {

  [SqlName("tg_acuc_directive_audit", false)]
  public class TgAcucDirectiveAudit {

    /// <summary>
    /// The Description texts are the values that _dml writes to the dml column and parses back from
    /// it.
    /// </summary>
    public enum EDml {
      [Description("insert")]
      insert,
      [Description("update")]
      update,
      [Description("delete")]
      delete
    };

    [SqlName("id", true)]
    public int Id { get; private set; }

    /// <summary>
    /// Carries the same extra SqlName flags as the created and updated columns. It is set only by
    /// the private constructor, from a loaded row.
    /// </summary>
    [SqlName("t", false, true, false, true)]
    public DateTime T { get; private set; }

    [SqlName("dml")]
    public string _dml {
      get {
        return EnumExtension.GetEnumDescription(Dml);
      }
      set {
        Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
      }
    }

    public EDml Dml { get; private set; }

    [SqlName("id_directive")]
    public int IdDirective { get; private set; }

    [SqlName("comp_code")]
    public string CompCode { get; private set; }


    [SqlName("directive")]
    public string _directive {
      get {
        return EnumExtension.GetEnumDescription(Directive);
      }
      set {
        Directive = (EDirective)EnumExtension.Parse(typeof(EDirective), value);
      }
    }

    public EDirective Directive { get; private set; }

    [SqlName("mem_code")]
    public int? MemCode { get; private set; }

    [SqlName("site_no")]
    public int? SiteNo { get; private set; }

    [SqlName("veh_code")]
    public string VehCode { get; private set; }

    [SqlName("live")]
    public bool Live { get; private set; }

    [SqlName("comp_code_to")]
    public string CompCodeTo { get; private set; }

    [SqlName("database_to")]
    public string DatabaseTo { get; private set; }

    [SqlName("creation_user")]
    public string CreationUser { get; private set; }

    #region Constructor

    /// <summary>
    /// default constructor
    /// </summary>
    [DebuggerStepThrough()]
    public TgAcucDirectiveAudit(EDml dml, int idDirective, string compCode, EDirective directive, int? memCode, int? siteNo, string vehCode, bool live, string compCodeTo, string databaseTo, string creationUser) {
      // Apart from _dml and _directive, every setter is private, so an entry built here is fixed
      // after construction. Id and T stay at their defaults until Insert or a load.
      this.Dml = dml;
      this.IdDirective = idDirective;
      this.CompCode = compCode;

      this.Directive = directive;
      this.MemCode = memCode;
      this.SiteNo = siteNo;
      this.VehCode = vehCode;
      this.Live = live;
      this.CompCodeTo = compCodeTo;
      this.DatabaseTo = databaseTo;
      this.CreationUser = creationUser;


    }
    /// <summary>
    /// constructor with all table field
    /// </summary>
    [DebuggerStepThrough()]
    private TgAcucDirectiveAudit(int id, DateTime t, string dml, int idDirective, string compCode, string directive, int? memCode, int? siteNo, string vehCode, bool live, string compCodeTo, string databaseTo, string creationUser) {
      this.Id = id;
      this.T = t;

      // Both text columns are parsed into their enums through the bridge setters.
      this._dml = dml;
      this.IdDirective = idDirective;
      this.CompCode = compCode;

      this._directive = directive;
      this.MemCode = memCode;
      this.SiteNo = siteNo;
      this.VehCode = vehCode;
      this.Live = live;
      this.CompCodeTo = compCodeTo;
      this.DatabaseTo = databaseTo;
      this.CreationUser = creationUser;


    }
    #endregion Constructor

    #region ToString

    /// <summary>
    /// A string containing all the object fields.
    /// Useful for object display
    /// </summary>
    [DebuggerStepThrough()]
    public override string ToString() {
      // T is left out of this text.
      return $"[TgAcucDirectiveAudit Id='{Id}' Dml='{Dml}' IdDirective='{IdDirective}' CompCode='{CompCode}' Directive='{Directive}' MemCode='{MemCode}' SiteNo='{SiteNo}' VehCode='{VehCode}' Live='{Live}' CompCodeTo='{CompCodeTo}' DatabaseTo='{DatabaseTo}' CreationUser='{CreationUser}' ]";
    }
    #endregion ToString

    #region DAO

    /// <summary>
    /// UPDATE Method
    /// </summary>
    [DebuggerStepThrough()]
    public string Update(ISql sql) {
      // Built by SqlAtt from the SqlName-marked properties, like Insert, and the executed text is
      // returned.
      string query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);

      return query;
    }

    /// <summary>
    /// INSTER Method
    /// </summary>
    [DebuggerStepThrough()]
    public string Insert(ISql sql) {
      string query = SqlAtt.GetInsertQuery(this);
      sql.ExecNon(query);

      // The key produced by the insert is read right after the statement and stored as int in Id.
      Id = (int)sql.LastInsertID;

      return query;
    }

    /// <summary>
    /// SELECT LINE Method
    /// </summary>
    [DebuggerStepThrough()]
    public static TgAcucDirectiveAudit Select(ISql sql, int id) {
      // Returns the first row whose id equals the escaped value, or null when none matches.
      string where = $"id = {sql.Esc(id)}";

      List<TgAcucDirectiveAudit> tgAcucDirectiveAudits = SelectList(sql, where);

      if (tgAcucDirectiveAudits.Count == 0)
        return null;

      return tgAcucDirectiveAudits[0];
    }

    /// <summary>
    /// SELECT ALL method
    /// </summary>
    [DebuggerStepThrough()]
    public static List<TgAcucDirectiveAudit> SelectList(ISql sql, string where = null) {
      List<TgAcucDirectiveAudit> list = new List<TgAcucDirectiveAudit>();

      string query = "SELECT id, t, dml, id_directive, comp_code, directive, mem_code, site_no, veh_code, live, comp_code_to, database_to, creation_user FROM tg_acuc_directive_audit";
      // A null or empty where reads every audit row. Any other text follows WHERE unchanged.
      if (!string.IsNullOrEmpty(where)) {
        query += " WHERE " + where;
      }

      int index = 0;
      using (var reader = sql.Exec(query)) {
        while (reader.Read()) {
          // Reads 13 columns at indexes 0 to 12 in SELECT order. dml at 2 and directive at 5 are
          // read as strings and parsed by the constructor. mem_code, site_no and veh_code use the
          // N-suffixed readers, matching their nullable parameters.
          index = 0;

          TgAcucDirectiveAudit tgAcucDirectiveAudit = new TgAcucDirectiveAudit(reader.GetInt32(index++), reader.GetDateTime(index++), reader.GetString(index++), reader.GetInt32(index++), reader.GetString(index++), reader.GetString(index++), reader.GetInt32N(index++), reader.GetInt32N(index++), reader.GetStringN(index++), reader.GetBoolean(index++), reader.GetString(index++), reader.GetString(index++), reader.GetString(index++));
          list.Add(tgAcucDirectiveAudit);
        }
      }

      return list;
    }
    #endregion DAO
  }
}
