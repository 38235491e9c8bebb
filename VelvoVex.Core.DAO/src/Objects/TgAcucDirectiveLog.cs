/*
 * Maps one row of tg_acuc_directive_log, a per-run entry tied to a directive id. It records source
 * and target record ids, hashes, the target database and an outcome code, and is read and written
 * through an ISql connection. SqlAtt builds INSERT and UPDATE statements from the SqlName
 * attributes. SelectList reads rows with a fixed 19-column list into the private constructor. The
 * error_code column is text bridged through _errorCode to the EErrorCode enum. Identifying fields
 * are fixed once set, while the result fields have public setters, so an inserted entry can be
 * filled in and written again with Update.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

namespace VelvoVex.Core.DAO.Objects {

  [SqlName("tg_acuc_directive_log", false)]
  public class TgAcucDirectiveLog {

    public enum EErrorCode {
      [Description("new")]
      @new,
      [Description("no_error")]
      noError,
      [Description("loop")]
      loop,
      [Description("exception")]
      exception,
      [Description("empty_img")]
      empty_img,
      [Description("not_live")]
      not_live,
    }

    [SqlName("id", true)]
    public int Id { get; private set; }

    [SqlName("t", false, true, false, true)]
    public DateTime T { get; private set; }

    [SqlName("id_directive")]
    public int IdDirective { get; private set; }

    [SqlName("comp_code")]
    public string CompCode { get; private set; }

    [SqlName("mem_code")]
    public int? MemCode { get; private set; }

    [SqlName("site_no")]
    public int? SiteNo { get; private set; }

    [SqlName("veh_code")]
    public string VehCode { get; private set; }

    /// <summary>
    /// From here through error_exception, most fields have public setters and can change after
    /// construction. comp_code_to is the exception and has a private setter.
    /// </summary>
    [SqlName("img_hash")]
    public int? ImgHash { get; set; }

    [SqlName("rec_hash_from")]
    public string RecHashFrom { get; set; }

    [SqlName("rec_hash_to")]
    public string RecHashTo { get; set; }

    /// <summary>
    /// The from and original record ids are non-nullable long, while both target ids below are
    /// long? and may hold no value.
    /// </summary>
    [SqlName("img_rec_id_from")]
    public long ImgRecIdFrom { get; set; }

    [SqlName("img_rec_id_original")]
    public long ImgRecIdOriginal { get; set; }

    [SqlName("tgm_rec_id_to")]
    public long? TgmRecIdTo { get; set; }

    [SqlName("img_rec_id_to")]
    public long? ImgRecIdTo { get; set; }

    [SqlName("comp_code_to")]
    public string CompCodeTo { get; private set; }

    [SqlName("database_to")]
    public string DatabaseTo { get; set; }

    [SqlName("error_code")]
    public string _errorCode {
      get {
        return EnumExtension.GetEnumDescription(ErrorCode);
      }
      set {
        ErrorCode = (EErrorCode)EnumExtension.Parse(typeof(EErrorCode), value);
      }
    }

    /// <summary>
    /// Has no SqlName attribute; the error_code column is declared on _errorCode.
    /// </summary>
    public EErrorCode ErrorCode { get; set; }

    [SqlName("error_exception")]
    public string ErrorException { get; set; }

    [SqlName("created", false, true, false, true)]
    public DateTime Created { get; private set; }

    #region Constructor

    /// <summary>
    /// default constructor
    /// </summary>
    [DebuggerStepThrough()]
    public TgAcucDirectiveLog(int idDirective, string compCode, int? memCode, int? siteNo, string vehCode, int? imgHash, string recHashFrom, string recHashTo, long imgRecIdFrom, long imgRecIdOriginal, long? tgmRecIdTo, long? imgRecIdTo, string compCodeTo, string databaseTo, EErrorCode errorCode, string errorException) {
      // ErrorCode is taken as an enum here. Id, T and Created keep their defaults until Insert or
      // a load.
      this.IdDirective = idDirective;
      this.CompCode = compCode;

      this.MemCode = memCode;
      this.SiteNo = siteNo;
      this.VehCode = vehCode;
      this.ImgHash = imgHash;
      this.RecHashFrom = recHashFrom;
      this.RecHashTo = recHashTo;
      this.ImgRecIdFrom = imgRecIdFrom;
      this.ImgRecIdOriginal = imgRecIdOriginal;
      this.TgmRecIdTo = tgmRecIdTo;
      this.ImgRecIdTo = imgRecIdTo;
      this.CompCodeTo = compCodeTo;
      this.DatabaseTo = databaseTo;
      this.ErrorCode = errorCode;
      this.ErrorException = errorException;

    }
    /// <summary>
    /// constructor with all table field
    /// </summary>
    [DebuggerStepThrough()]
    private TgAcucDirectiveLog(int id, DateTime t, int idDirective, string compCode, int? memCode, int? siteNo, string vehCode, int? imgHash, string recHashFrom, string recHashTo, long imgRecIdFrom, long imgRecIdOriginal, long? tgmRecIdTo, long? imgRecIdTo, string compCodeTo, string databaseTo, string errorCode, string errorException, DateTime created) {
      this.Id = id;
      this.T = t;
      this.IdDirective = idDirective;
      this.CompCode = compCode;

      this.MemCode = memCode;
      this.SiteNo = siteNo;
      this.VehCode = vehCode;
      this.ImgHash = imgHash;
      this.RecHashFrom = recHashFrom;
      this.RecHashTo = recHashTo;
      this.ImgRecIdFrom = imgRecIdFrom;
      this.ImgRecIdOriginal = imgRecIdOriginal;
      this.TgmRecIdTo = tgmRecIdTo;
      this.ImgRecIdTo = imgRecIdTo;
      this.CompCodeTo = compCodeTo;
      this.DatabaseTo = databaseTo;
      // The stored text is parsed into ErrorCode through the bridge setter.
      this._errorCode = errorCode;
      this.ErrorException = errorException;
      this.Created = created;
    }
    #endregion Constructor

    #region ToString

    /// <summary>
    /// A string containing all the object fields.
    /// Useful for object display
    /// </summary>
    [DebuggerStepThrough()]
    public override string ToString() {
      // T and Created are left out of this text.
      return $"[TgAcucDirectiveLog Id='{Id}' IdDirective='{IdDirective}' CompCode='{CompCode}' MemCode='{MemCode}' SiteNo='{SiteNo}' VehCode='{VehCode}' ImgHash='{ImgHash}' RecHashFrom='{RecHashFrom}' RecHashTo='{RecHashTo}' ImgRecIdFrom='{ImgRecIdFrom}' ImgRecIdOriginal='{ImgRecIdOriginal}' TgmRecIdTo='{TgmRecIdTo}' ImgRecIdTo='{ImgRecIdTo}' CompCodeTo='{CompCodeTo}' DatabaseTo='{DatabaseTo}' ErrorCode='{ErrorCode}' ErrorException='{ErrorException}' ]";
    }
    #endregion ToString

    #region DAO

    /// <summary>
    /// UPDATE Method
    /// </summary>
    [DebuggerStepThrough()]
    public string Update(ISql sql) {
      // Writes the current field values through a statement built by SqlAtt. This lets result
      // fields set after Insert reach the table, and the executed text is returned.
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

      // The key produced by the insert is read right after the statement and stored as int in Id,
      // so a later Update can address this row.
      Id = (int)sql.LastInsertID;

      return query;
    }

    /// <summary>
    /// SELECT LINE Method
    /// </summary>
    [DebuggerStepThrough()]
    public static TgAcucDirectiveLog Select(ISql sql, int id) {
      // Returns the first row whose id equals the escaped value, or null when none matches.
      string where = $"id = {sql.Esc(id)}";

      List<TgAcucDirectiveLog> tgAcucDirectiveLogs = SelectList(sql, where);

      if (tgAcucDirectiveLogs.Count == 0)
        return null;

      return tgAcucDirectiveLogs[0];
    }

    /// <summary>
    /// SELECT ALL method
    /// </summary>
    [DebuggerStepThrough()]
    public static List<TgAcucDirectiveLog> SelectList(ISql sql, string where = null) {
      List<TgAcucDirectiveLog> list = new List<TgAcucDirectiveLog>();

      string query = "SELECT id, t, id_directive, comp_code, mem_code, site_no, veh_code, img_hash, rec_hash_from, rec_hash_to, img_rec_id_from, img_rec_id_original, tgm_rec_id_to, img_rec_id_to, comp_code_to, database_to, error_code, error_exception, created FROM tg_acuc_directive_log";
      // A null or empty where reads the whole log table. Any other text follows WHERE unchanged.
      if (!string.IsNullOrEmpty(where)) {
        query += " WHERE " + where;
      }

      int index = 0;
      using (var reader = sql.Exec(query)) {
        while (reader.Read()) {
          // Reads 19 columns at indexes 0 to 18, in both SELECT and constructor order. The
          // nullable columns use the N-suffixed readers: mem_code, site_no, veh_code, img_hash,
          // both rec hashes, both target ids and error_exception. error_code at 16 is read as a
          // string and parsed.
          index = 0;

          TgAcucDirectiveLog tgAcucDirectiveLog = new TgAcucDirectiveLog(reader.GetInt32(index++), reader.GetDateTime(index++), reader.GetInt32(index++), reader.GetString(index++), reader.GetInt32N(index++), reader.GetInt32N(index++), reader.GetStringN(index++), reader.GetInt32N(index++), reader.GetStringN(index++), reader.GetStringN(index++), reader.GetInt64(index++), reader.GetInt64(index++), reader.GetInt64N(index++), reader.GetInt64N(index++), reader.GetString(index++), reader.GetString(index++), reader.GetString(index++), reader.GetStringN(index++), reader.GetDateTime(index++));
          list.Add(tgAcucDirectiveLog);
        }
      }

      return list;
    }
    #endregion DAO
  }
}
