/*
 * Maps rows of the im_nagios_tmp table to ImNagiosTmp objects and back. Each column is a property
 * tagged with SqlName, and SqlAtt uses those tags to build the INSERT and UPDATE text. Reads go
 * through SelectList, which runs one fixed SELECT plus an optional caller filter and feeds each
 * row, by position, to the private constructor. The status and alive columns are held as strings
 * in the table but as enums on the object, and the underscore-prefixed properties convert between
 * the two. BulkInsert joins many rows into multi-row INSERT statements and sends each one once it
 * grows past a size limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName(@"im_nagios_tmp", false, true, false, false, false)]
    public class ImNagiosTmp : IDbCrud
    {
        [SqlName("id", true, true, false, false, true)]
        public int Id { get; private set; }
        
        /// <summary>
        /// SQL DATABASE DIRECT ACCESS, USE AS PROPERTY IS NOT RECOMMENDED (IF NOT STRICTLY NECESSARY)
        /// </summary>
        [SqlName(@"status", false, true, false, false, false)]
        public string _status
        {
            // Renders Status through GetEnumDescription. The Description text on every EStatus
            // member equals the member's own name, so the column holds text such as ok or
            // critical.
            get { return Status.GetEnumDescription(); }
            // Parses column text back into EStatus with EnumExtension.Parse and casts the result.
            // Assigning a string here is what sets the enum.
            set { Status = (EStatus)EnumExtension.Parse(typeof(EStatus), value); }
        }
        
        /// <summary>
        /// USE AS PROPERTY INSTEAD OF _status
        /// </summary>
        public EStatus Status { get; set; }
        
        /// <summary>
        /// These member names and Description strings are the values that reach the status column,
        /// so renaming one changes both what is written and what parsing accepts.
        /// </summary>
        public enum EStatus
        {
            [System.ComponentModel.Description(@"ok")]
            ok,
            
            [System.ComponentModel.Description(@"warning")]
            warning,
            
            [System.ComponentModel.Description(@"critical")]
            critical,
            
            [System.ComponentModel.Description(@"unknown")]
            unknown,
        }
        
        /// <summary>
        /// SQL DATABASE DIRECT ACCESS, USE AS PROPERTY IS NOT RECOMMENDED (IF NOT STRICTLY NECESSARY)
        /// </summary>
        [SqlName(@"alive", false, true, false, false, false)]
        public string _alive
        {
            // Works the same way as _status: the Description text on each EAlive member equals its
            // name.
            get { return Alive.GetEnumDescription(); }
            set { Alive = (EAlive)EnumExtension.Parse(typeof(EAlive), value); }
        }
        
        /// <summary>
        /// USE AS PROPERTY INSTEAD OF _alive
        /// </summary>
        public EAlive Alive { get; set; }
        
        /// <summary>
        /// Only two states, current and historic, are written to or parsed from the alive column.
        /// </summary>
        public enum EAlive
        {
            [System.ComponentModel.Description(@"current")]
            current,

            [System.ComponentModel.Description(@"historic")]
            historic,
        }
        
        [SqlName(@"host", false, true)]
        public string Host { get; private set; }
        
        [SqlName(@"service", false, true)]
        public string Service { get; private set; }
        
        [SqlName(@"acknowledged", false, true)]
        public bool Acknowledged { get; set; }
        
        [SqlName(@"last_check", false, true)]
        public DateTime LastCheck { get; set; }
        
        [SqlName(@"current_attempt", false, true)]
        public int CurrentAttempt { get; set; }
        
        [SqlName(@"max_check_attempts", false, true)]
        public int MaxCheckAttempts { get; set; }
        
        [SqlName(@"plugin_output", false, true)]
        public string PluginOutput { get; set; }
        
        [SqlName(@"created", false, true, false, true)]
        public DateTime Created { get; private set; }
        
        [SqlName(@"updated", false, true, false, true)]
        public DateTime Updated { get; private set; }
        
        
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // Created and Updated are left out of this text; LastCheck is formatted through
            // DateTimeExtensions.MyDt.
            return string.Format(@"[ImNagiosTmp Id='{0}' Status='{1}' Alive='{2}' Host='{3}' Service='{4}' Acknowledged='{5}' LastCheck='{6}' CurrentAttempt='{7}' MaxCheckAttempts='{8}' PluginOutput='{9}' ]", Id, Status, Alive, Host, Service, Acknowledged, DateTimeExtensions.MyDt(LastCheck), CurrentAttempt, MaxCheckAttempts, PluginOutput);
		}
        
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format(@"[PK Id='{0}' ]", Id);
		}
		
		/// <summary>
		/// Builds a row that is not yet stored. Id stays 0, and Created and Updated keep default
		/// values until Insert or a query fills them.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public ImNagiosTmp(EStatus status, EAlive alive, string host, string service, bool acknowledged, DateTime lastCheck, int currentAttempt, int maxCheckAttempts, string pluginOutput)
		{
			this.Status = status;
			this.Alive = alive;
			this.Host = host;
			this.Service = service;
			this.Acknowledged = acknowledged;
			this.LastCheck = lastCheck;
			this.CurrentAttempt = currentAttempt;
			this.MaxCheckAttempts = maxCheckAttempts;
			this.PluginOutput = pluginOutput;
		}
		
		/// <summary>
		/// Private constructor for MySql queries
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private ImNagiosTmp(int id, string status, string alive, string host, string service, bool acknowledged, DateTime lastCheck, int currentAttempt, int maxCheckAttempts, string pluginOutput, DateTime created, DateTime updated)
		{
			// The parameters arrive in the column order of SelectList's SELECT, so this order must
			// move together with that query and the reader calls.
			this.Id = id;
			this._status = status;  // using _status as need to convert to Enum
			this._alive = alive;  // using _alive as need to convert to Enum
			this.Host = host;
			this.Service = service;
			this.Acknowledged = acknowledged;
			this.LastCheck = lastCheck;
			this.CurrentAttempt = currentAttempt;
			this.MaxCheckAttempts = maxCheckAttempts;
			this.PluginOutput = pluginOutput;
			this.Created = created;
			this.Updated = updated;
		}
		/// <summary>
		/// Actualiza la tabla con el objeto
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(Data.DataClients.Interface.ISql sql)
		{
			// The statement comes from the SqlName-tagged properties of this instance. It is run,
			// and its text is returned to the caller.
			string query = SqlAtt.GetUpdateQuery(this);
			
			sql.ExecNon(query);
			
			return query;
		}
		
		/// <summary>
		/// Inserta el objeto en la tabla
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(Data.DataClients.Interface.ISql sql)
		{
			// Same as the two-argument overload with no insert option.
			return Insert(sql, SqlAtt.EInsertOption.None);
		}

		/// <summary>
		/// Inserta el objeto en la tabla
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(Data.DataClients.Interface.ISql sql, SqlAtt.EInsertOption insertOption)
		{
			// False is passed where ImShardSizeSurvey passes true, and the key is then read back
			// from the server.
			string query = SqlAtt.GetInsertQuery(this, false, insertOption);
			
			sql.ExecNon(query);
			
			// LastInsertID is read from the same sql right after the insert and cast to int.
			// Because the Id setter is private, this is how a new object gets its key.
			this.Id = (int)sql.LastInsertID;
			
			return query;
		}
		
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static ImNagiosTmp Select(Data.DataClients.Interface.ISql sql, int id)
		{
			// Id is passed through sql.Esc before it joins the filter.
			string where = "id = " + sql.Esc(id);
			
			List<ImNagiosTmp> objectList = SelectList(sql, where);
			
			// If nothing matches, the result is null. Otherwise only the first row is returned.
			if (objectList.Count == 0) {
				return null;
			}
			
			return objectList[0];
		}
		
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static List<ImNagiosTmp> SelectList(Data.DataClients.Interface.ISql sql, string where = null)
		{
			List<ImNagiosTmp> objectList = new List<ImNagiosTmp>();
			
			// The column order here must match the private constructor's parameters and the typed
			// getters below, one for one.
			string query = "SELECT id, status, alive, host, service, acknowledged, last_check, current_attempt, max_check_attempts, plugin_output, created, updated FROM im_nagios_tmp";
			
			// The filter is appended word for word, so any values inside it must already be
			// escaped by the caller. A null or empty filter reads the whole table.
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			
			int fieldPos = 0;
			
			using (Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					// Resets the column index for each row, because the constructor call reads
					// columns 0 to 11 in order.
					fieldPos = 0;

					ImNagiosTmp obj = new ImNagiosTmp(
				  		reader.GetInt32(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetBoolean(fieldPos++), 
				  		reader.GetDateTime(fieldPos++), 
				  		reader.GetInt32(fieldPos++), 
				  		reader.GetInt32(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetDateTime(fieldPos++), 
				  		reader.GetDateTime(fieldPos++)
					 );
					
					objectList.Add(obj);
				}
			}
			
			return objectList;
		}
		
		/// <summary>
		/// Inserción masiva
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static void BulkInsert(Data.DataClients.Interface.ISql sql, IEnumerable<ImNagiosTmp> items, bool includePrimaryKey = false, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
		{
            // Count() walks the sequence once before the main loop walks it again. A null or empty
            // sequence returns without sending any SQL.
            if (items == null || items.Count() == 0) {
                return;
			}
			
			System.Text.StringBuilder query = new System.Text.StringBuilder();
			
			foreach (ImNagiosTmp imNagiosTmp in items)
			{
				// Primer item
				if (query.Length == 0)
				{
					// Obtener las cabeceras pasando el primer objeto
					query.Append(SqlAtt.GetInsertHeader(imNagiosTmp, includePrimaryKey, insertOption));
				}
				// Siguientes items
				else
				{
					// Rows after the first in the same statement are separated by commas.
					query.Append(", ");
				}
				
				// Obtener cada objeto
				query.Append(SqlAtt.GetInsertRow(imNagiosTmp, includePrimaryKey));
				
				// Si pasa del máximo parcial se ejecuta
				// - Cuidado con el BULK INSERT y el MAX_ALLOW_PACKET
				// - http://dev.mysql.com/doc/refman/5.0/en/server-system-variables.html#sysvar_max_allowed_packet
				// - 1047552 => 1048576 - 1024
				if (query.Length > 1047552)
				{
					// The limit is checked only after a row has been added, so a statement sent
					// here can go past 1047552 characters by up to one row.
					sql.ExecNon(query);
					
					// Clearing the builder makes the next item see length 0 and write a fresh
					// header, so each statement sent is a complete INSERT.
					query.Length = 0;
				}
			}
			
			// Lo que queda
			if (query.Length > 0)
			{
				// Sends the last partial statement. If the final row ended exactly on a flush, the
				// builder is empty and nothing more is sent.
				sql.ExecNon(query);
			}
        }
	}
}
