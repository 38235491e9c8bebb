/*
 * Maps rows of vt_comp_profile_audit, each holding a kind of change (insert, update or delete)
 * together with comp_code and profile_name values. New entries are built with the public
 * constructor and written with Insert, which takes the generated audit_id from ISql.LastInsertID.
 * Select and SelectList read rows back through the private constructor. The kind of change is held
 * as the EAuditDml enum and is converted to and from column text through the _auditDml property.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital;

namespace VelvoVex.Core.DAO.Objects
{
	//================================================================================
	//==== Extension Method Definitions
	//================================================================================
	public static class VtCompProfileAudit_Extensions
	{
		/// <summary>
		/// Returns "Hello from " followed by the key text from ToString_PrimaryKey.
		/// </summary>
		public static String TestHello(this VtCompProfileAudit obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}

	//================================================================================
	//==== Class Definition
	//================================================================================
	[SqlName("vt_comp_profile_audit", false, true, false, false, false)]
	public class VtCompProfileAudit : IDbCrud
	{
		//Constants
		public enum EAuditDml
		{
			/// <summary>
			/// Each member's Description is the same as its name. _auditDml converts between these
			/// members and the audit_dml text.
			/// </summary>
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}

		//PD
		[SqlName("audit_id", true, true, false, false, true)]
		public Int32 AuditId { get; private set; }

		[SqlName("audit_t", false, true, false, true, false)]
		public DateTime AuditT { get; private set; }

		/// <summary>
		/// _auditDml is the column-mapped form of AuditDml. Its getter converts the enum with
		/// GetEnumDescription, and its setter parses column text back into EAuditDml with
		/// EnumExtension.Parse.
		/// </summary>
		[SqlName("audit_dml", false, true, false, false, false)]
		public String _auditDml
		{
			get
			{
				return AuditDml.GetEnumDescription();
			}
			set
			{
				AuditDml = (EAuditDml)VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EAuditDml), value);
			}
		}
		public EAuditDml AuditDml { get; private set; }

		[SqlName("comp_code", false, true, false, false, false)]
		public String CompCode { get; private set; }

		[SqlName("profile_name", false, true, false, false, false)]
		public String ProfileName { get; set; }

		//ToString
		[DebuggerStepThrough]
		public override String ToString()
		{
			return $"[VtCompProfileAudit AuditId='{AuditId}' AuditDml='{AuditDml}' CompCode='{CompCode}' ProfileName='{ProfileName}' ]";
		}

		[DebuggerStepThrough]
		public String ToString_PrimaryKey()
		{
			return $"[PK AuditId='{AuditId}' ]";
		}

		//Audit CTOR
		[DebuggerStepThrough]
		public VtCompProfileAudit(EAuditDml auditDml,
			String compCode, String profileName)
		{
			// AuditId and AuditT are not set here. Insert fills AuditId, and AuditT stays
			// default(DateTime) until the row is read back.
			AuditDml = auditDml;
			CompCode = compCode;
			ProfileName = profileName;
		}
		//CTOR
		[DebuggerStepThrough]
		private VtCompProfileAudit(Int32 auditId, DateTime auditT, String auditDml,
			String compCode, String profileName)
		{
			AuditId = auditId;
			AuditT = auditT;
			_auditDml = auditDml;
			CompCode = compCode;
			ProfileName = profileName;
		}


		//Update
		[DebuggerStepThrough]
		public String Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		//Insert
		[DebuggerStepThrough]
		public String Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.INSERT);
		}
		//Insert (insert option)
		[DebuggerStepThrough]
		public String Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The second argument is false, and the new audit_id is copied from LastInsertID right
			// after the insert, cast to Int32.
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			AuditId = (Int32)sql.LastInsertID;
			return query;
		}

		//Select
		[DebuggerStepThrough]
		public static VtCompProfileAudit? Select(ISql sql, Int32 auditId)
		{
			String where = "audit_id = " + sql.Esc(auditId);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		//SelectList
		[DebuggerStepThrough]
		public static List<VtCompProfileAudit> SelectList(ISql sql, String where = null)
		{
			var list = new List<VtCompProfileAudit>();

			String query = "SELECT audit_id, audit_t, audit_dml, comp_code, profile_name FROM vt_comp_profile_audit";
			if (!String.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}

			Int32 cnt = 0;
			using (var dr = sql.Exec(query))
			{
				while (dr.Read())
				{
					cnt = 0;
					// Positions 0 to 4 follow the SELECT column order. audit_dml arrives as a
					// string and reaches AuditDml only through the _auditDml setter called by the
					// constructor.
					var o = new VtCompProfileAudit(
						dr.GetInt32(cnt++),
						dr.GetDateTime(cnt++),
						dr.GetString(cnt++),
						dr.GetString(cnt++),
						dr.GetString(cnt++)
					);
					list.Add(o);
				}
			}

			return list;
		}

		//BulkInsert
		[DebuggerStepThrough]
		public static void BulkInsert(
			ISql sql, IEnumerable<VtCompProfileAudit> items,
			Boolean includePrimaryKey = false,
			SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
		{
			// includePrimaryKey defaults to false, the same value Insert passes for this class.
			// Null or empty input returns without any SQL.
			if (items == null || items.Count() == 0) return;

			var sb = new StringBuilder();

			foreach (var o in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(o, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(o, includePrimaryKey));

				// Once the buffer passes 1047552 characters it is executed and cleared. The next
				// item then begins a new INSERT with its own header, and the final partial batch
				// is sent after the loop.
				if (sb.Length > 1047552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			if (sb.Length > 0)
				sql.ExecNon(sb);
		}
	}
}
