/*
 * Gives read-only access to im_nagios_tmp_audit. Each row pairs audit data (audit_id, audit_t,
 * audit_dml, mysql_user) with a copy of the im_nagios_tmp columns. There is no public constructor
 * and every setter is private, so objects come only from SelectList, which fills them by column
 * position through the private constructor. Update and Insert always throw, and unlike ImNagiosTmp
 * there is no bulk insert.
 */
using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName(@"im_nagios_tmp_audit", false, true, false, false, false)]
    public class ImNagiosTmpAudit : IDbCrud
    {
        /// <summary>
        /// audit_id is this table's key: Select and ToString_PrimaryKey use it.
        /// </summary>
        [SqlName(@"audit_id", true, true, false, false, true)]
        public int AuditId { get; private set; }
        
        /// <summary>
        /// Tagged the same way as the created and updated columns in ImNagiosTmp. It is filled only
        /// from the query.
        /// </summary>
        [SqlName(@"audit_t", false, true, false, true)]
        public DateTime AuditT { get; private set; }
        
        /// <summary>
        /// SQL DATABASE DIRECT ACCESS, USE AS PROPERTY IS NOT RECOMMENDED (IF NOT STRICTLY NECESSARY)
        /// </summary>
        [SqlName(@"audit_dml", false, true, false, false, false)]
        public string _auditDml
        {
            // Renders AuditDml through GetEnumDescription. The Description text of each member is
            // its own name.
            get { return AuditDml.GetEnumDescription(); }
            // Parsing runs when the private constructor assigns the audit_dml string read from the
            // row.
            set { AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value); }
        }
        
        /// <summary>
        /// USE AS PROPERTY INSTEAD OF _auditDml
        /// </summary>
        public EAuditDml AuditDml { get; private set; }
        /// <summary>
        /// Lists the three kinds of change an audit row can record.
        /// </summary>
        public enum EAuditDml
        {
            [System.ComponentModel.Description(@"insert")]
            insert,
            
            [System.ComponentModel.Description(@"update")]
            update,
            
            [System.ComponentModel.Description(@"delete")]
            delete,
        }
        
        /// <summary>
        /// Here id is a plain column and not the key. Select searches on audit_id, not on this
        /// value.
        /// </summary>
        [SqlName(@"id", false, true)]
        public int Id { get; private set; }
        
        /// <summary>
        /// SQL DATABASE DIRECT ACCESS, USE AS PROPERTY IS NOT RECOMMENDED (IF NOT STRICTLY NECESSARY)
        /// </summary>
        [SqlName(@"status", false, true, false, false, false)]
        public string _status
        {
            get { return Status.GetEnumDescription(); }
            set { Status = (EStatus)EnumExtension.Parse(typeof(EStatus), value); }
        }
        
        /// <summary>
        /// USE AS PROPERTY INSTEAD OF _status
        /// </summary>
        public EStatus Status { get; private set; }
        
        /// <summary>
        /// This is a separate nested type from ImNagiosTmp.EStatus with the same members, so moving
        /// a value between the two needs a conversion, for example through its string form.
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
            get { return Alive.GetEnumDescription(); }
            set { Alive = (EAlive)EnumExtension.Parse(typeof(EAlive), value); }
        }
        
        /// <summary>
        /// USE AS PROPERTY INSTEAD OF _alive
        /// </summary>
        public EAlive Alive { get; private set; }
        
        /// <summary>
        /// This is separate from ImNagiosTmp.EAlive, in the same way as EStatus above.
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
        public bool Acknowledged { get; private set; }
        
        [SqlName(@"last_check", false, true)]
        public DateTime LastCheck { get; private set; }
        
        [SqlName(@"current_attempt", false, true)]
        public int CurrentAttempt { get; private set; }
        
        [SqlName(@"max_check_attempts", false, true)]
        public int MaxCheckAttempts { get; private set; }
        
        [SqlName(@"plugin_output", false, true)]
        public string PluginOutput { get; private set; }
        
        [SqlName(@"mysql_user", false, true)]
        public string MysqlUser { get; private set; }
        
        
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // AuditT is left out of this text, while MysqlUser is included.
            return string.Format(@"[ImNagiosTmpAudit AuditId='{0}' AuditDml='{1}' Id='{2}' Status='{3}' Alive='{4}' Host='{5}' Service='{6}' Acknowledged='{7}' LastCheck='{8}' CurrentAttempt='{9}' MaxCheckAttempts='{10}' PluginOutput='{11}' MysqlUser='{12}' ]", AuditId, AuditDml, Id, Status, Alive, Host, Service, Acknowledged, DateTimeExtensions.MyDt(LastCheck), CurrentAttempt, MaxCheckAttempts, PluginOutput, MysqlUser);
		}
        
        [System.Diagnostics.DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            // Only AuditId is shown, since it is the key that Select uses.
            return string.Format(@"[PK AuditId='{0}' ]", AuditId);
		}
		
		
		/// <summary>
		/// Private constructor for MySql queries
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private ImNagiosTmpAudit(int auditId, DateTime auditT, string auditDml, int id, string status, string alive, string host, string service, bool acknowledged, DateTime lastCheck, int currentAttempt, int maxCheckAttempts, string pluginOutput, string mysqlUser)
		{
			// The order matches the 14 columns of SelectList's SELECT; changing one means changing
			// the other and the reader calls.
			this.AuditId = auditId;
			this.AuditT = auditT;
			this._auditDml = auditDml;  // using _auditDml as need to convert to Enum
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
			this.MysqlUser = mysqlUser;
		}
		/// <summary>
		/// Actualiza la tabla con el objeto
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Update(Data.DataClients.Interface.ISql sql)
		{
			// Always throws, so the IDbCrud contract is met without ever writing to this table.
			throw new Exception("Cannot UPDATE, this table is read-only.");
		}
		
		/// <summary>
		/// Inserta el objeto en la tabla
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public string Insert(Data.DataClients.Interface.ISql sql)
		{
			// Also throws always; no row can be added through this class.
			throw new Exception("Cannot INSERT, this table is read-only.");
		}
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static ImNagiosTmpAudit Select(Data.DataClients.Interface.ISql sql, int auditId)
		{
			// The key is escaped with sql.Esc before it becomes the filter.
			string where = "audit_id = " + sql.Esc(auditId);
			
			List<ImNagiosTmpAudit> objectList = SelectList(sql, where);
			
			// Returns null on no match and the first row otherwise.
			if (objectList.Count == 0) {
				return null;
			}
			
			return objectList[0];
		}
		
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		public static List<ImNagiosTmpAudit> SelectList(Data.DataClients.Interface.ISql sql, string where = null)
		{
			List<ImNagiosTmpAudit> objectList = new List<ImNagiosTmpAudit>();
			
			// Each of the 14 columns lines up by index with the reader calls below and the private
			// constructor.
			string query = "SELECT audit_id, audit_t, audit_dml, id, status, alive, host, service, acknowledged, last_check, current_attempt, max_check_attempts, plugin_output, mysql_user FROM im_nagios_tmp_audit";
			
			// The filter is appended without change, so the caller must escape any values in it.
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			
			int fieldPos = 0;
			
			using (Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					// Resets the index so each row reads columns 0 to 13 from the start.
					fieldPos = 0;

					// Non-null getters are used for every column, so each value read this way must
					// be present in the row.
					ImNagiosTmpAudit obj = new ImNagiosTmpAudit(
				  		reader.GetInt32(fieldPos++), 
				  		reader.GetDateTime(fieldPos++), 
				  		reader.GetString(fieldPos++), 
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
				  		reader.GetString(fieldPos++)
					 );
					
					objectList.Add(obj);
				}
			}
			
			return objectList;
		}
	}
}
