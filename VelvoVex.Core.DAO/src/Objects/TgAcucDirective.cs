/*
 * Maps one row of tg_acuc_directive to an object and reads and writes it through an ISql
 * connection. Properties carry SqlName attributes that SqlAtt reads to build the INSERT and UPDATE
 * statements. SelectList instead writes its own SELECT with a fixed column list and passes each
 * row, in that column order, to the private all-fields constructor. The directive column is
 * carried as text by _directive, which converts to and from the EDirective value held in
 * Directive. Id, Created and Updated are filled from a loaded row, and Insert also writes the new
 * key back into Id.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects {

  [SqlName("tg_acuc_directive", false)]
  public class TgAcucDirective {

    [SqlName("id", true)]
    public int Id { get; private set; }

    [SqlName("comp_code")]
    public string CompCode { get; set; }

    /// <summary>
    /// Column bridge with no storage of its own: reading returns the description text that
    /// EnumExtension gives for Directive, and assigning a string parses it through EnumExtension
    /// into Directive.
    /// </summary>
    [SqlName("directive")]
    public string _directive {
      get {
        return EnumExtension.GetEnumDescription(Directive);
      }
      set {
        Directive = (EDirective)EnumExtension.Parse(typeof(EDirective), value);
      }
    }

    /// <summary>
    /// Has no SqlName attribute; the directive column is declared on _directive instead.
    /// </summary>
    public EDirective Directive { get; set; }

    [SqlName("mem_code")]
    public int? MemCode { get; set; }

    [SqlName("site_no")]
    public int? SiteNo { get; set; }

    [SqlName("veh_code")]
    public string VehCode { get; set; }

    [SqlName("lua_script")]
    public int? LuaScript { get; set; }

    [SqlName("live")]
    public bool Live { get; set; }

    [SqlName("comp_code_to")]
    public string CompCodeTo { get; set; }

    [SqlName("database_to")]
    public string DatabaseTo { get; set; }


    [SqlName("creation_user")]
    public string CreationUser { get; private set; }

    [SqlName("tally")]
    public int Tally { get; set; }

    [SqlName("created", false, true, false, true)]
    public DateTime Created { get; private set; }

    [SqlName("updated", false, true, false, true)]
    public DateTime Updated { get; private set; }

    #region Constructor

    /// <summary>
    /// default constructor
    /// </summary>
    [DebuggerStepThrough()]
    public TgAcucDirective(string compCode, string directive, int? memCode, int? siteNo, string vehCode, int? luaScript, bool live, string compCodeTo, string databaseTo, string creationUser) {
      // Builds a row that has not been saved yet: Id stays 0, Created and Updated keep the
      // DateTime default, and Tally starts at 0.
      this.CompCode = compCode;

      // Assigning through _directive parses the text into Directive.
      this._directive = directive;
      this.MemCode = memCode;
      this.SiteNo = siteNo;
      this.VehCode = vehCode;
      this.LuaScript = luaScript;
      this.Live = live;
      this.CompCodeTo = compCodeTo;
      this.DatabaseTo = databaseTo;
      this.CreationUser = creationUser;

      this.Tally = 0;
    }

    /// <summary>
    /// default constructor
    /// </summary>
    [DebuggerStepThrough()]
    public TgAcucDirective(string compCode, EDirective directive, int? memCode, int? siteNo, string vehCode, int? luaScript, bool live, string compCodeTo, string databaseTo, string creationUser) {
      this.CompCode = compCode;

      // Stores the enum directly, so no text parsing happens, unlike the string overload.
      this.Directive = directive;
      this.MemCode = memCode;
      this.SiteNo = siteNo;
      this.VehCode = vehCode;
      this.LuaScript = luaScript;
      this.Live = live;
      this.CompCodeTo = compCodeTo;
      this.DatabaseTo = databaseTo;
      this.CreationUser = creationUser;

      this.Tally = 0;
    }
    /// <summary>
    /// constructor with all table field
    /// </summary>
    [DebuggerStepThrough()]
    private TgAcucDirective(int id, string compCode, string directive, int? memCode, int? siteNo, string vehCode, int? luaScript, bool live, string compCodeTo, string databaseTo, string creationUser, int tally, DateTime created, DateTime updated) {
      // Called by SelectList. Apart from Insert, it is the only path that sets Id, and the only
      // one that sets Created and Updated.
      this.Id = id;
      this.CompCode = compCode;

      this._directive = directive;
      this.MemCode = memCode;
      this.SiteNo = siteNo;
      this.VehCode = vehCode;
      this.LuaScript = luaScript;
      this.Live = live;
      this.CompCodeTo = compCodeTo;
      this.DatabaseTo = databaseTo;
      this.CreationUser = creationUser;

      this.Tally = tally;
      this.Created = created;
      this.Updated = updated;
    }
    #endregion Constructor

    #region ToString

    /// <summary>
    /// A string containing all the object fields.
    /// Useful for object display
    /// </summary>
    [DebuggerStepThrough()]
    public override string ToString() {
      // Created and Updated are left out of this text.
      return $"[TgAcucDirective Id='{Id}' CompCode='{CompCode}' Directive='{Directive}' MemCode='{MemCode}' SiteNo='{SiteNo}' VehCode='{VehCode}' LuaScript='{LuaScript}' Live='{Live}' CompCodeTo='{CompCodeTo}' DatabaseTo='{DatabaseTo}' CreationUser='{CreationUser}' Tally='{Tally}' ]";
    }
    #endregion ToString

    #region DAO

    /// <summary>
    /// UPDATE Method
    /// </summary>
    [DebuggerStepThrough()]
    public string Update(ISql sql) {
      // The statement is built by SqlAtt from this object's SqlName-marked properties, and the
      // executed text is returned to the caller.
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

      // LastInsertID is read right after the insert runs, cast to int, and kept as this object's
      // Id.
      Id = (int)sql.LastInsertID;

      return query;
    }

    /// <summary>
    /// SELECT LINE Method
    /// </summary>
    [DebuggerStepThrough()]
    public static TgAcucDirective Select(ISql sql, int id) {
      // For example, Select(sql, 42) filters on "id = " followed by sql.Esc(42). It returns the
      // first row found, or null when none matches.
      string where = $"id = {sql.Esc(id)}";

      List<TgAcucDirective> tgAcucDirectives = SelectList(sql, where);

      if (tgAcucDirectives.Count == 0)
        return null;

      return tgAcucDirectives[0];
    }

    /// <summary>
    /// SELECT ALL method
    /// </summary>
    [DebuggerStepThrough()]
    public static List<TgAcucDirective> SelectList(ISql sql, string where = null) {
      List<TgAcucDirective> list = new List<TgAcucDirective>();

      string query = "SELECT id, comp_code, directive, mem_code, site_no, veh_code, lua_script, live, comp_code_to, database_to, creation_user, tally, created, updated FROM tg_acuc_directive";
      // A null or empty where reads the whole table. Any other text is appended as given after
      // WHERE, so it must be a complete condition.
      if (!string.IsNullOrEmpty(where)) {
        query += " WHERE " + where;
      }

      int index = 0;
      using (var reader = sql.Exec(query)) {
        while (reader.Read()) {
          // index restarts at 0 for each row. The reads run from id at 0 to updated at 13 and must
          // match both the SELECT column order and the private constructor's parameter order, so a
          // column change touches all three.
          index = 0;

          TgAcucDirective tgAcucDirective = new TgAcucDirective(reader.GetInt32(index++), reader.GetString(index++), reader.GetString(index++), reader.GetInt32N(index++), reader.GetInt32N(index++), reader.GetStringN(index++), reader.GetInt32N(index++), reader.GetBoolean(index++), reader.GetString(index++), reader.GetString(index++), reader.GetString(index++), reader.GetInt32(index++), reader.GetDateTime(index++), reader.GetDateTime(index++));
          list.Add(tgAcucDirective);
        }
      }

      return list;
    }
    #endregion DAO
  }
}
