using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

// ignore warnings for the whole page
#pragma warning disable CS0169, CS0414

namespace VelvoVex.Core.DAO.Objects {
	/// <summary>
	/// Auto-generated class for Table: 'tg_vu_spec_cond'
	/// Score = 'valid';
	/// </summary>
	[SqlName("tg_vu_spec_cond")]
	public class TgVuSpecCond : IDbCrud
	{		
		/// <summary>
		/// Column 'id', is the primary key of the Table: 'tg_vu_spec_cond'
		/// Score = 'valid';
		/// </summary>
		[SqlName("id", PrimaryKey: true)]
		public int Id { get; private set; }
		
		/// <summary>
		/// Column 'comp_code'
		/// Score = 'valid';
		/// </summary>
		[SqlName("comp_code")]
		public string CompCode { get; set; }
		
		/// <summary>
		/// Column 'veh_code'
		/// Score = 'valid';
		/// </summary>
		[SqlName("veh_code")]
		public string VehCode { get; set; }
		
		/// <summary>
		/// Column 'entry_time'
		/// Score = 'valid';
		/// </summary>
		[SqlName("entry_time")]
		public System.DateTime EntryTime { get; set; }
		
		/// <summary>
		/// Column 'specific_condition_type'
		/// Score = 'valid';
		/// </summary>
		[SqlName("specific_condition_type")]
		public byte SpecificConditionType { get; set; }
		
		/// <summary>
		/// Column 'orig_id'
		/// Score = 'valid';
		/// </summary>
		[SqlName("orig_id")]
		public ulong? OrigId { get; set; }
		
		/// <summary>
		/// Column 'ignore_rec'
		/// Score = 'valid';
		/// </summary>
		[SqlName("ignore_rec")]
		public bool IgnoreRec { get; set; }
		
		/// <summary>
		/// Column 'created', has default val
		/// Score = 'valid';
		/// </summary>
		[SqlName("created", ReadOnly: true)]
		public System.DateTime Created { get; private set; }
		
		
		/// <summary>
		/// To String.
		/// </summary>
		[DebuggerStepThrough]
		public override string ToString()
		{
			return $"[TgVuSpecCond Id='{Id}' CompCode='{CompCode}' VehCode='{VehCode}' EntryTime='{EntryTime.MyDt()}' SpecificConditionType='{SpecificConditionType}' OrigId='{OrigId}' IgnoreRec='{IgnoreRec}' ]";
		}
		
		/// <summary>
		/// To String Primary Key .
		/// </summary>
		[DebuggerStepThrough]
		public string ToString_PrimaryKey() {
			return $"[PK Id='{Id}' ]";
		}
		/// <summary>
		/// auto generated, only include NOT NULL & Non-Default columns
		/// </summary>
		[DebuggerStepThrough]
		public TgVuSpecCond(string compCode, string vehCode, System.DateTime entryTime, byte specificConditionType, ulong? origId, bool ignoreRec)
		{
			// Id stays 0 until Insert; Created has a private setter and is only filled from a row
			// read back.
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.EntryTime = entryTime;
			this.SpecificConditionType = specificConditionType;
			this.OrigId = origId;
			this.IgnoreRec = ignoreRec;
		} // eof ctor
		
		/// <summary>
		/// for the static Select to be able to populate all fields.
		/// </summary>
		[DebuggerStepThrough]
		private TgVuSpecCond(int id, string compCode, string vehCode, System.DateTime entryTime, byte specificConditionType, ulong? origId, bool ignoreRec, System.DateTime created)
		{
			this.Id = id;
			this.CompCode = compCode;
			this.VehCode = vehCode;
			this.EntryTime = entryTime;
			this.SpecificConditionType = specificConditionType;
			this.OrigId = origId;
			this.IgnoreRec = ignoreRec;
			this.Created = created;
		} // eof ctor
		
