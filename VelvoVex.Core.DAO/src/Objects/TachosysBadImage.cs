using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;


namespace VelvoVex.Core.DAO.Objects
{
	/// <summary>
	/// Stores serial numbers and cause of failure for tachograph images.
	/// </summary>
	[SqlName("tachosys_bad_image")]
	public class TachosysBadImage: IDbCrud
	{

		#region Members
		
		/// <summary>
		/// Tachograph serial number.
		/// </summary>
		/// <param name="Text size">16 characters</param>

		[SqlName("serial_number", true, true, false, false, false)]
		public string SerialNumber { get; private set; }

		/// <summary>
		/// Date/time added to list of bad tachographs.
		/// </summary>
		/// <param name="Text size">6 characters</param>

		[SqlName("t", false, true, false, true, false)]
		public DateTime T { get; private set; }

		/// <summary>
		/// The model of tachograph.
		/// </summary>
		/// <param name="Text size">32 characters</param>

		[SqlName("entity_name")]
		public string EntityName { get; private set; }

		/// <summary>
		/// The cause of file failure for the tachograph.
		/// </summary>
		/// <param name="Text size">16 characters</param>

		[SqlName("bad_reason")]
		public string _badReason { get { return EnumExtension.GetEnumDescription(BadReason); } set { BadReason = (EBadReason)EnumExtension.Parse(typeof(EBadReason), value); } }
		/// For <see cref="TachosysBadImage._badReason">_badReason</see>;
		/// <summary>
		/// Cause of failure, SQL String type is "enum('signature_fail','corrupt')".
		/// </summary>

		public EBadReason BadReason { get; private set; }

		/// <summary>
		/// In case of exception, full text of the exception.
		/// </summary>
		/// <param name="Text size">65535 characters</param>

		[SqlName("exception_string")]
		public string ExceptionString { get; private set; }

		#endregion // Members
		
		
		#region ObjectDescription
		/// <summary>
		///  Textual summary of the row object, think ToString.
		/// </summary>
		/// <remarks>Table tachosys_bad_image:<br />
		/// Stores serial numbers and cause of failure for tachograph images.</remarks>
		[DebuggerStepThrough]
		public override string ToString() { return string.Format("[TachosysBadImage SerialNumber='{0}' EntityName='{1}' BadReason='{2}' ExceptionString='{3}' ]", SerialNumber, EntityName, BadReason, ExceptionString); }

		/// <summary>
		///  Textual representation of primary key for debugging output.
		/// </summary>
		/// <remarks>Table tachosys_bad_image:<br />
		/// Use the <see cref="TachosysBadImage.ToString()" />, only if object in its entirety needs to be dumped:<br />
		///	  table summary description and all (non-null) member values.</remarks>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() { return string.Format("[PK SerialNumber='{0}' ]", SerialNumber); }
		#endregion // ObjectDescription






		#region Constructors

		/// <summary>
		/// Constructor for a complete (de-serialised) row.
		/// Includes all mandatory members.
		///	Use <see cref="TachosysBadImage.Select(ISql, string)" /> for constructing existing objects form the DB.
		/// </summary>
		[DebuggerStepThrough]
		public TachosysBadImage(string serialNumber, string entityName, EBadReason badReason, string exceptionString)
		{
			// T is not set here, so it keeps default(DateTime) until the row is read back through
			// SelectList.
			SerialNumber = serialNumber;
			EntityName = entityName;
			BadReason = badReason;
			ExceptionString = exceptionString;
		}

		/// <summary>
		///  Convenience constructor while constructing an object from DB.
		/// </summary>
		[DebuggerStepThrough]
		private TachosysBadImage(string serialNumber, DateTime t, string entityName, string badReason, string exceptionString)
		{
			SerialNumber = serialNumber;
			T = t;
			EntityName = entityName;
			// Assigning through _badReason turns the column text into BadReason. The text must be
			// one of the Description values on EBadReason so that the getter writes the same text
			// back.
			_badReason = badReason;
			ExceptionString = exceptionString;
		}

		#endregion // Constructors




		#region DB Access Methods

