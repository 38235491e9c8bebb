/*
 * Maps rows of vt_device_audit, each pairing a kind of change (EAuditDml) with a copy of a
 * vt_device row: its id, uuid, optional text fields and login. The public constructor takes the
 * change kind and the device values. Insert writes the row and copies the generated audit_id from
 * ISql.LastInsertID. Select and SelectList read rows back through the private constructor, which
 * parses the audit_dml text through _auditDml. Every property except _auditDml has a private
 * setter, so the copied device values stay as they were when the object was built.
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
	public static class VtDeviceAudit_Extensions
	{
		/// <summary>
		/// Returns "Hello from " followed by the audit key text from ToString_PrimaryKey.
		/// </summary>
		public static String TestHello(this VtDeviceAudit obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}

	//================================================================================
	//==== Class Definition
	//================================================================================
	/// <summary>
	/// vt_device_audit テーブル<br></br>
	/// スマートフォン端末管理の監査テーブル
	/// </summary>
	[SqlName("vt_device_audit", false, true, false, false, false)]
	public class VtDeviceAudit : IDbCrud
	{
		//Constants
		public enum EAuditDml
		{
			/// <summary>
			/// Each member's Description is the same as its name. _auditDml is how these values
			/// move to and from the audit_dml column.
			/// </summary>
			[Description("insert")]
			insert,
			[Description("update")]
			update,
			[Description("delete")]
			delete,
		}

		//PD
		/// <summary>auto</summary>
		[SqlName("audit_id", true, true, false, false, true)]
		public Int32 AuditId { get; private set; }

		/// <summary>auto</summary>
		[SqlName("audit_t", false, true, false, true, false)]
		public DateTime AuditT { get; private set; }

		/// <summary>required</summary>
		[SqlName("audit_dml", false, true, false, false, false)]
		public String _auditDml
		{
			// The getter converts AuditDml with GetEnumDescription, and the setter parses column
			// text back into the enum with EnumExtension.Parse. The private constructor assigns
			// through this setter.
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

		/// <summary>required</summary>
		[SqlName("id", false, true, false, false, false)]
		public Int32 Id { get; private set; }

		/// <summary>required</summary>
		[SqlName("uuid", false, true, false, false, false)]
		public String Uuid { get; private set; }

		/// <summary>optional</summary>
		[SqlName("comp_code", false, true, false, false, false)]
		public String CompCode { get; private set; }

		/// <summary>optional</summary>
		[SqlName("device_model", false, true, false, false, false)]
		public String DeviceModel { get; private set; }

		/// <summary>optional</summary>
		[SqlName("device_platform", false, true, false, false, false)]
		public String DevicePlatform { get; private set; }

		/// <summary>optional</summary>
		[SqlName("os_version", false, true, false, false, false)]
		public String OsVersion { get; private set; }

		/// <summary>optional</summary>
		[SqlName("app_version", false, true, false, false, false)]
		public String AppVersion { get; private set; }

		/// <summary>required</summary>
		[SqlName("login", false, true, false, false, false)]
		public String Login { get; private set; }

		//ToString
		[DebuggerStepThrough]
		public override String ToString()
		{
			return $"[VtDeviceAudit AuditId='{AuditId}' AuditDml='{AuditDml}' Id='{Id}' Uuid='{Uuid}' CompCode='{CompCode}' DeviceModel='{DeviceModel}' DevicePlatform='{DevicePlatform}' OsVersion='{OsVersion}' AppVersion='{AppVersion}' Login='{Login}' ]";
		}

		[DebuggerStepThrough]
		public String ToString_PrimaryKey()
		{
			return $"[PK AuditId='{AuditId}' ]";
		}

		//Audit CTOR
		[DebuggerStepThrough]
		public VtDeviceAudit(EAuditDml auditDml,
			Int32 id, String uuid, String compCode, String deviceModel, String devicePlatform, String osVersion, String appVersion, String login)
		{
			AuditDml = auditDml;
			// id is an ordinary column here; this table's key is audit_id, which stays 0 until
			// Insert sets it.
			Id = id;
			Uuid = uuid;
			CompCode = compCode;
			DeviceModel = deviceModel;
			DevicePlatform = devicePlatform;
			OsVersion = osVersion;
			AppVersion = appVersion;
			Login = login;
		}
		//CTOR
		[DebuggerStepThrough]
		private VtDeviceAudit(Int32 auditId, DateTime auditT, String auditDml,
			Int32 id, String uuid, String compCode, String deviceModel, String devicePlatform, String osVersion, String appVersion, String login)
		{
			AuditId = auditId;
			AuditT = auditT;
			_auditDml = auditDml;
			Id = id;
			Uuid = uuid;
			CompCode = compCode;
			DeviceModel = deviceModel;
			DevicePlatform = devicePlatform;
			OsVersion = osVersion;
			AppVersion = appVersion;
			Login = login;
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
			// The second argument is false, and the generated audit_id is copied from LastInsertID
			// after the insert, cast to Int32. AuditT is not refreshed.
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			AuditId = (Int32)sql.LastInsertID;
			return query;
		}

		//Select
		[DebuggerStepThrough]
		public static VtDeviceAudit? Select(ISql sql, Int32 auditId)
		{
			String where = "audit_id = " + sql.Esc(auditId);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		//SelectList
		[DebuggerStepThrough]
		public static List<VtDeviceAudit> SelectList(ISql sql, String where = null)
		{
			var list = new List<VtDeviceAudit>();

			// The column order must match the private constructor's parameters. The audit columns
			// come first, then the vt_device columns in their own table's order, without updated.
			String query = "SELECT audit_id, audit_t, audit_dml, id, uuid, comp_code, device_model, device_platform, os_version, app_version, login FROM vt_device_audit";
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
					// Optional device columns use GetStringN, and the required uuid and login use
					// GetString. cnt restarts at 0 for each row.
					var o = new VtDeviceAudit(
						dr.GetInt32(cnt++),
						dr.GetDateTime(cnt++),
						dr.GetString(cnt++),
						dr.GetInt32(cnt++),
						dr.GetString(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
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
			ISql sql, IEnumerable<VtDeviceAudit> items,
			Boolean includePrimaryKey = false,
			SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
		{
			// includePrimaryKey defaults to false, the same value Insert passes. The sequence is
			// enumerated once by Count() and again by the loop.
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

				// Once the buffer passes 1047552 characters it is executed and cleared, and the
				// next item writes a fresh header. Whatever remains after the loop is sent as the
				// last batch.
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
