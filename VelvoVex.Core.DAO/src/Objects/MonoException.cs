/*
 * Maps one row of the mono_exception table to a MonoException object. The SqlName attributes name
 * the table and its columns, and SqlAtt builds insert and update statements from those attributes.
 * SelectList reads rows by column position into the private constructor. The _level and _source
 * properties convert between the enums and the description strings that are stored in the table.
 * BulkInsert joins many objects into multi-row INSERT statements and runs each statement once it
 * grows near SqlAtt.maxPacketSize.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
    public static class MonoException_Extensions
    {
        /// <summary>
        /// Builds its text from ToString_PrimaryKey, so an object with RecId 42 returns "Hello from
        /// [PK RecId='42' ]".
        /// </summary>
        public static string TestHello(this MonoException obj)
        {
            return "Hello from " + obj.ToString_PrimaryKey();
        }
    }

    [SqlName("mono_exception", false, true, false, false, false)]
	public class MonoException : IDbCrud
	{

		/// <summary>
		/// Set only by the private row constructor or by Insert from LastInsertID, so an object
		/// built with the public constructor keeps 0 here until it is inserted.
		/// </summary>
		[SqlName("rec_id", true, true, false, false, true)]
		public uint RecId { get; private set; }

		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }

		[SqlName("webservice", false, true, false, false, false)]
		public string Webservice { get; private set; }

		[SqlName("page", false, true, false, false, false)]
		public string Page { get; private set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }

		[SqlName("client_id", false, true, false, false, false)]
		public int? ClientId { get; private set; }

		[SqlName("server", false, true, false, false, false)]
		public string Server { get; private set; }

		[SqlName("except", false, true, false, false, false)]
		public string Except { get; private set; }

		[SqlName("trace", false, true, false, false, false)]
		public string Trace { get; private set; }

		/// <summary>
		/// No explicit values are given, so warning is 0, error is 1 and info is 2, in declaration
		/// order.
		/// </summary>
		public enum ELevel 
		{ 
		    [System.ComponentModel.Description("warning")]
		    warning,
		    [System.ComponentModel.Description("error")]
		    error,
		    [System.ComponentModel.Description("info")]
		    info,
	    };

		/// <summary>
		/// The getter returns the Description of Level, and the setter parses a string back into
		/// ELevel through EnumExtension.Parse; the private constructor assigns through this
		/// property, so the column text from the database becomes the enum.
		/// </summary>
		[SqlName("level", false, true, false, false, false)]
		public string _level { 
			get { return EnumExtension.GetEnumDescription(this.Level); }
			set {
				Level = (ELevel)EnumExtension.Parse(typeof(ELevel), value); 
			}
		}
		public ELevel Level { get; private set; }

		[SqlName("session_error", false, true, false, false, false)]
		public bool SessionError { get; private set; }

		[SqlName("deadlock_error", false, true, false, false, false)]
		public bool DeadlockError { get; private set; }

		[SqlName("null_error", false, true, false, false, false)]
		public bool NullError { get; private set; }

		public enum ESource 
		{ 
		    [System.ComponentModel.Description("rrws")]
		    rrws,
		    [System.ComponentModel.Description("qp")]
		    qp,
		};

        /// <summary>
        /// Works like _level, so a stored "qp" becomes ESource.qp and that value is written back as
        /// "qp".
        /// </summary>
        [SqlName("source", false, true, false, false, false)]
        public string _source
        { 
			get { return EnumExtension.GetEnumDescription(this.Source); }
			set {
				Source = (ESource)EnumExtension.Parse(typeof(ESource), value); 
			}
		}
        public ESource Source { get; private set; }

        [SqlName("sid", false, true, false, false, false)]
		public ulong? Sid { get; private set; }

		/// <summary>
		/// Used for debugging
		/// </summary>
		/// <returns></returns>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format (@"[MonoException RecId='{0}' Webservice='{1}' Page='{2}' CompCode='{3}' ClientId='{4}' Server='{5}' Except='{6}' Trace='{7}' Level='{8}' SessionError='{9}' DeadlockError='{10}' NullError='{11}' Source='{12}' Sid='{13}' ]", RecId, Webservice, Page, CompCode, ClientId, Server, Except, Trace, Level, SessionError, DeadlockError, NullError, Source, Sid);
		
		}

        /// <summary>
        /// Used for debugging
        /// </summary>
        /// <returns></returns>
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format(@"[PK RecId='{0}' ]", RecId);
        }


        #region Constructors

		/// <summary>
		/// Used for new records; RecId stays 0 and T stays DateTime.MinValue because only the
		/// private constructor assigns them.
		/// </summary>
		[DebuggerStepThrough]
		public MonoException(string webservice, string page, string compCode, int? clientId, string server, string except, string trace, ELevel level, bool sessionError, bool deadlockError, bool nullError, ESource source, ulong? sid)
		{
			this.Webservice=webservice;
			this.Page=page;
			this.CompCode=compCode;
			this.ClientId=clientId;
			this.Server=server;
			this.Except=except;
			this.Trace=trace;
			this.Level=level;
			this.SessionError=sessionError;
			this.DeadlockError=deadlockError;
			this.NullError=nullError;
			this.Source=source;
			this.Sid=sid;
			
		}
		/// <summary>
		/// Called by SelectList, where level and source arrive as column strings and go through
		/// _level and _source instead of the enum properties.
		/// </summary>
		[DebuggerStepThrough]
		private MonoException(uint recId, DateTime t, string webservice, string page, string compCode, int? clientId, string server, string except, string trace, string level, bool sessionError, bool deadlockError, bool nullError, string source, ulong? sid)
		{
			this.RecId=recId;
			this.T=t;
			this.Webservice=webservice;
			this.Page=page;
			this.CompCode=compCode;
			this.ClientId=clientId;
			this.Server=server;
			this.Except=except;
			this.Trace=trace;
			this._level=level;
			this.SessionError=sessionError;
			this.DeadlockError=deadlockError;
			this.NullError=nullError;
			this._source=source;
			this.Sid=sid;			
		}

        #endregion

        #region Methods

        /// <summary>
        /// Updates this row of the database.
        /// </summary>
        /// <param name="sql"></param>
        [DebuggerStepThrough]
        public string Update(ISql sql)
		{
			string reSql = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(reSql);
			return reSql;
		}

		/// <summary>
		/// Inserts this instance into the database table.
		/// Updates the autoID.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
		    return Insert(sql, SqlAtt.EInsertOption.Insert);
		}

		/// <summary>
		/// Inserts this instance into the database table.
		/// Updates the autoID.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string reSql = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(reSql);
			// LastInsertID is read from the same ISql that ran the insert, so both calls must use
			// one connection; the value is narrowed to uint to fit RecId.
			this.RecId = (uint) sql.LastInsertID;
			return reSql;
		}

		/// <summary>
		/// Selects the object from the database.
		/// </summary>
		[DebuggerStepThrough]
		public static MonoException Select(ISql sql, uint recId)
		{
			// The key goes through sql.Esc before it is joined into the WHERE text.
			string where = "rec_id = " + sql.Esc(recId);
			List<MonoException> list = SelectList(sql, where:where);
			if (list.Count == 0)
				return null;
			return list[0];
	 	}

		/// <summary>
		/// Selects the list.
		/// </summary>
		/// <param name="where">Where.</param>
		[DebuggerStepThrough]
		public static List<MonoException> SelectList(ISql sql, string where=null)
		{
			List<MonoException> list = new List<MonoException>();
		
			// The column order here must match both the reader indexes below and the parameter
			// order of the private constructor.
			string cmdTxt = "SELECT rec_id, t, webservice, page, comp_code, client_id, server, except, trace, level, session_error, deadlock_error, null_error, source, sid FROM mono_exception";

			if (!string.IsNullOrEmpty(where))
				cmdTxt += " WHERE " + where;

			int i = 0;
			using(IRtMySqlDataReader r = sql.Exec(cmdTxt))
			{
				while (r.Read())
				{
					// Resets the column index so that each row reads columns 0 to 14 again.
					i = 0;
					// comp_code, client_id and sid are read with the N getters, which yield
					// nullable values; every other column uses a getter that returns a
					// non-nullable value.
					MonoException item = new MonoException(r.GetUInt32(i++),
						r.GetDateTime(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetStringN(i++),
						r.GetInt32N(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetString(i++),
						r.GetBoolean(i++),
						r.GetBoolean(i++),
						r.GetBoolean(i++),
						r.GetString(i++),
						r.GetUInt64N(i++) );

					list.Add(item);
				}
			}
			return list;
		}


        /// <summary>
        /// Inserts the items in batches, useful for large amounts of data.
        /// </summary>
        /// <param name="items">Items.</param>
        /// <param name="includePrimaryKey">If set to <c>true</c> include primary key.</param>
        [DebuggerStepThrough]
        static public void BulkInsert(ISql sql, IEnumerable<MonoException> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Insert)
		{
			// A null or empty sequence returns without running any statement; Count() walks the
			// sequence once here, and the foreach walks it again.
			if (items == null || items.Count () == 0)
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			foreach (var i in items) {
				// An empty builder means a new statement, so the header is written first; later
				// items only add a separator before their row.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(i, includePrimaryKey, insertOption));
				else
					sb.Append (", ");
				sb.Append(SqlAtt.GetInsertRow(i, includePrimaryKey));
				// The check runs after a row is appended, so one statement can pass the limit
				// minus 1024 by up to one row. With a maxPacketSize of 1048576, for example, the
				// flush happens once the length passes 1047552. Clearing the builder makes the
				// next item start a fresh header.
				if (sb.Length > SqlAtt.maxPacketSize - 1024)
				{
					sql.ExecNon (sb);
					sb.Length = 0;
				}
			}
			// Runs the rows that remain after the last flush, if there are any.
			if (sb.Length > 0)
			{
				sql.ExecNon (sb);
			}
		}


		#endregion
	}
}
