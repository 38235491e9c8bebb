using System;
using System.Collections.Generic;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName(@"im_shard_size_survey", false, true, false, false, false)]
    public class ImShardSizeSurvey
    {
        /// <summary>
        /// comp_code and t_day are the two key columns, and Select filters on both.
        /// </summary>
        [SqlName(@"comp_code", true, true)]
        public string CompCode { get; private set; }
        
        [SqlName(@"t_day", true, true)]
        public DateTime TDay { get; private set; }

        /// <summary>
        /// Read with GetStringN, unlike db_host and db_name, so this column may come back null.
        /// </summary>
        [SqlName(@"server", false, true)]
        public string Server { get; private set; }
        
        [SqlName(@"db_host", false, true)]
        public string DbHost { get; private set; }
        
        [SqlName(@"db_name", false, true)]
        public string DbName { get; private set; }
        
        /// <summary>
        /// The nullable int columns come back as null when empty. The long size columns are read
        /// with non-null getters.
        /// </summary>
        [SqlName(@"tg_data_week", false, true)]
        public int? TgDataWeek { get; set; }
        
        [SqlName(@"tg_size", false, true)]
        public long TgSize { get; set; }
        
        [SqlName(@"fl_packats", false, true)]
        public int? FlPackats { get; set; }
        
        [SqlName(@"fl_veh_count", false, true)]
        public int? FlVehCount { get; set; }
        
        [SqlName(@"fl_size", false, true)]
        public long FlSize { get; set; }
        
        [SqlName(@"rr_orders", false, true)]
        public int? RrOrders { get; set; }
        
        [SqlName(@"rr_size", false, true)]
        public long RrSize { get; set; }
        
        [SqlName(@"gross_size", false, true)]
        public long GrossSize { get; set; }
        
        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // TDay is formatted with DateTimeExtensions.MyDt; all other values use their default
            // text.
            return string.Format(@"[ImShardSizeSurvey CompCode='{0}' TDay='{1}' Server='{2}' DbHost='{3}' DbName='{4}' TgDataWeek='{5}' TgSize='{6}' FlPackats='{7}' FlVehCount='{8}' FlSize='{9}' RrOrders='{10}' RrSize='{11}' GrossSize='{12}']", CompCode, DateTimeExtensions.MyDt(TDay), Server, DbHost, DbName, TgDataWeek, TgSize, FlPackats, FlVehCount, FlSize, RrOrders, RrSize, GrossSize);
		}

		/// <summary>
		/// Constructor de la clase con todos los campos de la tabla
		/// </summary>
		public ImShardSizeSurvey(string compCode, DateTime tDay, string server, string dbHost, string dbName, int? tgDataWeek, long tgSize, int? flPackats, int? flVehCount, long flSize, int? rrOrders, long rrSize, long grossSize)
		{
			// SelectList fills every field through this constructor, in its column order.
			this.CompCode = compCode;
			this.TDay = tDay;
			this.Server = server;
			this.DbHost = dbHost;
			this.DbName = dbName;
			this.TgDataWeek = tgDataWeek;
			this.TgSize = tgSize;
			this.FlPackats = flPackats;
			this.FlVehCount = flVehCount;
			this.FlSize = flSize;
			this.RrOrders = rrOrders;
			this.RrSize = rrSize;
			this.GrossSize = grossSize;
		}
		
		/// <summary>
		/// Constructor de la clase con los campos que no pueden ser nulos
		/// </summary>
		public ImShardSizeSurvey(string compCode, DateTime tDay, string server, string dbHost, string dbName)
		{
			// Sets only the key and location fields. The int? counts stay null and every long size
			// stays 0 until set.
			this.CompCode = compCode;
			this.TDay = tDay;
			this.Server = server;
			this.DbHost = dbHost;
			this.DbName = dbName;
		}
		
		/// <summary>
		/// Actualiza la tabla con el objeto
		/// </summary>
		public string Update(Data.DataClients.Interface.ISql sql)
		{
			// The update statement comes from the tagged properties of this instance and is
			// returned after it runs.
			string query = SqlAtt.GetUpdateQuery(this);
			
			sql.ExecNon(query);
			
			return query;
		}
		
		/// <summary>
		/// Inserta el objeto en la tabla
		/// </summary>
		public string Insert(Data.DataClients.Interface.ISql sql)
		{
			// True is passed here where the auto-id classes pass false, together with the Ignore
			// option. No LastInsertID is read, because the key is supplied by the caller.
			string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.Ignore);
			
			sql.ExecNon(query);
			
			return query;
		}
		
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		public static ImShardSizeSurvey Select(Data.DataClients.Interface.ISql sql, string compCode, DateTime dt)
		{
			// The key parts are escaped separately: the code through Esc and the day through
			// EscDate.
			string where = "comp_code = " + sql.Esc(compCode) + " AND " + "t_day = " + sql.EscDate(dt);
			
			List<ImShardSizeSurvey> objectList = SelectList(sql, where);
			
			// Returns null if no row matches, otherwise the first one.
			if (objectList.Count == 0) {
				return null;
			}
			
			return objectList[0];
		}
		
		/// <summary>
		/// Selecciona la tabla con DbMysqlDataReader, solo para filtros mayores
		/// </summary>
		public static List<ImShardSizeSurvey> SelectList(Data.DataClients.Interface.ISql sql, string where = null)
		{
			List<ImShardSizeSurvey> objectList = new List<ImShardSizeSurvey>();
			
			// The column order must match the reader calls below and the 13-argument constructor.
			string query = "SELECT comp_code, t_day, server, db_host, db_name, tg_data_week, tg_size, fl_packats, fl_veh_count, fl_size, rr_orders, rr_size, gross_size FROM im_shard_size_survey";
			
			// The filter is added as given, so escaping is left to the caller.
			if (!string.IsNullOrEmpty(where)) {
				query += " WHERE " + where;
			}
			
			int fieldPos = 0;
			
			using (Data.DataClients.Interface.IRtMySqlDataReader reader = sql.Exec(query))
			{
				while (reader.Read())
				{
					// Resets the index so each row reads columns 0 to 12 in order.
					fieldPos = 0;

					ImShardSizeSurvey obj = new ImShardSizeSurvey(
				  		reader.GetString(fieldPos++), 
				  		reader.GetDateTime(fieldPos++), 
				  		reader.GetStringN(fieldPos++),
				  		reader.GetString(fieldPos++), 
				  		reader.GetString(fieldPos++), 
				  		reader.GetInt32N(fieldPos++), 
				  		reader.GetInt64(fieldPos++), 
				  		reader.GetInt32N(fieldPos++), 
				  		reader.GetInt32N(fieldPos++), 
				  		reader.GetInt64(fieldPos++), 
				  		reader.GetInt32N(fieldPos++), 
				  		reader.GetInt64(fieldPos++), 
				  		reader.GetInt64(fieldPos++)
					 );
					
					objectList.Add(obj);
				}
			}
			
			return objectList;
		}
	}
}