		/// <summary>
		/// Compile and execute an update query for this record based on its primary key.
		/// </summary>
		[DebuggerStepThrough]
		public string Update(ISql sql) {
			// The update is keyed on Id, so the instance must have been selected or already
			// inserted.
			string query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		} // eof Update
		
		/// <summary>
		/// Insert (by default) ignores values that have their default values set...
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql) {
			return Insert(sql, SqlAtt.EInsertOption.insert);
		}
		
		/// <summary>
		/// Insert (by default) ignores values that have their default values set...
		/// </summary>
		[DebuggerStepThrough]
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption) {
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			// LastInsertID has to be read right after this statement on the same ISql to get this
			// row's key.
			sql.ExecNon(query);
			// as the primary key is retreived at insert time, set it back on this instance.
			Id = (int)sql.LastInsertID;
			return query;
		} // eof Insert
		
		/// <summary>
		/// Static select for the TgVuSpecCond Class for Table `tg_vu_spec_cond`
		/// </summary>
		[DebuggerStepThrough]
		public static TgVuSpecCond Select(ISql sql, int id)
		{
			// An unqualified column name is enough here because SelectList adds no join.
			string where = "id = " + sql.Esc(id);
			var res = SelectList(sql, where);
			if(res.Count == 0) {
				return null;
			}
			return res[0];
		} // eof Select pk
		
		/// <summary>
		/// Static select for the TgVuSpecCond Class for Table `tg_vu_spec_cond`
		/// </summary>
		[DebuggerStepThrough]
		public static List<TgVuSpecCond> SelectList(ISql sql, string where = null)
		{
			List<TgVuSpecCond> items = new List<TgVuSpecCond>();
			// Column order must match the order of the reader calls below, since each call takes
			// the next ordinal.
			string query = "SELECT id, comp_code, veh_code, entry_time, specific_condition_type, orig_id, ignore_rec, created FROM tg_vu_spec_cond";
			
			// add the where if we have one.
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			int colNo = 0;
			using(var dr = sql.Exec(query)) {
				while(dr.Read()) {
					// the TgVuSpecCond constructor takes care of its own var mappings.
					colNo = 0;
					TgVuSpecCond rec = new TgVuSpecCond(
		          dr.GetInt32(colNo++),
		          dr.GetString(colNo++),
		          dr.GetString(colNo++),
		          dr.GetDateTime(colNo++),
		          dr.GetByte(colNo++),
		          dr.GetUInt64N(colNo++),
		          dr.GetBoolean(colNo++),
		          dr.GetDateTime(colNo++)
					);
					items.Add(rec);
				} // eof while
			} // eof using
			return items;
		} // elof select
		
		/// <summary>
		/// SqlBulkInsert - for bulk uploading objects
		/// </summary>
		[DebuggerStepThrough]
		public static void BulkInsert(ISql sql, IEnumerable<TgVuSpecCond> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
		{
			// Count() enumerates the sequence once before the loop enumerates it again.
			if(items == null || items.Count() == 0) {
				return;
			}
			
			// rows are sent in blocks of just under 1 MB per statement
			StringBuilder sb = new StringBuilder();
			
			foreach(TgVuSpecCond item in items)
			{
				// if this is a new group 
				if(sb.Length == 0) {
					// Each block gets its own header, taken from its first item.
					sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				}
				else {
					// this assumes that GetInsertRow is returning a (...) containing string
					sb.Append(", ");
				}
				// populate the row
				sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				
				// if we're > 1 MB drop out 
				if(sb.Length > SqlAtt.maxPacketSize - 512) {
					sql.ExecNon(sb);
					// Clearing the builder makes the next row start a new statement with its own
					// header.
					sb.Length = 0;
				}
			}
			// insert the last block
			if(sb.Length > 0) {
				sql.ExecNon(sb);
			}
		}
	} // eof Class TgVuSpecCond
} // eof NameSpace VelvoVex.Core.DAO.Objects

// restore warnings
#pragma warning restore CS0169, CS0414
