using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using VelvoVex.Data.DataClients.MySqlConnector;

using VelvoVex.Data.DataClients.Interface;


namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("dcrs3_procedure_audit", false)]
	public class Dcrs3ProcedureAudit : IDbCrud
	{
		[SqlName("id", PrimaryKey: true, ReadOnly: true)]
		public int Id { get; private set; }

		[SqlName("t", false, true, false, true)]
		public DateTime T { get; private set; }

		/// <summary>
		/// Internal use to map to [EDML] enum, I: Insert, U: Update, D: Delete
		/// </summary>
		[SqlName("dml")]
		public string _dml
		{
			// The column holds the enum description of Dml, and setting it parses the text back
			// into Dml.
			get
			{
				return this.Dml.GetEnumDescription();
			}
			set
			{
				this.Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
			}
		}

		/// <summary>
		/// To be used for all CRUD operation. I: Insert, U: Update, D: Delete
		/// </summary>
		public EDml Dml { get; private set; }
		[SqlName("proc_id")]
		public int ProcId { get; private set; }

		[SqlName("profile_id")]
		public int ProfileId { get; private set; }

		[SqlName("mem_code")]
		public int MemCode { get; private set; }

		[SqlName("comp_code")]
		public string CompCode { get; private set; }

		[SqlName("site_no")]
		public int SiteNo { get; private set; }

		/// <summary>
		/// Timestamp when proc level up
		/// </summary>
		[SqlName("t_level_up")]
		public DateTime TLevelUp { get; private set; }

		[SqlName("level_now")]
		public decimal LevelNow { get; private set; }

		/// <summary>
		/// Represent influence group already processed so far
		/// </summary>
		[SqlName("inf_list")]
		public string InfList { get; private set; }

		/// <summary>
		/// Hold data of all preceeding ledgers processed so far
		/// </summary>
		[SqlName("ledger_list")]
		public string LedgerList { get; private set; }

		/// <summary>
		/// Indicate OrphanProc procedure
		/// </summary>
		[SqlName("orphan_proc")]
		public bool OrphanProc { get; private set; }

		[SqlName("non_actionable")]
		public bool NonActionable { get; private set; }

		[SqlName("created", false, true, false, true)]
		public DateTime Created { get; private set; }

		[SqlName("forced_proc_manual_inf_code")]
		public string ForcedProcManualInfCode { get; private set; }


		#region Constructors
		/// <summary>
		/// Constructor WITHOUT required/non-admin fields
		/// </summary>
		public Dcrs3ProcedureAudit(EDml dml, int procId, int profileId, int memCode, string compCode, int siteNo, DateTime tLevelUp, decimal levelNow, string infList, string ledgerList, bool orphanProc, bool nonActionable, string forcedProcManualInfCode)
		{
			
			// Id, T and Created keep their defaults here. Id is set only by Insert.
			this.Dml = dml;
			this.ProcId = procId;
			this.ProfileId = profileId;
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.TLevelUp = tLevelUp;
			this.LevelNow = levelNow;
			this.InfList = infList;
			this.LedgerList = ledgerList;
			this.OrphanProc = orphanProc;
			this.NonActionable = nonActionable;
			this.ForcedProcManualInfCode = forcedProcManualInfCode;
		}

		/// <summary>
		/// Constructor used by DBMS
		/// </summary>
		private Dcrs3ProcedureAudit(int id, DateTime t, string dml, int procId, int profileId, int memCode, string compCode, int siteNo, DateTime tLevelUp, decimal levelNow, string infList, string ledgerList, bool orphanProc, bool nonActionable, DateTime created, string forcedProcManualInfCode)
		{
			this.Id = id;
			this.T = t;
			// Assigning through _dml parses the stored text into Dml.
			this._dml = dml;
			this.ProcId = procId;
			this.ProfileId = profileId;
			this.MemCode = memCode;
			this.CompCode = compCode;
			this.SiteNo = siteNo;
			this.TLevelUp = tLevelUp;
			this.LevelNow = levelNow;
			this.InfList = infList;
			this.LedgerList = ledgerList;
			this.OrphanProc = orphanProc;
			this.NonActionable = nonActionable;
			this.Created = created;
			this.ForcedProcManualInfCode = forcedProcManualInfCode;
		}
		#endregion

		/// <summary>
		/// Get all fields as string
		/// </summary>
		public override string ToString()
		{
			// T and Created are left out, and TLevelUp is formatted through MyDt.
			return $"[Dcrs3ProcedureAudit Id='{Id}' Dml='{Dml}' ProcId='{ProcId}' ProfileId='{ProfileId}' MemCode='{MemCode}' CompCode='{CompCode}' SiteNo='{SiteNo}' TLevelUp='{TLevelUp.MyDt()}' LevelNow='{LevelNow}' InfList='{InfList}' LedgerList='{LedgerList}' OrphanProc='{OrphanProc}' NonActionable='{NonActionable}' ForcedProcManualInfCode='{ForcedProcManualInfCode}' ]";
		}

		public string ToString_PrimaryKey()
		{
			return $"[PK Id='{this.Id}' ]";
		}
		#region SQL Builders
		public string Update(ISql sql)
		{
            string cmd = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(cmd);
			return cmd;
		}
		public string Insert(ISql sql)
		{
			return this.Insert(sql, SqlAtt.EInsertOption.EInsertOption_NORMAL);
		}
		
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
            string qry = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(qry);
			// Id is filled from the connection's last insert id after the statement runs, so it
			// stays 0 until Insert succeeds.
			this.Id = (int)sql.LastInsertID;
			
			return qry;
		}
		/// <summary>
		/// Returns NULL if item not found
		/// </summary>
		public static Dcrs3ProcedureAudit Select(ISql sql, int id)
		{
			// The id goes through sql.Esc. Returns the first matching row, or null when none
			// match.
			string where = "id = " + sql.Esc(id);
			var rs = SelectList(sql, where);
			if (rs.Count == 0)
				return null;
			
			return rs[0];
		}
		
		/// <summary>
		/// Get list of fully formed object of Dcrs3ProcedureAudit
		/// </summary>
		/// <param name="where">WHERE condition, without 'where' keyword</param>
		/// <returns>List of fully formed objects</returns>
		public static List<Dcrs3ProcedureAudit> SelectList(ISql sql, string where = null)
		{
			List<Dcrs3ProcedureAudit> ret = new List<Dcrs3ProcedureAudit>();
			
			string cmd = "SELECT id, t, dml, proc_id, profile_id, mem_code, comp_code, site_no, t_level_up, level_now, inf_list, ledger_list, orphan_proc, non_actionable, created, forced_proc_manual_inf_code FROM dcrs3_procedure_audit";

			// The where text is appended as given; null or empty lists every row.
			if (!string.IsNullOrEmpty(where))
				cmd += " WHERE " + where;
			int col = 0;
			using (var rs = sql.Exec(cmd))
			{
				while (rs.Read())
				{
					// Reset for each row so that every row is read from ordinal zero.
					col = 0;
					// Reader ordinals must follow the SELECT column list above and the private
					// constructor's parameter order, so a new column means changing all three
					// together.
					var obj = new Dcrs3ProcedureAudit(
						
						rs.GetInt32(col++),
						rs.GetDateTime(col++),
						rs.GetString(col++),
						rs.GetInt32(col++),
						rs.GetInt32(col++),
						rs.GetInt32(col++),
						rs.GetString(col++),
						rs.GetInt32(col++),
						rs.GetDateTime(col++),
						rs.GetDecimal(col++),
						rs.GetString(col++),
						rs.GetString(col++),
						rs.GetBoolean(col++),
						rs.GetBoolean(col++),
						rs.GetDateTime(col++),
						rs.GetStringN(col++)
					);
										
					ret.Add(obj);
				}
			}
			return ret;
		}

		/// <summary>
		/// Insert all items in as few INSERT statements as the packet size allows
		/// </summary>		
		/// <param name="items">List of items</param>
		/// <param name="includePrimaryKey">Flag to indicate whether to include Primary Key</param>
		/// <param name="insertOption">INSERT option passed to SqlAtt.GetInsertHeader</param>
		public static void BulkInsert(ISql sql, IEnumerable<Dcrs3ProcedureAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.EInsertOption_NORMAL)
		{
			// Null or empty input sends nothing. Count() walks the sequence once here, and the
			// loop walks it again.
			if (items == null || items.Count() == 0)
				return;
            StringBuilder builder = new StringBuilder();
			
			foreach (var item in items)
			{
				// An empty builder marks the start of a statement, so the header comes before the
				// first row of each batch.
				if (builder.Length == 0)
					builder.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
				else
					builder.Append(", ");
					
				// Rows build up into one multi-row INSERT, and the size check runs only after a
				// row is appended. A statement can therefore pass the limit by one row: the limit
				// is 1,047,552 characters (1 MB less 1 KB), so a row that brings the length to
				// 1,047,600 is still sent in that statement.
				builder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
				
				//include part as much while size is less than 1MB (MySQL max_allowed_packet)
				if (builder.Length > (SqlAtt.maxPacketSize - 1024))
				{
					sql.ExecNon(builder);
					// Clearing the builder makes the next item start a new statement, so every
					// batch gets its own header.
					builder.Length = 0;
				}
			}
			
			// Sends the rows left after the last full batch. It is skipped when the final append
			// already flushed.
			if (builder.Length > 0)
				sql.ExecNon(builder);
		}
		#endregion
	}
}
