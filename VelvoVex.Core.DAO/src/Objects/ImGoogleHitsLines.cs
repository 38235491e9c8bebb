/*
 * Maps rows of im_google_hits_lines, keyed by the pair hit_id and line, to objects set only
 * through the constructor. Select escapes both key parts and defers to SelectList, which reads the
 * fixed columns by position. Insert and Update build their SQL through SqlAtt, run it with ExecNon
 * and return the statement text.
 */
using System.Collections.Generic;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects {

	[SqlNameAttribute("im_google_hits_lines", false, true, false, false, false)]
	public class ImGoogleHitsLines {


		[SqlNameAttribute("hit_id", true, true, false, false, false)]
		public int HitId { get; private set; }

		[SqlNameAttribute("line", true, true, false, false, false)]
		public int Line { get; private set; }

		[SqlNameAttribute("url", false, true, false, false, false)]
		public string Url { get; private set; }

		[SqlNameAttribute("rank", false, true, false, false, false)]
		public int Rank { get; private set; }

		[SqlNameAttribute("ad", false, true, false, false, false)]
		public bool Ad { get; private set; }


		public override string ToString() {
			return $"[ImGoogleHitsLines HitId='{HitId}' Line='{Line}' Url='{Url}' Rank='{Rank}' Ad='{Ad}' ]";
		}


		public ImGoogleHitsLines(int hitId, int line, string url, int rank, bool ad) {
			HitId = hitId;
			Line = line;
			Url = url;
			Rank = rank;
			Ad = ad;
		}


		public string Update(ISql sql) {
			var sqlQueryString = SqlAtt.GetUpdateQuery(this);
			var recordsAffected = sql.ExecNon(sqlQueryString);
			return sqlQueryString;
		}


		public string Insert(ISql sql) {
			var sqlQueryString = SqlAtt.GetInsertQuery(this, true);
			var recordsAffected = sql.ExecNon(sqlQueryString);
			return sqlQueryString;
		}

		public static ImGoogleHitsLines Select(ISql sql, int hitId, int line) {
			// Both key parts go through sql.Esc and are joined with AND; the first row read is
			// returned, or null if none.
			string whereClause = $"hit_id = {sql.Esc(hitId)} AND line = {sql.Esc(line)}";
			List<ImGoogleHitsLines> resList = SelectList(sql, whereClause);
			if(resList.Count == 0)
				return null;
			return resList[0];
		}


		public static List<ImGoogleHitsLines> SelectList(ISql sql, string where = null) {
			var res = new List<ImGoogleHitsLines>();
			string query = "SELECT hit_id, line, url, rank, ad FROM im_google_hits_lines";
			// Without a where clause every row of the table is read.
			if(!string.IsNullOrEmpty(where)) query += $" WHERE {where}";
			int idx = 0;
			using(var r = sql.Exec(query)) {
				while(r.Read()) {
					// Columns are read by position 0 to 4, hit_id through ad, so the SELECT list
					// and the constructor parameters must stay in the same order.
					idx = 0;
					var item = new ImGoogleHitsLines(r.GetInt32(idx++), r.GetInt32(idx++), r.GetString(idx++), r.GetInt32(idx++), r.GetBoolean(idx++));
					res.Add(item);
				}
			}
			return res;
		}
	}

}