		/// <summary>
		/// Update a row in DB.
		/// </summary>
		[DebuggerStepThrough]
		public string /*Query*/ Update(ISql sql)
		{
			// The UPDATE statement is built from the SqlName attributes on this object's
			// properties. The returned string is exactly what was executed.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}
		/// <summary>
		/// Create a row in the DB.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql) { return Insert(sql, SqlAtt.EInsertOption.Normal); }
		/// <summary>
		/// Create a row in the DB with <paramref name="insertOption"/>.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// The primary key is included because serial_number comes from the caller, not from
			// the database.
			string query = SqlAtt.GetInsertQuery(this, true, insertOption);
			sql.ExecNon(query);
			return query;
		}



		/// <summary>
		/// Constructs an object from a typical where clause.
		/// </summary>
		/// <returns>Null if not found, otherwise the first row returned.</returns>
		[DebuggerStepThrough]
		public static TachosysBadImage Select(ISql sql, string serialNumber)
		{
			// The serial number goes through sql.Esc before it is joined into the WHERE text.
			string where = "serial_number = " + sql.Esc(serialNumber);
			List<TachosysBadImage> items = SelectList(sql, where);
			if (items.Count == 0)
			{
				return null;
			}
			// serial_number is the primary key, so at most one row is expected. Any further rows
			// are ignored.
			return items[0];
		}
		/// <summary>
		/// Select a list of objects with standard where clause.
		/// </summary>
		[DebuggerStepThrough]
		public static List<TachosysBadImage> SelectList(ISql sql, string where = null)
		{
			List<TachosysBadImage> items = new List<TachosysBadImage>();
			// The column order must match the parameter order of the private constructor, because
			// each value is read by position.
			string sqlStr = "SELECT serial_number, t, entity_name, bad_reason, exception_string FROM tachosys_bad_image";
			// Additional criteria.
			if (!string.IsNullOrEmpty(where))
				sqlStr += " WHERE " + where;

			int i = 0;
			// Query the database
			using (IRtMySqlDataReader sdr = sql.Exec(sqlStr))
			{
				while (sdr.Read())
				{
					// Each row's ordinals must start again at column 0.
					i = 0; // Reset before each row.

					// Every column is read with GetString or GetDateTime, the variants without the
					// N suffix.
					TachosysBadImage item = new TachosysBadImage(
						sdr.GetString(i++),
						sdr.GetDateTime(i++),
						sdr.GetString(i++),
						sdr.GetString(i++),
						sdr.GetString(i++)
						);
					items.Add(item);
				}
			}

			return items;
		}
		#endregion // DB Access Methods




		#region Bulk operations

		/// <summary>
		/// Faster bulk insert.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TachosysBadImage> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			// No items, nothing to insert.
			if (items == null || items.Count() == 0)
				return;

			// A single INSERT statement is built up here: one header followed by comma-separated
			// rows.
			StringBuilder sb = new StringBuilder();
			foreach (TachosysBadImage item in items)
			{
				string row = SqlAtt.GetInsertRow(item, includePrimaryKey);
				// Send what is buffered first if this row would take the statement past the packet limit.
				if (sb.Length > 0 && sb.Length + 2 + row.Length > 1023 * 1024)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
				// An empty builder means a new statement, so the first row after a flush gets a
				// fresh header.
				if (sb.Length == 0)
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					sb.Append(", ");
				sb.Append(row);

				// Packet size, make sure it's not > max_allowed_packet, which is 1048576 by default.
				if (sb.Length > 1023 * 1024)
				{
					// The flush happens once the text passes 1023 * 1024 = 1047552 characters. Only a
					// single row longer than that can still take a statement past it.
					sql.ExecNon(sb);
					// Clearing the builder makes the next item start a new INSERT header.
					sb.Length = 0;
				}
			}

			// Remainders after loop ends.
			if (sb.Length > 0)
			{
				// This sends the rows left after the last flush. It is skipped when the final item
				// happened to trigger a flush.
				sql.ExecNon(sb);
			}
		}
		#endregion // Bulk operations

		/// <summary>
		/// The member names differ from the stored text. The Description attribute holds the exact
		/// value of the SQL enum.
		/// </summary>
		public enum EBadReason
		{
			[Description("signature_fail")]
			signatureFail, //!< signature_fail
			[Description("corrupt")]
			corrupt, //!< corrupt
		}
	}

} // namespace
