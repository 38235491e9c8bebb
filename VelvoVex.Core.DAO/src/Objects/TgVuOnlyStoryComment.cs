  /*
   * Maps rows of the tg_vu_only_story_comment table to objects and back, using the SqlAtt helpers
   * to build INSERT and UPDATE text from the SqlName attributes and a hand-written SELECT for
   * reads. Callers build a new comment with the public constructor and call Insert, which fills
   * RecId from the connection. Rows read back come from SelectList through the private
   * constructor, which alone also sets RecId and LastUpdate. Update and Insert execute the SQL
   * they build and also return it to the caller.
   */
  using System;
  using System.Collections.Generic;
  using System.Text;
  using VelvoVex.Data.DataClients.Interface;
  using VelvoVex.Data.DataClients.MySqlConnector;

  namespace VelvoVex.Core.DAO.Objects
  {
    [SqlName("tg_vu_only_story_comment", false, true, false, false, false)]
    public class TgVuOnlyStoryComment
    {
      /// <summary>
      /// Stays 0 on objects made with the public constructor until Insert assigns it from the
      /// connection's last insert id.
      /// </summary>
      [SqlName("rec_id", true, true, false, false, false)]
      public long RecId { get; private set; }

      [SqlName("veh_code", false, true, false, false, false)]
      public string VehCode { get; private set; }

      [SqlName("t_start", false, true, false, false, false)]
      public DateTime TStart { get; private set; }

      [SqlName("t_end", false, true, false, false, false)]
      public DateTime TEnd { get; private set; }

      [SqlName("comp_code", false, true, false, false, false)]
      public string CompCode { get; private set; }

      [SqlName("author_mem_code", false, true, false, false, false)]
      public int? AuthorMemCode { get; private set; }

      [SqlName("author_name", false, true, false, false, false)]
      public string AuthorName { get; private set; }

      [SqlName("comment", false, true, false, false, false)]
      public string Comment { get; private set; }

      /// <summary>
      /// The public constructor never sets this, so a new object holds the DateTime default; only
      /// objects read by SelectList carry the stored value, and Insert does not read it back.
      /// </summary>
      [SqlName("last_update", false, true, false, true, false)]
      public DateTime LastUpdate { get; private set; }

      public override string ToString()
      {
        // LastUpdate is left out of the text, and both dates are formatted through MyDt().
        return string.Format("[TgVuOnlyStoryComment RecId='{0}' VehCode='{1}' TStart='{2}' TEnd='{3}' CompCode='{4}' AuthorMemCode='{5}' AuthorName='{6}' Comment='{7}' ]", RecId, VehCode, TStart.MyDt(), TEnd.MyDt(), CompCode, AuthorMemCode, AuthorName, Comment);
      }

      public TgVuOnlyStoryComment(string vehCode, DateTime tStart, DateTime tEnd, string compCode, int? authorMemCode, string authorName, string comment)
      {
        VehCode = vehCode;
        TStart = tStart;
        TEnd = tEnd;
        CompCode = compCode;
        AuthorMemCode = authorMemCode;
        AuthorName = authorName;
        Comment = comment;
      }

      private TgVuOnlyStoryComment(long recId, string vehCode, DateTime tStart, DateTime tEnd, string compCode, int? authorMemCode, string authorName, string comment, DateTime lastUpdate)
      {
        RecId = recId;
        VehCode = vehCode;
        TStart = tStart;
        TEnd = tEnd;
        CompCode = compCode;
        AuthorMemCode = authorMemCode;
        AuthorName = authorName;
        Comment = comment;
        LastUpdate = lastUpdate;
      }

      public string Update(ISql sql)
      {
        string upd = SqlAtt.GetUpdateQuery(this);
        sql.ExecNon(upd);
        return upd;
      }

      public string Insert(ISql sql)
      {
        string ins = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.NONE);
        sql.ExecNon(ins);
        // Must come right after ExecNon on the same ISql, otherwise the id would belong to
        // whatever statement last ran on that connection.
        RecId = sql.LastInsertID;
        return ins;
      }

      public static TgVuOnlyStoryComment Select(ISql sql, long recId)
      {
        // The key goes through sql.Esc; only the first matching row is returned, or null when none
        // matches.
        string where = "rec_id = " + sql.Esc(recId);
        List<TgVuOnlyStoryComment> lst = SelectList(sql, where);
        if (lst.Count == 0)
          return null;
        else
          return lst[0];
      }

      public static List<TgVuOnlyStoryComment> SelectList(ISql sql, string where = null)
      {
        List<TgVuOnlyStoryComment> lst = new List<TgVuOnlyStoryComment>();

        string select = "SELECT rec_id, veh_code, t_start, t_end, comp_code, author_mem_code, author_name, comment, last_update FROM tg_vu_only_story_comment";
        // The where text is appended as given, so callers must escape any values inside it; null
        // or empty reads the whole table.
        if (!string.IsNullOrEmpty(where))
          select += " WHERE " + where;

        int i;
        using (IRtMySqlDataReader reader = sql.Exec(select))
        {
          while (reader.Read())
          {
            // The index restarts for each row and follows the SELECT column order, which must
            // match the private constructor's parameter order; comp_code and author_mem_code use
            // the null-tolerant getters, and the other columns do not.
            i = 0;
            TgVuOnlyStoryComment elem = new TgVuOnlyStoryComment(
              reader.GetInt64(i++),
              reader.GetString(i++),
              reader.GetDateTime(i++),
              reader.GetDateTime(i++),
              reader.GetStringN(i++),
              reader.GetInt32N(i++),
              reader.GetString(i++),
              reader.GetString(i++),
              reader.GetDateTime(i++)
            );
            lst.Add(elem);
          }
        }
        return lst;
      }
    }
  }
