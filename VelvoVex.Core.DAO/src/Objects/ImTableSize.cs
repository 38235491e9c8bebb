using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName(@"im_table_size", false, true, false, false, false)]
    public class ImTableSize
    {
        /// <summary>
        /// The key column. Its value comes from Insert or from a query, or is passed in through the
        /// one-argument constructor.
        /// </summary>
        [SqlName(@"id", true, true)]
        public int Id { get; private set; }
        
        [SqlName(@"db_name", false, true)]
        public string DbName { get; set; }
        
        [SqlName(@"table_schema", false, true)]
        public string TableSchema { get; set; }
        
        [SqlName(@"table_name", false, true)]
        public string TableName { get; set; }
        
        [SqlName(@"create_time", false, true)]
        public DateTime? CreateTime { get; set; }
        
        [SqlName(@"created", false, true, false, true)]
        public DateTime Created { get; private set; }
        
        [SqlName(@"updated", false, true, false, true)]
        public DateTime Updated { get; private set; }
        
        
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // Created and Updated are left out; the nullable CreateTime goes through
            // DateTimeExtensions.MyDt.
            return string.Format(@"[ImTableSize Id='{0}' DbName='{1}' TableSchema='{2}' TableName='{3}' CreateTime='{4}' ]", Id, DbName, TableSchema, TableName, DateTimeExtensions.MyDt(CreateTime));
		}

		/// <summary>
		/// Leaves every field at its default: Id 0, null strings and a null CreateTime.
		/// </summary>
		public ImTableSize()
		{
		}

        
		/// <summary>
		/// Constructor de la clase con el campo id
		/// </summary>
		public ImTableSize(int id)
		{
			// Sets only the key; every other property stays at its default until assigned.
			this.Id = id;
		}
		
		/// <summary>
		/// Builds a row that is not yet stored. Id stays 0 until Insert reads back the generated
		/// value.
		/// </summary>
		public ImTableSize(string dbName, string tableSchema, string tableName, DateTime? createTime)
		{
			this.DbName = dbName;
			this.TableSchema = tableSchema;
			this.TableName = tableName;
			this.CreateTime = createTime;
		}
		
		/// <summary>
		/// Private constructor for MySql queries
		/// </summary>
		private ImTableSize(int id, string dbName, string tableSchema, string tableName, DateTime? createTime, DateTime created, DateTime updated)
		{
			// The parameter order follows SelectList's seven columns, and create_time arrives as a
			// nullable value.
			this.Id = id;
			this.DbName = dbName;
			this.TableSchema = tableSchema;
			this.TableName = tableName;
			this.CreateTime = createTime;
			this.Created = created;
			this.Updated = updated;
		}
		/// <summary>
		/// Actualiza la tabla con el objeto
		/// </summary>
		public string Update(Data.DataClients.Interface.ISql sql)
		{
			// The statement comes from the tagged properties of this instance and is returned
			// after it runs.
			string query = SqlAtt.GetUpdateQuery(this);
			
			sql.ExecNon(query);
			
			return query;
		}
		
		/// <summary>
		/// Inserta el objeto en la tabla
		/// </summary>
		public string Insert(Data.DataClients.Interface.ISql sql)
		{
			// False and no insert option are passed, the same as ImNagiosTmp.Insert with its
			// default.
			string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
			
			sql.ExecNon(query);
			
			// The generated key is read from the same connection straight after the insert and
			// cast to int.
			this.Id = (int)sql.LastInsertID;
			
			return query;
		}
		
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		public static ImTableSize Select(Data.DataClients.Interface.ISql sql, int id)
		{
			// The filter uses id.ToString() rather than sql.Esc, since an int formats only as a
			// number.
			string where = "id = " + id.ToString();
			
			List<ImTableSize> objectList = SelectList(sql, where);
			
			// Returns null when nothing matches, otherwise only the first row.
			if (objectList.Count == 0) {
				return null;
			}
			
			return objectList[0];
		}
		
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		public static List<ImTableSize> SelectList(Data.DataClients.Interface.ISql sql, string where = null)
		{
			List<ImTableSize> objectList = new List<ImTableSize>();
			
			// These column positions line up with the getters below; create_time is read with
			// GetDateTimeN so a null comes back as null.
			string query = "SELECT id, db_name, table_schema, table_name, create_time, created, updated FROM im_table_size";
			
			// The filter is appended word for word, so the caller must escape any values in it.
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			
			int fieldPos = 0;
			
			using (Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					fieldPos = 0;

					ImTableSize obj = new ImTableSize(
				  		reader.GetInt32(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetDateTimeN(fieldPos++), 
				  		reader.GetDateTime(fieldPos++), 
				  		reader.GetDateTime(fieldPos++)
					 );
					
					objectList.Add(obj);
				}
			}
			
			return objectList;
		}
	}
}
