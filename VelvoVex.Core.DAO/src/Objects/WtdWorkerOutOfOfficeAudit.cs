/*
 * Maps rows of wtd_worker_out_of_office_audit onto read-only objects: SqlName attributes name the
 * table and columns, and the dml text passes through the _dml string property into EDml. A private
 * constructor is fed by SelectList, which reads seven columns in order. Besides a raw WHERE filter
 * and a lookup by id, one overload reads a block of rows from a starting id and returns the
 * highest id and the row count, so a caller can step through the table block by block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("wtd_worker_out_of_office_audit")] //table name
	public class WtdWorkerOutOfOfficeAudit
	{
        #region Fields
        [SqlName("id", PrimaryKey: true)]
        public Int32 Id { get; private set; }
        [SqlName("dml")]
        public string _dml
        {
            // The getter gives the Description text, e.g. EDml.delete gives "delete"; the setter
            // parses that text back into the enum.
            get { return Dml.GetEnumDescription(); }
            set { Dml = (EDml)(object)EnumExtension.Parse(typeof(EDml), value); }
        }
        public EDml Dml { get; private set; }
        [SqlName("comp_code")]
        public string CompCode { get; private set; }
        [SqlName("mem_code")]
        public Int32 MemCode { get; private set; }
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }
        [SqlName("out_of_office")]
        public Boolean OutOfOffice { get; private set; }
        [SqlName("mysql_user")]
        public string MysqlUser { get; private set; }
		#endregion // Fields

        /// <summary>
        /// Here insert is 0, whereas in EDdl of the licence audit intital is 0 and insert is 1.
        /// </summary>
        public enum EDml
        {
            [System.ComponentModel.Description("insert")]
            insert = 0,
            [System.ComponentModel.Description("update")]
            update = 1,
            [System.ComponentModel.Description("delete")]
            delete = 2,
        }

        #region Public Methods
        [DebuggerStepThrough]
        public override string ToString()
        { 
			return $"[WtdWorkerOutOfOfficeAudit Id='{Id}' Dml='{Dml}' CompCode='{CompCode}' MemCode='{MemCode}' OutOfOffice='{OutOfOffice}' MysqlUser='{MysqlUser}' ]";
		}

        #endregion

        #region Sql Methods, instance
		private WtdWorkerOutOfOfficeAudit(Int32 id, string dml, string compCode, Int32 memCode, DateTime t, Boolean outOfOffice, string mysqlUser)
		{
			Id = id;
			_dml = dml;
			CompCode = compCode;
			MemCode = memCode;
			T = t;
			OutOfOffice = outOfOffice;
			MysqlUser = mysqlUser;
		}
		#endregion // Sql Methods, instance

		#region Sql Methods, static
        /// <summary>
        /// /// Get a list of records
        /// - select id, dml, comp_code, mem_code, t, out_of_office, mysql_user
        /// </summary>
		public static WtdWorkerOutOfOfficeAudit Select(VelvoVex.Data.DataClients.Interface.ISql sql, Int32 id)
		{ 
            // id is an Int32, so it is formatted straight into the SQL as a number.
            string WHERE = $"id = {id}";
			List<WtdWorkerOutOfOfficeAudit> ls = SelectList(sql, WHERE);
			return ls.Count == 0 ? null: ls[0];
		} // select()

        /// <summary>
        /// Get a list of records from a position (that can be a long and may exceet the limit of a signed Int32)
        /// Retruns MaxId and RecordsRead to be used by Replicators to skip through a long datatable in blocks
        /// - select id, dml, comp_code, mem_code, t, out_of_office, mysql_user
        /// </summary>
		public static List<WtdWorkerOutOfOfficeAudit> SelectList(VelvoVex.Data.DataClients.Interface.ISql sqlPar, long startPos, out long? maxId, out int recordsRead, int? limit = null)
		{ 
            // ORDER BY and LIMIT travel inside the where text and follow WHERE in the final SQL.
            // For example, startPos 1000 and limit 500 give "... WHERE id >= 1000 ORDER BY id
            // LIMIT 500". If ids 1000 to 1499 come back, recordsRead is 500 and maxId is 1499, so
            // the next block starts at 1500. With no limit, every row from startPos on is read.
            string WHERE = $"id >= {startPos} ORDER BY id";
            if (limit != null)
                WHERE += $" LIMIT {limit}";
			List<WtdWorkerOutOfOfficeAudit> ls = SelectList(sqlPar, WHERE);
            recordsRead = ls.Count;
			// No rows means maxId is null and recordsRead is 0, which tells the caller there is
			// nothing at or after startPos.
			if (ls.Count == 0)
            { 
				maxId = null; 
			} else {
				maxId = ls.Max<WtdWorkerOutOfOfficeAudit>(x => x.Id);
			}
			return ls;
		} // SelectList()

        /// <summary>
        /// Get a list of records with Sql.select("where xyz='abc'")
        /// - select id, dml, comp_code, mem_code, t, out_of_office, mysql_user
        /// </summary>
		public static List<WtdWorkerOutOfOfficeAudit> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql, string where = null)
		{ 
			List<WtdWorkerOutOfOfficeAudit> ls = new List<WtdWorkerOutOfOfficeAudit>();
			string SQL = "SELECT id, dml, comp_code, mem_code, t, out_of_office, mysql_user FROM wtd_worker_out_of_office_audit";
            // Appended as raw SQL after " WHERE "; null or empty reads every row.
            if (!string.IsNullOrEmpty(@where))
                SQL += " WHERE " + @where;
            int ix = 0;
			using (IRtMySqlDataReader sqlDataReader = sql.Exec(SQL))
			{
				while (sqlDataReader.Read())
				{
                    // ix restarts for each row, and the arguments follow the SELECT column order 0
                    // to 6.
                    ix = 0;
					WtdWorkerOutOfOfficeAudit t = new WtdWorkerOutOfOfficeAudit(
                        id: sqlDataReader.GetInt32(ix++),
                        dml: sqlDataReader.GetString(ix++),
                        compCode: sqlDataReader.GetString(ix++),
                        memCode: sqlDataReader.GetInt32(ix++),
                        t: sqlDataReader.GetDateTime(ix++),
                        outOfOffice: sqlDataReader.GetBoolean(ix++),
                        mysqlUser: sqlDataReader.GetString(ix++)
                    );
					ls.Add(t);
				}
			}
			return ls;
		} // SelectList()
		#endregion // Sql Methods, static
    }
}
