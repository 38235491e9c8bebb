/*
 * Maps rows of tg_duty_agency_source, which are keyed by mem_code and t_start together. The class
 * implements IDbCrud with the same Update, Insert, Select and SelectList shape as the other row
 * classes, plus a batched BulkInsert. New records come from the public constructor, which takes
 * the enums directly. SelectList uses the private constructor, which takes the stored strings and
 * the two timestamps. Both enum columns are stored as Description text through bridge properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects {

	[SqlName("tg_duty_agency_source", false, true, false, false, false)]
	public class TgDutyAgencySource : IDbCrud
	{
		public enum EAuthor
		{
			[Description("client")] client,
			[Description("php")] php
		}

		public enum EOriginalType
		{
			[Description("card")] card,
			[Description("chart")] chart,
			[Description("user")] user,
			[Description("unknown")] unknown
		}

		/// <summary>
		/// MemCode and TStart are the only columns with true as the second SqlName argument. They
		/// are the pair Select filters on and ToString_PrimaryKey prints.
		/// </summary>
		[SqlName("mem_code", true, true, false, false, false)]
		public int MemCode { get; private set; }

		[SqlName("t_start", true, true, false, false, false)]
		public DateTime TStart { get; private set; }

		[SqlName("agency", false, true, false, false, false)]
		public uint? Agency { get; private set; }

		/// <summary>
		/// The setter parses the stored text into Author, so "php" becomes EAuthor.php. The getter
		/// returns the Description text.
		/// </summary>
		[SqlName("author", false, true, false, false, false)]
		public string _author
		{
			get { return Author.GetEnumDescription(); }

			set { Author = (EAuthor)EnumExtension.Parse(typeof(EAuthor), value); }
		}

		public EAuthor Author { get; private set; }

		[SqlName("last_update", false, true, false, true, false)]
		public DateTime LastUpdate { get; private set; }

		[SqlName("original_id", false, true, false, false, false)]
		public long? OriginalId { get; private set; }

		[SqlName("original_type", false, true, false, false, false)]
		public string _originalType
		{
			get { return OriginalType.GetEnumDescription(); }

			set { OriginalType = (EOriginalType)EnumExtension.Parse(typeof(EOriginalType), value); }
		}

		public EOriginalType OriginalType { get; private set; }

		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }


		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TgDutyAgencySource MemCode='{MemCode}' TStart='{TStart.MyDt()}' Agency='{Agency}' Author='{Author}' OriginalId='{OriginalId}' OriginalType='{OriginalType}' ]";
		}

		
		[DebuggerStepThrough]
		public string ToString_PrimaryKey()
		{
			return $"[PK MemCode='{MemCode}' TStart='{TStart.MyDt()}' ]";
		}


		/// <summary>
		/// LastUpdate and Created are not parameters here, so on a record built this way they stay
		/// at DateTime.MinValue.
		/// </summary>
		[DebuggerStepThrough]
		public TgDutyAgencySource(int memCode, DateTime tStart, uint? agency, EAuthor author, long? originalId, EOriginalType originalType)
		{
			MemCode = memCode;
			TStart = tStart;
			Agency = agency;
			Author = author;
			OriginalId = originalId;
			OriginalType = originalType;
		}


		/// <summary>
		/// Only SelectList calls this constructor. author and originalType arrive as text and are
		/// parsed through the bridge properties.
		/// </summary>
		[DebuggerStepThrough]
		private TgDutyAgencySource(int memCode, DateTime tStart, uint? agency, string author, DateTime lastUpdate, long? originalId, string originalType, DateTime created)
		{
			MemCode = memCode;
			TStart = tStart;
			Agency = agency;
			_author = author;
			LastUpdate = lastUpdate;
			OriginalId = originalId;
			_originalType = originalType;
			Created = created;
		}

		
		[DebuggerStepThrough]
		public string Update(ISql sql)
		{
			var query = SqlAtt.GetUpdateQuery(this);
			
			sql.ExecNon(query);
			return query;
		}

		
		[DebuggerStepThrough]
		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.insert);
		}

		
		/// <summary>
		/// This overload lets the caller choose the insert mode; the single-argument Insert
		/// delegates here with plain insert.
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{			
			var query = SqlAtt.GetInsertQuery(this, true, insertOption);
			
			sql.ExecNon(query);
			return query;
		}

		
		[DebuggerStepThrough]
		public static TgDutyAgencySource Select(ISql sql, int memCode, DateTime tStart)
		{
			// Both key values pass through sql.Esc before being concatenated into the filter.
			string where = "mem_code = " + sql.Esc(memCode) + " AND t_start = " + sql.Esc(tStart);
			List<TgDutyAgencySource> list = SelectList(sql, where);
			if (list.Count == 0)
			{
				return null;
			}

			return list[0];
		}

		
		[DebuggerStepThrough]
		public static List<TgDutyAgencySource> SelectList(ISql sql, string where = null)
		{
			var ret = new List<TgDutyAgencySource>();
			string query = "SELECT mem_code, t_start, agency, author, last_update, original_id, original_type, created FROM tg_duty_agency_source";
			if (!string.IsNullOrEmpty(where))
			{
				query += " WHERE " + where;
			}
			
			int iCol = 0;
			
			using(var dataReader = sql.Exec(query))
			{
				while(dataReader.Read())
				{
					iCol = 0;
					var _record = new TgDutyAgencySource(
						dataReader.GetInt32(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetUInt32N(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetDateTime(iCol++),
						dataReader.GetInt64N(iCol++),
						dataReader.GetString(iCol++),
						dataReader.GetDateTime(iCol++)
					);
					ret.Add(_record);
				}
			}
			return ret;
		}


		/// <summary>
		/// Builds multi-row INSERT statements. The first item in each batch adds the header from
		/// GetInsertHeader, and every item then adds a row from GetInsertRow, separated by ", ".
		/// includePrimaryKey goes to both calls so the header's columns and the rows' values line
		/// up.
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgDutyAgencySource> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// Null or empty input returns without touching the database. Count() walks the
			// sequence once here, and foreach walks it again.
			if (items == null || items.Count() == 0)
			{
				return;
			}

			var sb = new StringBuilder();

			foreach (var item in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

				// The size check runs after a row is appended, so a batch is sent once it passes
				// 1047552 characters and can exceed that length by one row. Resetting Length to
				// zero makes the next item start a fresh header.
				if (sb.Length > 1047552)
				{
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			// Sends the rows left over. If the last flush happened on the final item, the builder
			// is empty and nothing more runs.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}			
		}

	}
}
