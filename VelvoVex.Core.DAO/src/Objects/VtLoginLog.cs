/*
 * Maps rows of vt_login_log to VtLoginLog objects and back. New entries are built with the public
 * constructor and written with Insert or BulkInsert, which pass the SqlName-tagged properties to
 * SqlAtt to build the SQL. SelectList reads rows by position into the private constructor, and
 * Select narrows that to one id. The login outcome is held as ELoggedIn but moves to and from the
 * database as text through _loggedIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.ComponentModel;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("vt_login_log", false)]
	public class VtLoginLog : IDbCrud
	{
		/// <summary>
		/// Each Description text matches one value of the column's enum type, and _loggedIn uses
		/// that text for both reading and writing.
		/// </summary>
		public enum ELoggedIn
		{
			[Description("not")]
			not = 0,
		
			[Description("pass")]
			pass = 1,
		
			[Description("fail")]
			fail = 2,
		};
	
		/// <summary>
		/// The primary key is: <see cref="Id"/>
		/// Column is an AUTOKEY. <see cref="Id"/><br />
		/// <para>Type in database is `int(11) unsigned`</para>
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(200)`</para>
		/// </summary>
		[SqlName("login", false, true, false, false, false)]
		public string Login { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `datetime`</para>
		/// </summary>
		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `enum('not','pass','fail')`</para>
		/// </summary>
		[SqlName("logged_in", false, true, false, false, false)]
		public string _loggedIn
		{
			// Yields the Description of LoggedIn; for example, ELoggedIn.fail gives "fail", which
			// is the text the enum column stores.
			get { return (LoggedIn.GetEnumDescription()); }
			// Parses column text back into LoggedIn; the private constructor assigns through here,
			// so rows read from the table set the enum from their text.
			set { LoggedIn = (ELoggedIn)EnumExtension.Parse(typeof(ELoggedIn), value); }
		}
		public ELoggedIn LoggedIn { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(50)`</para>
		/// </summary>
		[SqlName("os", false, true, false, false, false)]
		public string Os { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(20)`</para>
		/// </summary>
		[SqlName("os_version", false, true, false, false, false)]
		public string OsVersion { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(800)`</para>
		/// </summary>
		[SqlName("error", false, true, false, false, false)]
		public string Error { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `char(5)`</para>
		/// </summary>
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `int(11)`</para>
		/// </summary>
		[SqlName("mem_code", false, true, false, false, false)]
		public int? MemCode { get; private set; }
		
	
		/// <summary>
		/// T is not printed, so two entries that differ only in time look the same.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[VtLoginLog Id='{0}' Login='{1}' LoggedIn='{2}' Os='{3}' OsVersion='{4}' Error='{5}' CompCode='{6}' MemCode='{7}' ]", Id, Login, LoggedIn, Os, OsVersion, Error, CompCode, MemCode);
		}
		
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}
		
	
		/// <summary>
		/// Builds an entry that is not yet stored: Id stays 0 until Insert sets it, and T keeps
		/// default(DateTime), since only the private constructor fills it.
		/// </summary>
		public VtLoginLog(string login, VtLoginLog.ELoggedIn loggedIn, string os, string osVersion, string error, string compCode, int? memCode)
		{
			Login = login;
			LoggedIn = loggedIn;
			Os = os;
			OsVersion = osVersion;
			Error = error;
			CompCode = compCode;
			MemCode = memCode;
		}

		/// <summary>
		/// Used only by SelectList to rebuild a stored row; loggedIn is the raw column text, not
		/// the enum.
		/// </summary>
		private VtLoginLog(int id, string login, DateTime t, string loggedIn, string os, string osVersion, string error, string compCode, int? memCode)
		{
			Id = id;
			Login = login;
			T = t;
			_loggedIn = loggedIn;
			Os = os;
			OsVersion = osVersion;
			Error = error;
			CompCode = compCode;
			MemCode = memCode;
		}

    	/// <summary>
    	/// Builds the UPDATE from the object's current property values, runs it, and returns the
    	/// SQL text so the caller can log it.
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
		/// After the statement runs, Id is read back from LastInsertID and cast to int, so the
		/// object carries the key the database assigned.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string sq = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(sq);
			Id = (int)sql.LastInsertID;
			return sq;
		}

		/// <summary>
		/// Returns null when no row has that id; otherwise it returns the first row found.
		/// </summary>
		public static VtLoginLog Select(ISql sql, int id)
		{
			string where = "id = " + sql.Esc(id);
			List<VtLoginLog> lAll = SelectList(sql, where);
			if (lAll.Count == 0) return null;
			return lAll[0];
		}

		/// <summary>
		/// The where text is appended as raw SQL after WHERE, so any values in it must already be
		/// escaped, as Select does with Esc; a null or empty where reads the whole table.
		/// </summary>
		public static List<VtLoginLog> SelectList(ISql sql, string where = null)
		{
			List<VtLoginLog> l = new List<VtLoginLog>();
			
			string sq = "SELECT id, login, t, logged_in, os, os_version, `error`, comp_code, mem_code FROM vt_login_log";
			if (!string.IsNullOrEmpty(where))
				sq += " WHERE " + where;

			int column = 0;
			using (IRtMySqlDataReader reader = sql.Exec(sq))
			{
			while (reader.Read())
			{
				// The reads below are positional and must stay in the SELECT list's order: id is
				// column 0, login is 1, t is 2, and so on up to mem_code at 8.
				column = 0;
				VtLoginLog dbVtLoginLog = new VtLoginLog(
					reader.GetInt32(column++),
					reader.GetString(column++),
					reader.GetDateTime(column++),
					reader.GetString(column++),
					reader.GetStringN(column++),
					reader.GetStringN(column++),
					reader.GetString(column++),
					reader.GetStringN(column++),
					reader.GetInt32N(column++)
				);
				l.Add(dbVtLoginLog);
			}
			}
			return l;
		}

		/// <summary>
		/// Returns at once for null or empty input. Otherwise rows are packed into multi-row INSERT
		/// statements: the first row of each batch adds the header, and later rows are joined with
		/// commas. Once the text passes maxPacketSize minus 1000 characters it is sent and the
		/// builder is cleared, so the next row opens a new statement. Generated ids are not copied
		/// back to the objects.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<VtLoginLog> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			if ((items == null) || (items.Count() == 0)) return;

			StringBuilder sb = new StringBuilder();
			foreach (VtLoginLog obj in items)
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

			// Sends the last, partly filled batch; this is skipped when the final row had just
			// triggered a send.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}

	}
}
