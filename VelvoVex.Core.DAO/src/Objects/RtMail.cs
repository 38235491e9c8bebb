/*
 * Maps rows of the rt_mail table to RtMail objects and back. SqlName attributes tie properties to
 * columns: SqlAtt builds the update and insert text from them, while SelectList reads the columns
 * by position into the private constructor. Service and State are stored as their Description
 * strings through the _service and _state wrappers, which convert to and from the enums. Objects
 * made with the public constructor have MailId 0 until Insert copies the connection's last insert
 * id into it.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Lib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Linq.Expressions;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("rt_mail")]
	public class RtMail
	{
/// <summary>
/// The column holds the Description text, not the number: falcon is written and read as "falcon"
/// through _service.
/// </summary>
public enum EService   // enum values must MATCH the rt_mail.service table values
{
	[Description("any")]         any = 0
	,[Description("tachomaster")] tachomaster
	,[Description("skylark")]     skylark
	,[Description("sdi")]         sdi
	,[Description("roadrunner")]  roadrunner
	,[Description("falcon")]      falcon
	,[Description("predrive")]    predrive
	,[Description("checkmaster")] checkmaster
	,[Description("drivermaster")]  drivermaster
}

public enum EState   // enum values must MATCH the rt_mail.state table values
{
	[Description("new")] @new = 0
	,[Description("read")] read
}


		/// <summary>	Gets the mail id. </summary>
		[SqlName("mail_id", PrimaryKey: true, AutoIncrement: true)]
		public uint MailId { get; private set; }

		/// <summary>	Gets the t. </summary>
		[SqlName("t", ReadOnly: true)]
		public DateTime T { get; private set; }

		/// <summary>	Gets to comp. </summary>
		[SqlName("to_comp")]
		public string ToComp { get; private set; }

		/// <summary>	Gets to mem. </summary>
		[SqlName("to_mem")]
		public int? ToMem { get; private set; }

		/// <summary>	Gets to driver. </summary>
		[SqlName("to_driver")]
		public string ToDriver { get; private set; }

		/// <summary>	Gets to site. </summary>
		[SqlName("to_site")]
		public int? ToSite { get; private set; }

		/// <summary>	Gets the folder. </summary>
		[SqlName("folder")]
		public string Folder { get; private set; }

		/// <summary>	Gets from comp. </summary>
		[SqlName("from_comp")]
		public string FromComp { get; private set; }

		/// <summary>	Gets from mem. </summary>
		[SqlName("from_mem")]
		public int FromMem { get; private set; }

		/// <summary>	Gets from driver. </summary>
		[SqlName("from_driver")]
		public string FromDriver { get; private set; }

		/// <summary>	Gets from name. </summary>
		[SqlName("from_name")]
		public string FromName { get; private set; }

		/// <summary>	Gets the service. </summary>
		[SqlName("service")]
		public string _service { 
			// The service column mapping sits on this string wrapper rather than on Service, so
			// the attribute-built queries carry the description text.
			get { return Service.GetEnumDescription(); } 
			set { Service = (EService)EnumExtension.Parse(typeof(EService), value); }
		}

		/// <summary>
		/// Has no SqlName, so it is filled only by a constructor or by assigning _service.
		/// </summary>
		public EService Service { get; private set; }

		/// <summary>	Gets the subject. </summary>
		[SqlName("subject")]
		public string Subject { get; private set; }

		/// <summary>	Gets the subject token. </summary>
		[SqlName("subject_token")]
		public string SubjectToken { get; private set; }

		/// <summary>	Gets the state. </summary>
		[SqlName("state")]
		public string _state { 
			get { return State.GetEnumDescription(); } 
			set { State = (EState)EnumExtension.Parse(typeof(EState), value); }
		}

		public EState State { get; private set; }

		/// <summary>	Gets the identifier of the text. </summary>
		[SqlName("text_id")]
		public uint? TextId { get; private set; }

		public override string ToString()
		{
			return $"[RtMail MailId='{MailId}' ToComp='{ToComp}' ToMem='{ToMem}' ToDriver='{ToDriver}' ToSite='{ToSite}' Folder='{Folder}' FromComp='{FromComp}' FromMem='{FromMem}' FromDriver='{FromDriver}' FromName='{FromName}' Service='{Service}' Subject='{Subject}' SubjectToken='{SubjectToken}' State='{State}' TextId='{TextId}' ]";
		}

		public string ToString_PrimaryKey()
		{
			return $"[PK MailId='{MailId}' ]";
		}

		/// <summary>
		/// Builds a row not yet stored: MailId stays 0 and T keeps its default, since T is marked
		/// ReadOnly and only set when a row is read back.
		/// </summary>
		public RtMail(string toComp, int? toMem, string toDriver, int? toSite, string folder, string fromComp, int fromMem, string fromDriver, string fromName, EService service, string subject, string subjectToken, EState state, uint? textId)
		{
			ToComp = toComp;
			ToMem = toMem;
			ToDriver = toDriver;
			ToSite = toSite;
			Folder = folder;
			FromComp = fromComp;
			FromMem = fromMem;
			FromDriver = fromDriver;
			FromName = fromName;
			Service = service;
			Subject = subject;
			SubjectToken = subjectToken;
			State = state;
			TextId = textId;
		}

		/// <summary>
		/// Used by SelectList; service and state arrive as text and go through _service and _state
		/// so they are parsed into the enums.
		/// </summary>
		private RtMail(uint mailId, DateTime t, string toComp, int? toMem, string toDriver, int? toSite, string folder, string fromComp, int fromMem, string fromDriver, string fromName, string service, string subject, string subjectToken, string state, uint? textId)
		{
			MailId = mailId;
			T = t;
			ToComp = toComp;
			ToMem = toMem;
			ToDriver = toDriver;
			ToSite = toSite;
			Folder = folder;
			FromComp = fromComp;
			FromMem = fromMem;
			FromDriver = fromDriver;
			FromName = fromName;
			_service = service;
			Subject = subject;
			SubjectToken = subjectToken;
			_state = state;
			TextId = textId;
		}

		/// <summary>
		/// Runs the attribute-built update and hands back its text to the caller.
		/// </summary>
		public string Update(Sql sql)
		{
			var q = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(q);
			return q;
		}

		public string Insert(Sql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		public string Insert(Sql sql, SqlAtt.EInsertOption insertOption)
		{
			var q = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(q);
			// Reads the id from the same sql object that ran the insert, so the insert and this
			// read must share that connection.
			this.MailId = (UInt32) sql.LastInsertID;
			return q;
		}

		static public RtMail Select(Sql sql, UInt32 mailId)
		{
			// Reuses SelectList with a one-key filter; the first match is returned, or null when
			// no row matches.
			var q = $"mail_id = {SqlBase.esc(mailId)}";
			var recs = SelectList(sql, q);
			if (recs.Count == 0) return null;
			return recs[0];
		}

		static public List<RtMail> SelectList(Sql sql, string where = null)
		{
			var result = new List<RtMail>();
			// Column order must match the private constructor's parameters, because SelectList
			// reads each value by index.
			var q = "SELECT mail_id, t, to_comp, to_mem, to_driver, to_site, folder, from_comp, from_mem, from_driver, from_name, service, subject, subject_token, state, text_id FROM rt_mail";
			if (!string.IsNullOrEmpty(where))
				q += $" WHERE {where}";
			int fc = 0;
			using (var r = sql.Exec(q))
			{
				while (r.Read())
				{
					// Resets the index for each row so every record starts reading at column 0.
					fc = 0;
					// The N readers are used for the nullable columns to_mem, to_driver, to_site
					// and text_id; the rest use plain reads.
					var rec = new RtMail(
						r.GetUInt32(fc++) // mail_id
						, r.GetDateTime(fc++) // t
						, r.GetString(fc++) // to_comp
						, r.GetInt32N(fc++) // to_mem
						, r.GetStringN(fc++) // to_driver
						, r.GetInt32N(fc++) // to_site
						, r.GetString(fc++) // folder
						, r.GetString(fc++) // from_comp
						, r.GetInt32(fc++) // from_mem
						, r.GetString(fc++) // from_driver
						, r.GetString(fc++) // from_name
						, r.GetString(fc++) // service
						, r.GetString(fc++) // subject
						, r.GetString(fc++) // subject_token
						, r.GetString(fc++) // state
						, r.GetUInt32N(fc++) // text_id
						);
					result.Add(rec);
				}
			}
			return result;
		}

		public static void BulkInsert(Sql sql, IEnumerable<RtMail> items, bool includePrimaryKey = false
		                              , SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
			if (items == null || items.Count() == 0)
				return;

			StringBuilder sb = new StringBuilder();
			foreach (var item in items)
			{
				// The first item of each batch writes the insert header; later items are joined
				// with ", ", giving one multi-row insert per batch.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// 1047552 is 1048576 minus 1024. The check comes after a row is appended, so a
				// batch can end up one row past this size before it is sent and the builder is
				// emptied.
				if (sb.Length > 1047552) // under 1M (it's unclear what really the limit is)
				{
					sql.ExecNon(sb);
					sb.Length = 0;   // reset builder
				}
			}

			// Sends the last partial batch; without this, rows after the final flush would never
			// be written.
			if (sb.Length > 0)
				sql.ExecNon(sb);
		}
	} // class
} // namespace
