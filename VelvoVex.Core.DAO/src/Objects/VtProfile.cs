/*
 * Maps rows of vt_profile, keyed by a caller-chosen profile_name, to VtProfile objects. Inserts
 * and updates go through SqlAtt using the SqlName-tagged properties, while SelectList reads rows
 * by position and Select looks one up by name. The extension class adds a greeting built from the
 * key text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	public static class VtProfile_Extensions
	{
		/// <summary>
		/// Returns "Hello from " followed by ToString_PrimaryKey, for example "Hello from [PK
		/// ProfileName='x' ]".
		/// </summary>
		public static string TestHello(this VtProfile obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}

	[SqlName("vt_profile", false)]
	public class VtProfile : IDbCrud
	{
	
		/// <summary>
		/// The primary key is: <see cref="ProfileName"/>
		/// <para>Type in database is `varchar(20)`</para>
		/// </summary>
		[SqlName("profile_name", true, true, false, false, false)]
		public string ProfileName { get; set; }
		
		/// <summary>
		/// <para>Type in database is `text`</para>
		/// </summary>
		[SqlName("terminal_type_sub_list", false, true, false, false, false)]
		public string TerminalTypeSubList { get; set; }
		
		/// <summary>
		/// <para>Type in database is `timestamp`</para>
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `timestamp`</para>
		/// </summary>
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }
		
	
		/// <summary>
		/// Created and Updated are not printed.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[VtProfile ProfileName='{0}' TerminalTypeSubList='{1}' ]", ProfileName, TerminalTypeSubList);
		}
		
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK ProfileName='{0}' ]", ProfileName);
		}
		
	
		/// <summary>
		/// Created and Updated keep default(DateTime) here; only rows read back through SelectList
		/// carry the stored values.
		/// </summary>
		public VtProfile(string profileName, string terminalTypeSubList)
		{
			ProfileName = profileName;
			TerminalTypeSubList = terminalTypeSubList;
		}

		private VtProfile(string profileName, string terminalTypeSubList, DateTime created, DateTime updated)
		{
			ProfileName = profileName;
			TerminalTypeSubList = terminalTypeSubList;
			Created = created;
			Updated = updated;
		}

    	/// <summary>
    	/// Builds the UPDATE from the current property values via SqlAtt, runs it, and returns the
    	/// SQL text.
    	/// </summary>
    	public string Update(ISql sql)
		{
			string sq = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(sq);
			return sq;
		}

		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		/// <summary>
		/// The key is supplied by the caller rather than generated, so nothing is read back after
		/// the insert, unlike the id-keyed classes.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string sq = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(sq);
			return sq;
		}

		/// <summary>
		/// Esc quotes the name for the WHERE text; null is returned when no row matches.
		/// </summary>
		public static VtProfile Select(ISql sql, string profileName)
		{
			string where = "profile_name = " + sql.Esc(profileName);
			List<VtProfile> lAll = SelectList(sql, where);
			if (lAll.Count == 0) return null;
			return lAll[0];
		}

		/// <summary>
		/// The where text is raw SQL appended after WHERE; a null or empty where returns every
		/// profile.
		/// </summary>
		public static List<VtProfile> SelectList(ISql sql, string where = null)
		{
			List<VtProfile> l = new List<VtProfile>();
			
			string sq = "SELECT profile_name, terminal_type_sub_list, created, updated FROM vt_profile";
			if (!string.IsNullOrEmpty(where))
				sq += " WHERE " + where;

			int column = 0;
			using (IRtMySqlDataReader reader = sql.Exec(sq))
			{
			while (reader.Read())
			{
				// Column order must match the SELECT list: profile_name is 0,
				// terminal_type_sub_list is 1, created is 2 and updated is 3.
				column = 0;
				VtProfile dbVtProfile = new VtProfile(
					reader.GetString(column++),
					reader.GetString(column++),
					reader.GetDateTime(column++),
					reader.GetDateTime(column++)
				);
				l.Add(dbVtProfile);
			}
			}
			return l;
		}

		/// <summary>
		/// includePrimaryKey defaults to true here, since profile_name is not generated. Null or
		/// empty input does nothing. Rows are joined into multi-row INSERTs, and each batch is sent
		/// once its text exceeds maxPacketSize minus 1000 characters; the remainder is sent after
		/// the loop.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<VtProfile> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			if ((items == null) || (items.Count() == 0)) return;

			StringBuilder sb = new StringBuilder();
			foreach (VtProfile obj in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(obj, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(obj, includePrimaryKey));

				// max of 1MB
				if (sb.Length > SqlAtt.maxPacketSize - 1000)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}

	}
}
