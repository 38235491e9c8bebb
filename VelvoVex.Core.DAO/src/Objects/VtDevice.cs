/*
 * Maps rows of vt_device, each with an auto-numbered id, a uuid and a login value, plus optional
 * company, model, platform, OS version and app version text. An object built by the public
 * constructor has no id until Insert copies it from ISql.LastInsertID. Select finds a row by id or
 * by uuid; both go through SelectList, which reads columns by position into the private
 * constructor. Update, Insert and BulkInsert pass the object to SqlAtt for the SQL text and
 * execute it through ISql.
 */
using System;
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
	public static class VtDevice_Extensions
	{
		/// <summary>
		/// Returns "Hello from " followed by the key text from ToString_PrimaryKey.
		/// </summary>
		public static String TestHello(this VtDevice obj)
		{
			return "Hello from " + obj.ToString_PrimaryKey();
		}
	}

	//================================================================================
	//==== Class Definition
	//================================================================================
	/// <summary>
	/// vt_device テーブル<br></br>
	/// スマートフォン端末管理
	/// </summary>
	[SqlName("vt_device", false, true, false, false, false)]
	public class VtDevice : IDbCrud
	{
		//PD
		/// <summary>auto</summary>
		[SqlName("id", true, true, false, false, true)]
		public Int32 Id { get; private set; }

		/// <summary>required</summary>
		[SqlName("uuid", false, true, false, false, false)]
		public String Uuid { get; set; }

		/// <summary>optional</summary>
		[SqlName("comp_code", false, true, false, false, false)]
		public String CompCode { get; set; }

		/// <summary>optional</summary>
		[SqlName("device_model", false, true, false, false, false)]
		public String DeviceModel { get; set; }

		/// <summary>optional</summary>
		[SqlName("device_platform", false, true, false, false, false)]
		public String DevicePlatform { get; set; }

		/// <summary>optional</summary>
		[SqlName("os_version", false, true, false, false, false)]
		public String OsVersion { get; set; }

		/// <summary>optional</summary>
		[SqlName("app_version", false, true, false, false, false)]
		public String AppVersion { get; set; }

		/// <summary>required</summary>
		[SqlName("login", false, true, false, false, false)]
		public String Login { get; set; }

		/// <summary>auto</summary>
		[SqlName("updated", false, true, false, true, false)]
		public DateTime Updated { get; private set; }

		//ToString
		[DebuggerStepThrough]
		public override String ToString()
		{
			return $"[VtDevice Id='{Id}' Uuid='{Uuid}' CompCode='{CompCode}' DeviceModel='{DeviceModel}' DevicePlatform='{DevicePlatform}' OsVersion='{OsVersion}' AppVersion='{AppVersion}' Login='{Login}' ]";
		}

		[DebuggerStepThrough]
		public String ToString_PrimaryKey()
		{
			return $"[PK Id='{Id}' ]";
		}

		//CTOR
		[DebuggerStepThrough]
		public VtDevice(
			String uuid, String compCode, String deviceModel, String devicePlatform, String osVersion, String appVersion, String login)
		{
			// Id and Updated keep their default values here. Insert or a read-back sets Id, and
			// only a read-back sets Updated.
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
		private VtDevice(
			Int32 id, String uuid, String compCode, String deviceModel, String devicePlatform, String osVersion, String appVersion, String login,
			DateTime updated)
		{
			Id = id;
			Uuid = uuid;
			CompCode = compCode;
			DeviceModel = deviceModel;
			DevicePlatform = devicePlatform;
			OsVersion = osVersion;
			AppVersion = appVersion;
			Login = login;
			Updated = updated;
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
			// The second argument is false. The generated id is then copied into Id, cast to
			// Int32, so ToString_PrimaryKey shows the new key.
			var query = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(query);
			Id = (Int32)sql.LastInsertID;
			return query;
		}

		//Select
		[DebuggerStepThrough]
		public static VtDevice? Select(ISql sql, Int32 id)
		{
			String where = "id = " + sql.Esc(id);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}
		//Select
		[DebuggerStepThrough]
		public static VtDevice? Select(ISql sql, String uuid)
		{
			// uuid is not the key column. If several rows share a uuid, the first row the reader
			// returns is used, and null is returned when none match.
			String where = "uuid = " + sql.Esc(uuid);
			var list = SelectList(sql, where);
			if (list.Count == 0) return null;
			return list[0];
		}

		//SelectList
		[DebuggerStepThrough]
		public static List<VtDevice> SelectList(ISql sql, String where = null)
		{
			var list = new List<VtDevice>();

			// The where text is appended unchanged, so callers must escape values themselves, as
			// both Select overloads do with Esc.
			String query = "SELECT id, uuid, comp_code, device_model, device_platform, os_version, app_version, login, updated FROM vt_device";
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
					// Columns are read in SELECT order. The required uuid and login use GetString,
					// and the five optional columns use GetStringN; id comes first and updated
					// last.
					var o = new VtDevice(
						dr.GetInt32(cnt++),
						dr.GetString(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
						dr.GetStringN(cnt++),
						dr.GetString(cnt++),
						dr.GetDateTime(cnt++)
					);
					list.Add(o);
				}
			}

			return list;
		}

		//BulkInsert
		[DebuggerStepThrough]
		public static void BulkInsert(
			ISql sql, IEnumerable<VtDevice> items,
			Boolean includePrimaryKey = false,
			SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.INSERT)
		{
			// includePrimaryKey defaults to false, the same value Insert passes. Null or empty
			// input returns without any SQL.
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

				// Past 1047552 characters the buffered INSERT is executed and cleared, so the next
				// device starts a new statement with its own header. A batch can exceed the limit
				// by the length of its last row.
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
