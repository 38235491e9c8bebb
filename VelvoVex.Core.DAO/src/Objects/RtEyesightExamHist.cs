/*
 * Maps rows of rt_eyesight_exam_hist, keyed by the pair mem_code and t_exam, to objects whose
 * properties all have private setters, so their values are fixed by the constructors. New records
 * are built with the public constructor and written with Insert. Reads go through SelectList,
 * whose column order must match the private constructor. The prov column holds the Description
 * text of EProv.
 */
using System;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("rt_eyesight_exam_hist")]
	public class RtEyesightExamHist {
		[SqlName("mem_code", PrimaryKey: true)]
		public int MemCode { get; private set; }
		[SqlName("t_exam", PrimaryKey: true)]
		public DateTime TExam { get; private set; }
		[SqlName("comp_code")]
		public string CompCode { get; private set; }
		[SqlName("pyramid_tr_title")]
		public string PyramidTrTitle { get; private set; }
		[SqlName("prov")]
		public string _prov { get => Prov.GetEnumDescription(); set=> Prov = (EProv)EnumExtension.Parse(typeof(EProv), value); }
		public EProv Prov { get; private set; }
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
		
		public RtEyesightExamHist(int memCode, DateTime tExam, string compCode, string pyramidTrTitle, EProv prov) {
			this.MemCode = memCode;
			this.TExam = tExam;
			this.CompCode = compCode;
			this.PyramidTrTitle = pyramidTrTitle;
			this.Prov = prov;
		}

		private RtEyesightExamHist(int memCode, DateTime tExam, string compCode, string pyramidTrTitle, string prov, DateTime created) {
			this.MemCode = memCode;
			this.TExam = tExam;
			this.CompCode = compCode;
			this.PyramidTrTitle = pyramidTrTitle;
			this._prov = prov;
			this.Created = created;
		}
    #region String
    public override string ToString() => $"[RtEyesightExamHist MemCode='{this.MemCode}' TExam='{(this.TExam.MyDt())}' CompCode='{this.CompCode}' PyramidTrTitle='{this.PyramidTrTitle}' Prov='{this.Prov}' ]";
    #endregion
    #region DB
    public string Update(ISql sql) {
      var query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }
    public string Insert(ISql sql) {
      // Passes true where RtDials passes false. Both key columns come from the caller, and no
      // generated id is read back.
      var query = SqlAtt.GetInsertQuery(this, true);
      sql.ExecNon(query);
      return query;
    }
    public static RtEyesightExamHist Select(ISql sql, int memCode, DateTime tExam) {
      // memCode is an int and is appended directly, while the date goes through EscDate so it is
      // formatted for SQL.
      string where = "mem_code = " + memCode + " AND t_exam = " + sql.EscDate(tExam);
      var list = SelectList(sql, where);
      if (list.Count == 0)
        return null;

      return list[0];
    }
    public static System.Collections.Generic.List<RtEyesightExamHist> SelectList(ISql sql, string where = null) {
      var list = new System.Collections.Generic.List<RtEyesightExamHist>();
      string query = "SELECT mem_code, t_exam, comp_code, pyramid_tr_title, prov, created FROM rt_eyesight_exam_hist";
      if (!string.IsNullOrEmpty(where))
        query += " WHERE " + where;

      int i;
      using (var dr = sql.Exec(query)) {
        while (dr.Read()) {
          i = 0;
          // Values are read by position in SELECT order. pyramid_tr_title alone is read with
          // GetStringN instead of GetString.
          var ins = new RtEyesightExamHist(dr.GetInt32(i++), dr.GetDateTime(i++), dr.GetString(i++), dr.GetStringN(i++), dr.GetString(i++), dr.GetDateTime(i++));
          list.Add(ins);
        }
      }

      return list;
    }
    #endregion

    public enum EProv {
      [Description("pyramid")]
      pyramid = 0,
      [Description("tm_web")]
      tmWeb = 1,
    }
  }
}
