/*
 * Reads MySQL's INFORMATION_SCHEMA.PROCESSLIST into one object per server thread, holding its id,
 * user, host, database, command, seconds in the current state and state text. The class is
 * read-only: there is only SelectList, with no Insert or Update, and the single constructor takes
 * every column. A caller filters with a raw condition appended after WHERE, such as COMMAND =
 * 'Sleep'.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
	// ReSharper disable All
    [SqlName("PROCESSLIST", false, true, false, false, false)]
    public class ProcessList
    {   
        /// <summary>
        /// The id is held as ulong and read with GetUInt64.
        /// </summary>
        [SqlName("ID")]
        public ulong Id { get; private set; }
        [SqlName("USER")]
        public string User { get; private set; }
        [SqlName("HOST")]
        public string Host { get; private set; }
        [SqlName("DB")]
        public string Db { get; private set; }
        [SqlName("COMMAND")]
        public string Command { get; private set; }
        [SqlName("TIME")]
        public int Time { get; private set; }
        [SqlName("STATE")]
        public string State { get; private set; }

        public override string ToString()
        {
          return string.Format("[ProcessList " + 
						"Id='{0}' " + 
						"User='{1}' " + 
						"Host='{2}' " + 
						"Db='{3}' " + 
						"Command='{4}' " + 
						"Time='{5}' " + 
						"State='{6}' " + 
		 "]", Id, User, Host, Db, Command, Time, State );
        }                   

		public ProcessList( ulong id, string user, string host, string db, string command, int time, string state )
		{
          Id = id;
          User = user;
          Host = host;
          Db = db;
          Command = command;
          Time = time;
          State = state;
		}


		#region SELECTS

		// ********************  SELECT ALL FIELDS  ********************
		public static List<ProcessList> SelectList( ISql sql, string where = null )
		{
      var list = new List<ProcessList>( );

      // The table name is qualified with its schema, so it does not depend on the connection's default database.
      string query = "SELECT ID, USER, HOST, DB, COMMAND, TIME, STATE FROM INFORMATION_SCHEMA.PROCESSLIST";

        if( !string.IsNullOrEmpty( where ) ) 
          query += " WHERE " + where;
				// Reads go by position, so i is reset to 0 for each row, and the column order in
				// the query must match the constructor's parameters.
				int i=0;
        using( var rdr = sql.Exec( query ) )
          while( rdr.Read( ) )
          {
            i = 0;
            // DB and STATE use the nullable string getter, since a thread may have no default
            // database and may have no state. The other columns use the plain getters.
            ProcessList item = new ProcessList( rdr.GetUInt64(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetStringN(i++), rdr.GetString(i++), rdr.GetInt32(i++), rdr.GetStringN(i++) );
            list.Add( item );
          }
			return list;
		}
		#endregion SELECTS
	}
}
