/*
 * Maps rows of the rt_dials table to objects and back. The SqlName attributes let the SqlAtt
 * helpers build UPDATE and INSERT statements, while reads use a hand-written SELECT whose column
 * order must match the private constructor. Each record holds a title, a method enum stored as its
 * Description text, a live flag, and sixteen paired angle and label slots. Insert writes one row
 * and then takes the generated id from the connection, and BulkInsert joins many rows into
 * multi-row INSERT statements. Select by id or by title returns the first matching row or null.
 */
using System;
using System.ComponentModel;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
	[SqlName("rt_dials")]
	public class RtDials: IDbCrud {
		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }
		[SqlName("title")]
		public string Title { get; set; }
		[SqlName("method")]
		public string _method { get => Method.GetEnumDescription(); set=> Method = (EMethod)EnumExtension.Parse(typeof(EMethod), value); }
		public EMethod Method { get; set; }
		[SqlName("is_live")]
		public bool IsLive { get; set; }
		[SqlName("angle00")]
		public int Angle00 { get; set; }
		[SqlName("angle01")]
		public int Angle01 { get; set; }
		[SqlName("angle02")]
		public int Angle02 { get; set; }
		[SqlName("angle03")]
		public int Angle03 { get; set; }
		[SqlName("angle04")]
		public int Angle04 { get; set; }
		[SqlName("angle05")]
		public int Angle05 { get; set; }
		[SqlName("angle06")]
		public int Angle06 { get; set; }
		[SqlName("angle07")]
		public int Angle07 { get; set; }
		[SqlName("angle08")]
		public int Angle08 { get; set; }
		[SqlName("angle09")]
		public int Angle09 { get; set; }
		[SqlName("angle10")]
		public int Angle10 { get; set; }
		[SqlName("angle11")]
		public int Angle11 { get; set; }
		[SqlName("angle12")]
		public int Angle12 { get; set; }
		[SqlName("angle13")]
		public int Angle13 { get; set; }
		[SqlName("angle14")]
		public int Angle14 { get; set; }
		[SqlName("angle15")]
		public int Angle15 { get; set; }
		[SqlName("label00")]
		public string Label00 { get; set; }
		[SqlName("label01")]
		public string Label01 { get; set; }
		[SqlName("label02")]
		public string Label02 { get; set; }
		[SqlName("label03")]
		public string Label03 { get; set; }
		[SqlName("label04")]
		public string Label04 { get; set; }
		[SqlName("label05")]
		public string Label05 { get; set; }
		[SqlName("label06")]
		public string Label06 { get; set; }
		[SqlName("label07")]
		public string Label07 { get; set; }
		[SqlName("label08")]
		public string Label08 { get; set; }
		[SqlName("label09")]
		public string Label09 { get; set; }
		[SqlName("label10")]
		public string Label10 { get; set; }
		[SqlName("label11")]
		public string Label11 { get; set; }
		[SqlName("label12")]
		public string Label12 { get; set; }
		[SqlName("label13")]
		public string Label13 { get; set; }
		[SqlName("label14")]
		public string Label14 { get; set; }
		[SqlName("label15")]
		public string Label15 { get; set; }
		[SqlName("created", ReadOnly: true)]
		public DateTime Created { get; private set; }
		[SqlName("updated", ReadOnly: true)]
		public DateTime Updated { get; private set; }
		
		/// <summary>
		/// Constructor for new records: Id, Created and Updated are left unset, so Id stays 0 until
		/// Insert assigns it from the database.
		/// </summary>
		public RtDials(string title, EMethod method, bool isLive, int angle00, int angle01, int angle02, int angle03, int angle04, int angle05, int angle06, int angle07, int angle08, int angle09, int angle10, int angle11, int angle12, int angle13, int angle14, int angle15, string label00, string label01, string label02, string label03, string label04, string label05, string label06, string label07, string label08, string label09, string label10, string label11, string label12, string label13, string label14, string label15) {
			this.Title = title;
			this.Method = method;
			this.IsLive = isLive;
			this.Angle00 = angle00;
			this.Angle01 = angle01;
			this.Angle02 = angle02;
			this.Angle03 = angle03;
			this.Angle04 = angle04;
			this.Angle05 = angle05;
			this.Angle06 = angle06;
			this.Angle07 = angle07;
			this.Angle08 = angle08;
			this.Angle09 = angle09;
			this.Angle10 = angle10;
			this.Angle11 = angle11;
			this.Angle12 = angle12;
			this.Angle13 = angle13;
			this.Angle14 = angle14;
			this.Angle15 = angle15;
			this.Label00 = label00;
			this.Label01 = label01;
			this.Label02 = label02;
			this.Label03 = label03;
			this.Label04 = label04;
			this.Label05 = label05;
			this.Label06 = label06;
			this.Label07 = label07;
			this.Label08 = label08;
			this.Label09 = label09;
			this.Label10 = label10;
			this.Label11 = label11;
			this.Label12 = label12;
			this.Label13 = label13;
			this.Label14 = label14;
			this.Label15 = label15;
		}

		/// <summary>
		/// Called by SelectList, which passes values by position. The parameter order must match
		/// the SELECT column list exactly. The method arrives as text and goes through the _method
		/// setter to become the enum.
		/// </summary>
		private RtDials(int id, string title, string method, bool isLive, int angle00, int angle01, int angle02, int angle03, int angle04, int angle05, int angle06, int angle07, int angle08, int angle09, int angle10, int angle11, int angle12, int angle13, int angle14, int angle15, string label00, string label01, string label02, string label03, string label04, string label05, string label06, string label07, string label08, string label09, string label10, string label11, string label12, string label13, string label14, string label15, DateTime created, DateTime updated) {
			this.Id = id;
			this.Title = title;
			this._method = method;
			this.IsLive = isLive;
			this.Angle00 = angle00;
			this.Angle01 = angle01;
			this.Angle02 = angle02;
			this.Angle03 = angle03;
			this.Angle04 = angle04;
			this.Angle05 = angle05;
			this.Angle06 = angle06;
			this.Angle07 = angle07;
			this.Angle08 = angle08;
			this.Angle09 = angle09;
			this.Angle10 = angle10;
			this.Angle11 = angle11;
			this.Angle12 = angle12;
			this.Angle13 = angle13;
			this.Angle14 = angle14;
			this.Angle15 = angle15;
			this.Label00 = label00;
			this.Label01 = label01;
			this.Label02 = label02;
			this.Label03 = label03;
			this.Label04 = label04;
			this.Label05 = label05;
			this.Label06 = label06;
			this.Label07 = label07;
			this.Label08 = label08;
			this.Label09 = label09;
			this.Label10 = label10;
			this.Label11 = label11;
			this.Label12 = label12;
			this.Label13 = label13;
			this.Label14 = label14;
			this.Label15 = label15;
			this.Created = created;
			this.Updated = updated;
		}

    #region String
    public override string ToString() => $"[RtDials Id='{this.Id}' Title='{this.Title}' Method='{this.Method}' IsLive='{this.IsLive}' Angle00='{this.Angle00}' Angle01='{this.Angle01}' Angle02='{this.Angle02}' Angle03='{this.Angle03}' Angle04='{this.Angle04}' Angle05='{this.Angle05}' Angle06='{this.Angle06}' Angle07='{this.Angle07}' Angle08='{this.Angle08}' Angle09='{this.Angle09}' Angle10='{this.Angle10}' Angle11='{this.Angle11}' Angle12='{this.Angle12}' Angle13='{this.Angle13}' Angle14='{this.Angle14}' Angle15='{this.Angle15}' Label00='{this.Label00}' Label01='{this.Label01}' Label02='{this.Label02}' Label03='{this.Label03}' Label04='{this.Label04}' Label05='{this.Label05}' Label06='{this.Label06}' Label07='{this.Label07}' Label08='{this.Label08}' Label09='{this.Label09}' Label10='{this.Label10}' Label11='{this.Label11}' Label12='{this.Label12}' Label13='{this.Label13}' Label14='{this.Label14}' Label15='{this.Label15}' ]";
    /// <summary>
    /// Prints only the primary key.
    /// </summary>
    public string ToString_PrimaryKey() => $"[PK Id='{this.Id}' ]";
    #endregion
    #region DB
    /// <summary>
    /// SqlAtt builds the statement from the attributed properties. The query text is returned after
    /// it has been executed.
    /// </summary>
    public string Update(ISql sql) {
      var query = SqlAtt.GetUpdateQuery(this);
      sql.ExecNon(query);
      return query;
    }
    public string Insert(ISql sql) => Insert(sql, SqlAtt.EInsertOption.Normal);
    public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
      var query = SqlAtt.GetInsertQuery(this, false, insertOption);
      sql.ExecNon(query);
      // Takes the key the database generated for the row just inserted; the cast to int assumes it
      // fits in 32 bits.
      this.Id = (int)sql.LastInsertID;

      return query;
    }
    public static RtDials Select(ISql sql, int id) {
      // Esc prepares the value before it is joined into the WHERE text.
      string where = "id = " + sql.Esc(id);
      var list = SelectList(sql, where);
      if (list.Count == 0)
        return null;

      return list[0];
    }
    /// <summary>
    /// Nothing here makes title unique. If several rows share it, the first row the reader returns
    /// is used, and there is no ORDER BY.
    /// </summary>
    public static RtDials Select(ISql sql, string title) {
      string where = "title = " + sql.Esc(title);
      var list = SelectList(sql, where);
      if (list.Count == 0)
        return null;

      return list[0];
    }
    /// <summary>
    /// where is raw SQL appended after WHERE, so callers must escape any values in it themselves,
    /// as both Select overloads do. A null or empty where returns every row.
    /// </summary>
    public static System.Collections.Generic.List<RtDials> SelectList(ISql sql, string where = null) {
      var list = new System.Collections.Generic.List<RtDials>();
      string query = "SELECT id, title, method, is_live, angle00, angle01, angle02, angle03, angle04, angle05, angle06, angle07, angle08, angle09, angle10, angle11, angle12, angle13, angle14, angle15, label00, label01, label02, label03, label04, label05, label06, label07, label08, label09, label10, label11, label12, label13, label14, label15, created, updated FROM rt_dials";
      if (!string.IsNullOrEmpty(where))
        query += " WHERE " + where;

      int i;
      using (var dr = sql.Exec(query)) {
        while (dr.Read()) {
          // The index is reset for each row and advanced by each read, following the SELECT list:
          // id, title, method, is_live, sixteen angles, sixteen labels, created, updated, which is
          // 38 columns.
          i = 0;
          var ins = new RtDials(dr.GetInt32(i++), dr.GetString(i++), dr.GetString(i++), dr.GetBoolean(i++),
            dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++),
            dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++), dr.GetInt32(i++),
            dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++),
            dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++), dr.GetString(i++),
            dr.GetDateTime(i++), dr.GetDateTime(i++));
          list.Add(ins);
        }
      }

      return list;
    }
    public static void BulkInsert(ISql sql, System.Collections.Generic.IEnumerable<RtDials> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal) {
      // Count() enumerates the sequence once before the loop enumerates it again, so a lazily
      // generated sequence runs twice. Null or empty input sends nothing.
      if (items == null || items.Count() == 0)
        return;

      var sb = new System.Text.StringBuilder();
      foreach (var ins in items) {
        // The first row of each batch starts with the INSERT header, and later rows are joined
        // with a comma, forming one multi-row INSERT.
        if (sb.Length == 0)
          sb.Append(SqlAtt.GetInsertHeader(ins, includePrimaryKey, insertOption));
        else
          sb.Append(", ");
        sb.Append(SqlAtt.GetInsertRow(ins, includePrimaryKey));

        // Once the text exceeds 1,047,552 characters (1,048,576 minus 1,024), the batch is sent
        // and the builder is cleared, so the next item starts a new header. The check runs after
        // appending, so a batch can pass the limit by one row.
        if (sb.Length > 1047552) {
          sql.ExecNon(sb);
          sb.Length = 0;
        }
      }
      // Sends whatever remains after the last full batch.
      if (sb.Length > 0)
        sql.ExecNon(sb);
    }
    #endregion

    /// <summary>
    /// The Description texts are what the method column stores; the numeric values are not written.
    /// </summary>
    public enum EMethod {
      [Description("manual")]
      manual = 0,
      [Description("display1")]
      display1 = 1,
    }
  }
}
