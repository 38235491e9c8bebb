/*
 * Maps rows of tg_duty_audit, which are keyed by orig_duty_rec_id. It follows the same shape as
 * the other row classes: SelectList feeds a full constructor in SELECT column order, Select
 * fetches one key, and Update and Insert run statements built by SqlAtt and return their text.
 * audit_type is stored as its Description text and exposed as EAuditType through a bridge
 * property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {

	[SqlName("tg_duty_audit", false, true, false, false, false)]
	public class TgDutyAudit
	{
		/// <summary>
		/// The @ prefix only escapes the identifier; the member is named add, and its stored text
		/// is "add".
		/// </summary>
		public enum EAuditType
		{
			[Description("add")] @add,
			[Description("del")] del
		}

		[SqlName("orig_duty_rec_id", true, true, false, false, false)]
		public int OrigDutyRecId { get; private set; }

		[SqlName("curr_duty_rec_id", false, true, false, false, false)]
		public int CurrDutyRecId { get; private set; }

		/// <summary>
		/// Parses "add" or "del" from the column into AuditType. A default-constructed instance
		/// reports "add", because add is the zero member.
		/// </summary>
		[SqlName("audit_type", false, true, false, false, false)]
		public string _auditType
		{
			get { return AuditType.GetEnumDescription(); }

			set { AuditType = (EAuditType)EnumExtension.Parse(typeof(EAuditType), value); }
		}

		public EAuditType AuditType { get; private set; }

		[SqlName("mem_code", false, true, false, false, false)]
		public int MemCode { get; private set; }

		[SqlName("duty_start", false, true, false, false, false)]
		public DateTime DutyStart { get; private set; }

		[SqlName("duty_end", false, true, false, false, false)]
		public DateTime DutyEnd { get; private set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; private set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }

		[SqlName("delete_duty_rec", false, true, false, false, false)]
		public int? DeleteDutyRec { get; private set; }


		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TgDutyAudit OrigDutyRecId='{OrigDutyRecId}' CurrDutyRecId='{CurrDutyRecId}' AuditType='{AuditType}' MemCode='{MemCode}' DutyStart='{DutyStart.MyDt()}' DutyEnd='{DutyEnd.MyDt()}' CompCode='{CompCode}' DeleteDutyRec='{DeleteDutyRec}' ]";
		}


		/// <summary>
		/// Leaves every property at its default, so AuditType is add, DeleteDutyRec is null and the
		/// dates are DateTime.MinValue.
		/// </summary>
		public TgDutyAudit()
		{
		}


		/// <summary>
		/// The parameter order matches the SELECT list in SelectList. auditType arrives as text and
		/// is parsed through _auditType.
		/// </summary>
		public TgDutyAudit(int origDutyRecId, int currDutyRecId, string auditType, int memCode, DateTime dutyStart, DateTime dutyEnd, string compCode, DateTime created, int? deleteDutyRec)
		{
			OrigDutyRecId = origDutyRecId;
			CurrDutyRecId = currDutyRecId;
			_auditType = auditType;
			MemCode = memCode;
			DutyStart = dutyStart;
			DutyEnd = dutyEnd;
			CompCode = compCode;
			Created = created;
			DeleteDutyRec = deleteDutyRec;
		}

		
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			
			sql.ExecNon(query);
			return query;
		}

		
		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.insert);
			
			sql.ExecNon(query);
			return query;
		}

		
		/// <summary>
		/// The key is concatenated directly, so 7 gives "orig_duty_rec_id = 7". Returns the first
		/// row, or null when none matches.
		/// </summary>
		public static TgDutyAudit Select(ISql sql, int origDutyRecId)
		{
			string where = "orig_duty_rec_id = " + origDutyRecId;
			List<TgDutyAudit> list = SelectList(sql, where);
			if (list.Count == 0)
			{
				return null;
			}

			return list[0];
		}


		public static List<TgDutyAudit> SelectList(ISql sql, string where = null)
		{
			var ret = new List<TgDutyAudit>();
			string query = "SELECT orig_duty_rec_id, curr_duty_rec_id, audit_type, mem_code, duty_start, duty_end, comp_code, created, delete_duty_rec FROM tg_duty_audit";
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			
			// Reads nine columns, indices 0 to 8, in the order of the SELECT list. delete_duty_rec
			// is the only nullable one, so it uses GetInt32N.
			int iCol = 0;
			
			using(var dataReader = sql.Exec(query))
			{
				while(dataReader.Read())
				{
					iCol = 0;
					var _record = new TgDutyAudit(
						dataReader.GetInt32(iCol++),
						dataReader.GetInt32(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetInt32(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetInt32N(iCol++)
					);
					ret.Add(_record);
				}
			}
			return ret;
		}
	}
}
