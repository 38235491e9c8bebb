/*
 * Maps rows of vu_image_remover_audit to VuImageRemoverAudit objects. Each row holds server,
 * database, company, vehicle, image id, start date, reason, user and error text. Callers fill the
 * public constructor and store the object with Insert, which reads the generated id back, or with
 * BulkInsert for many objects at once. SelectList rebuilds stored rows by column position, and
 * Select fetches one by id. SQL text for inserts and updates comes from SqlAtt, driven by the
 * SqlName attributes on the properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("vu_image_remover_audit", false)]
	public class VuImageRemoverAudit : IDbCrud
	{
	
		/// <summary>
		/// The primary key is: <see cref="Id"/>
		/// Column is an AUTOKEY. <see cref="Id"/><br />
		/// <para>Type in database is `int(11)`</para>
		/// </summary>
		[SqlName("id", true, true, false, false, true)]
		public int Id { get; private set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(30)`</para>
		/// </summary>
		[SqlName("main_server", false, true, false, false, false)]
		public string MainServer { get; set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(30)`</para>
		/// </summary>
		[SqlName("db_host", false, true, false, false, false)]
		public string DbHost { get; set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(30)`</para>
		/// </summary>
		[SqlName("db_name", false, true, false, false, false)]
		public string DbName { get; set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(10)`</para>
		/// </summary>
		[SqlName("comp_code", false, true, false, false, false)]
		public string CompCode { get; set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(10)`</para>
		/// </summary>
		[SqlName("veh_code", false, true, false, false, false)]
		public string VehCode { get; set; }
		
		/// <summary>
		/// <para>Type in database is `bigint(20)`</para>
		/// </summary>
		[SqlName("image_id", false, true, false, false, false)]
		public long ImageId { get; set; }
		
		/// <summary>
		/// <para>Type in database is `date`</para>
		/// </summary>
		[SqlName("start_date", false, true, false, false, false)]
		public DateTime StartDate { get; set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(255)`</para>
		/// </summary>
		[SqlName("reason", false, true, false, false, false)]
		public string Reason { get; set; }
		
		/// <summary>
		/// <para>Type in database is `varchar(100)`</para>
		/// </summary>
		[SqlName("system_user", false, true, false, false, false)]
		public string SystemUser { get; set; }
		
		/// <summary>
		/// <para>Type in database is `text`</para>
		/// </summary>
		[SqlName("error_mg", false, true, false, false, false)]
		public string ErrorMg { get; set; }
		
		/// <summary>
		/// <para>Type in database is `timestamp`</para>
		/// </summary>
		[SqlName("created", false, true, false, true, false)]
		public DateTime Created { get; private set; }
		
	
		/// <summary>
		/// StartDate is formatted through MyDt; Created is not printed.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[VuImageRemoverAudit Id='{0}' MainServer='{1}' DbHost='{2}' DbName='{3}' CompCode='{4}' VehCode='{5}' ImageId='{6}' StartDate='{7}' Reason='{8}' SystemUser='{9}' ErrorMg='{10}' ]", Id, MainServer, DbHost, DbName, CompCode, VehCode, ImageId, StartDate.MyDt(), Reason, SystemUser, ErrorMg);
		}
		
		public string ToString_PrimaryKey()
		{
			return string.Format("[PK Id='{0}' ]", Id);
		}
		
	
		/// <summary>
		/// Id stays 0 until Insert sets it, and Created keeps default(DateTime) unless the row is
		/// read back by SelectList. The other fields are publicly settable, so they can be changed
		/// before Update.
		/// </summary>
		public VuImageRemoverAudit(string mainServer, string dbHost, string dbName, string compCode, string vehCode, long imageId, DateTime startDate, string reason, string systemUser, string errorMg)
		{
			MainServer = mainServer;
			DbHost = dbHost;
			DbName = dbName;
			CompCode = compCode;
			VehCode = vehCode;
			ImageId = imageId;
			StartDate = startDate;
			Reason = reason;
			SystemUser = systemUser;
			ErrorMg = errorMg;
		}

		/// <summary>
		/// Called only by SelectList, with values read from a stored row, including the id and
		/// created time held by the database.
		/// </summary>
		private VuImageRemoverAudit(int id, string mainServer, string dbHost, string dbName, string compCode, string vehCode, long imageId, DateTime startDate, string reason, string systemUser, string errorMg, DateTime created)
		{
			Id = id;
			MainServer = mainServer;
			DbHost = dbHost;
			DbName = dbName;
			CompCode = compCode;
			VehCode = vehCode;
			ImageId = imageId;
			StartDate = startDate;
			Reason = reason;
			SystemUser = systemUser;
			ErrorMg = errorMg;
			Created = created;
		}

    	/// <summary>
    	/// Builds the UPDATE from the current property values via SqlAtt, runs it, and returns the
    	/// SQL text.
    	/// </summary>
    	public string Update(ISql sql)
		{
			string sq = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(sq);
			return sq;
		}

		public string Insert(ISql sql)
		{
			return Insert(sql, SqlAtt.EInsertOption.Normal);
		}

		/// <summary>
		/// The key is generated by the database, so after the statement runs Id is taken from
		/// LastInsertID and cast to int.
		/// </summary>
		public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
		{
			string sq = SqlAtt.GetInsertQuery(this, false, insertOption);
			sql.ExecNon(sq);
			Id = (int)sql.LastInsertID;
			return sq;
		}

		/// <summary>
		/// Returns the first row whose id matches, or null if none does.
		/// </summary>
		public static VuImageRemoverAudit Select(ISql sql, int id)
		{
			string where = "id = " + sql.Esc(id);
			List<VuImageRemoverAudit> lAll = SelectList(sql, where);
			if (lAll.Count == 0) return null;
			return lAll[0];
		}

		/// <summary>
		/// The where text is raw SQL placed after WHERE, so the caller must escape any literals in
		/// it; a null or empty where lists the whole table.
		/// </summary>
		public static List<VuImageRemoverAudit> SelectList(ISql sql, string where = null)
		{
			List<VuImageRemoverAudit> l = new List<VuImageRemoverAudit>();
			
			string sq = "SELECT id, main_server, db_host, db_name, comp_code, veh_code, image_id, start_date, reason, system_user, error_mg, created FROM vu_image_remover_audit";
			if (!string.IsNullOrEmpty(where))
				sq += " WHERE " + where;

			int column = 0;
			using (IRtMySqlDataReader reader = sql.Exec(sq))
			{
			while (reader.Read())
			{
				// Each read advances column, so the calls must follow the SELECT order: id is 0,
				// image_id is 6, start_date is 7, error_mg is 10 and created is 11. image_id is
				// read as Int64 to hold the bigint column.
				column = 0;
				VuImageRemoverAudit dbVuImageRemoverAudit = new VuImageRemoverAudit(
					reader.GetInt32(column++),
					reader.GetString(column++),
					reader.GetString(column++),
					reader.GetString(column++),
					reader.GetString(column++),
					reader.GetString(column++),
					reader.GetInt64(column++),
					reader.GetDateTime(column++),
					reader.GetString(column++),
					reader.GetString(column++),
					reader.GetStringN(column++),
					reader.GetDateTime(column++)
				);
				l.Add(dbVuImageRemoverAudit);
			}
			}
			return l;
		}

		/// <summary>
		/// Null or empty input does nothing. Rows are joined into multi-row INSERTs, with the
		/// header written once per batch. When the text grows past maxPacketSize minus 1000
		/// characters, the batch runs and the builder is cleared. For example, with three rows
		/// where only the second pushes past the limit, rows one and two go in the first statement
		/// and row three goes in a final one. Generated ids are not copied back to the objects.
		/// </summary>
		public static void BulkInsert(ISql sql, IEnumerable<VuImageRemoverAudit> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.Normal)
		{
			if ((items == null) || (items.Count() == 0)) return;

			StringBuilder sb = new StringBuilder();
			foreach (VuImageRemoverAudit obj in items)
			{
				if (sb.Length == 0)
				{
					sb.Append(SqlAtt.GetInsertHeader(obj, includePrimaryKey, insertOption));
				}
				else
				{
					sb.Append(", ");
				}
				sb.Append(SqlAtt.GetInsertRow(obj, includePrimaryKey));

				// max of 1MB
				if (sb.Length > SqlAtt.maxPacketSize - 1000)
				{
					// A batch is sent only after a whole row has been appended, so it can exceed
					// the threshold by up to that row's length.
					sql.ExecNon(sb);
					sb.Length = 0;
				}
			}

			// Sends the rows left over after the loop.
			if (sb.Length > 0)
			{
				sql.ExecNon(sb);
			}
		}

	}
}
