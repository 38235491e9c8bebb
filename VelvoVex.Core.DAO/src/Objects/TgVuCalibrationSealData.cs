/*
 * Maps rows of the tg_vu_calibration_seal_data table to objects and reads and writes them through
 * an ISql connection. SelectList reads six columns in order and passes them to the private
 * constructor. The public constructor builds an unsaved row whose Id is filled in by Insert.
 * Insert, Update and BulkInsert pass the object to SqlAtt to build their SQL.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Diagnostics;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{

	/// <summary>
	/// [table:tg_vu_calibration_seal_data]
	/// </summary>
	[SqlName("tg_vu_calibration_seal_data", false)]
	public class TgVuCalibrationSealData : IDbCrud
	{



		#region Properties (public)

	

		/// <summary>
		/// [column:id] [primary_key] [auto_increment] { PK }
		/// </summary>
		[SqlName("id", true, true)]
		public ulong Id { get; private set; }


		/// <summary>
		/// [column:calibration_id]
		/// </summary>
		[SqlName("calibration_id")]
		public long CalibrationId { get; private set; }


		/// <summary>
		/// [column:equipment_type]
		/// </summary>
		[SqlName("equipment_type")]
		public byte EquipmentType { get; private set; }


		/// <summary>
		/// [column:manufacture_code] [nullable]
		/// </summary>
		[SqlName("manufacture_code")]
		public string ManufactureCode { get; private set; }


		/// <summary>
		/// [column:seal_id] [nullable]
		/// </summary>
		[SqlName("seal_id")]
		public string SealId { get; private set; }


		/// <summary>
		/// [column:created] [auto_insert] [ro]
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }

		#endregion Properties

		#region ToString

		/// <summary>
		/// Prints Id and the four data columns and leaves out Created.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return string.Format(
				"[TgVuCalibrationSealData Id='{0}' CalibrationId='{1}' EquipmentType='{2}' ManufactureCode='{3}' SealId='{4}' ]",
				Id, CalibrationId, EquipmentType, ManufactureCode, SealId
				);
		}

		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return string.Format(
				"[PK Id='{0}' ]",
				Id
				);
		}

		#endregion ToString

		#region Constructor (internal)

		/// <summary>
		/// constructor for internal use, use Select or Insert from other places
		/// </summary>
		[DebuggerStepThrough]
		public TgVuCalibrationSealData(
			long calibrationId,
			byte equipmentType,
			string manufactureCode,
			string sealId
			)
		{
			// Id stays 0 and Created keeps its default until the row is inserted or read back.
			this.CalibrationId = calibrationId;
			this.EquipmentType = equipmentType;
			this.ManufactureCode = manufactureCode;
			this.SealId = sealId;

		}

		/// <summary>
		/// constructor for internal use, use Select or Insert from other places
		/// </summary>
		[DebuggerStepThrough]
		private TgVuCalibrationSealData(
			ulong id,
			long calibrationId,
			byte equipmentType,
			string manufactureCode,
			string sealId,
			DateTime created
			)
		{
			// Used only by SelectList, with arguments in the column order of its SELECT.
			this.Id = id;
			this.CalibrationId = calibrationId;
			this.EquipmentType = equipmentType;
			this.ManufactureCode = manufactureCode;
			this.SealId = sealId;
			this.Created = created;

		}

		#endregion Constructor (internal)

		#region CRUD (public)

		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			// Builds the UPDATE text from this object, runs it, and returns the executed text.
			var query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		/// <summary>
		/// Performs SQL INSERT.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
			sql.ExecNon(query);
			// LastInsertID is cast to ulong to fit Id. It is read straight after the insert on the
			// same ISql.
			this.Id = (ulong)sql.LastInsertID;
			return query;
		}

		[DebuggerStepThrough]
		public static TgVuCalibrationSealData Select(ISql sql, ulong id)
		{
			// Returns null when no row has this id.
			string where = "id = " + sql.Esc(id);
			var items = SelectList(sql, where);
			if (items.Count == 0) { return null; }
			return items[0];
		}

		[DebuggerStepThrough]
		public static List<TgVuCalibrationSealData> SelectList(ISql sql, string where = null)
		{
			var items = new List<TgVuCalibrationSealData>();
			// This column order must match the private constructor's parameters.
			string query = @"SELECT id, calibration_id, equipment_type, manufacture_code, seal_id, created FROM tg_vu_calibration_seal_data";
			// where goes in verbatim after WHERE; null or empty reads all rows.
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			int idx = 0;
			using (var reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					idx = 0;
					// idx restarts at 0 for each row and the reads run left to right.
					// manufacture_code and seal_id are read with GetStringN.
					var item = new TgVuCalibrationSealData(reader.GetUInt64(idx++), reader.GetInt64(idx++), reader.GetByte(idx++), reader.GetStringN(idx++), reader.GetStringN(idx++), reader.GetDateTime(idx++));
					items.Add(item);
				}
			}
			return items;
		}

		/// <summary>
		/// !!! if auto_increment or unique constraint fails, "CAST(NULL AS UNSIGNED)" will be inserted and it will deadlock the insert!
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuCalibrationSealData> items, bool includePrimaryKey = false)
		{
			// Returns at once on an empty sequence, sending no statement.
			if (items.Count() == 0) { return; }
			var sb = new StringBuilder();
			foreach (var item in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, SqlAtt.EInsertOption.None));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				// Same batching as the calibration table: past 1,047,552 characters the statement
				// runs, and the next row starts a fresh INSERT header.
				if (sb.Length > (1024-1)*1024) // stay below 1 MB per statement
				{
					sqlPar.ExecNon(sb);
					sb.Length = 0;
				}
			}
			if (sb.Length > 0)
			{
				// Sends whatever rows remain after the last flush.
				sqlPar.ExecNon(sb);
			}
		}

		#endregion CRUD (public)

	}
}
