/*
 * Represents one row of qp_exceptions, a logged error with its level, host, message, stack trace
 * and handling status, and moves it to and from the database. New entries are built with the
 * public constructor and saved with Insert, which reads back the generated Id. SelectList rebuilds
 * rows through the private constructor, whose string arguments pass through _level and _handled to
 * become enums. Handled has a public setter, so a loaded row can be re-marked and saved with
 * Update. BulkInsert writes many rows as batched multi-row INSERT statements.
 */
using System;

using VelvoVex.Data.DataClients.MySqlConnector;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace VelvoVex.Core.DAO.Objects
{
	// ReSharper disable All
    [SqlName("qp_exceptions", false, true, false, false, false)]
    public class QpExceptions : IDbCrud
    {   
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }
        /// <summary>
        /// The level column maps to this string. Level is not nullable, so there is no null check:
        /// reads give the ELevel description text and writes parse the text back.
        /// </summary>
        [SqlName("level")]
        public string _level 
        {
          get { return Level.GetEnumDescription(); } 
          set { Level = (ELevel)EnumExtension.Parse(typeof(ELevel), value); }
        }
        public ELevel Level { get; private set; }
        [SqlName("host_name")]
        public string HostName { get; private set; }
        /// <summary>
        /// T has a private setter and the public constructor does not take it. A new object
        /// therefore holds default(DateTime) here, and only rows loaded by SelectList carry the
        /// stored value.
        /// </summary>
        [SqlName("t", false, true, false, true, false)]
        public DateTime T { get; private set; }
        [SqlName("message")]
        public string Message { get; private set; }
        [SqlName("stack_trace")]
        public string StackTrace { get; private set; }
        [SqlName("handled")]
        public string _handled 
        {
          get { return Handled.GetEnumDescription(); } 
          set { Handled = (EHandled)EnumExtension.Parse(typeof(EHandled), value); }
        }
        public EHandled Handled { get; set; }

        /// <summary>
        /// T is left out of this text. ToString_PrimaryKey gives only the key, for example [PK
        /// Id='7' ].
        /// </summary>
        public override string ToString()
        {
          return string.Format("[QpExceptions " + 
						"Id='{0}' " + 
						"Level='{1}' " + 
						"HostName='{2}' " + 
						"Message='{3}' " + 
						"StackTrace='{4}' " + 
						"Handled='{5}' " + 
		 "]", Id, Level, HostName, Message, StackTrace, Handled );
        }

        public string ToString_PrimaryKey()
        {
          return string.Format("[PK " + 
						"Id='{0}' " + 
		 "]", Id );
        }

		/// <summary>
		/// Id and T are not taken here; Id is filled in later by Insert.
		/// </summary>
		public QpExceptions(ELevel level, string hostName, string message, string stackTrace, EHandled handled)
		{
          Level = level;
          HostName = hostName;
          Message = message;
          StackTrace = stackTrace;
          Handled = handled;
		}


		/// <summary>
		/// This constructor is private and used only by SelectList. For every loaded row, the level
		/// and handled strings are parsed into enums by the _level and _handled setters.
		/// </summary>
		private QpExceptions( int id, string level, string hostName, DateTime t, string message, string stackTrace, string handled )
		{
          Id = id;
          _level = level;
          HostName = hostName;
          T = t;
          Message = message;
          StackTrace = stackTrace;
          _handled = handled;
		}



		public string Update( ISql sql )
		{
			string query = SqlAtt.GetUpdateQuery( this );
			sql.ExecNon( query );
			return query;
		}
		// ********************  INSERT  ********************
		public string Insert( ISql sql )
		{
			string query = SqlAtt.GetInsertQuery( this );
			sql.ExecNon( query );
			Id = (int)sql.LastInsertID;  // AUHTO INCREMENET Primary Key or is Char Key
			return query;
		}

		#region SELECTS
		// ********************  SELECT WHERE PRIMARY KEY  ********************
		public static QpExceptions Select( ISql sql, int id )
		{
          // The id is passed through sql.Esc before it is placed in the condition. The method
          // returns null when no row matches.
          string where = "id = " + sql.Esc(id) ;
          var list = SelectList( sql, where );
			if( list.Count == 0 ) return null;
			return list[ 0 ];
		}

		// ********************  SELECT ALL FIELDS  ********************
		public static List<QpExceptions> SelectList( ISql sql, string where = null )
		{
      var list = new List<QpExceptions>( );

      string query = "SELECT id, level, host_name, t, message, stack_trace, handled FROM qp_exceptions";

        if( !string.IsNullOrEmpty( where ) ) 
          query += " WHERE " + where;
				int i=0;
        using( var rdr = sql.Exec( query ) )
          while( rdr.Read( ) )
          {
            i = 0;
            QpExceptions item = new QpExceptions( rdr.GetInt32(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetDateTime(i++), rdr.GetString(i++), rdr.GetString(i++), rdr.GetString(i++) );
            list.Add( item );
          }
			return list;
		}

		public static void BulkInsert( ISql sqlPar, IEnumerable<QpExceptions> items, bool includePrimaryKey = false )
		{
          // An empty sequence returns at once, so no header-only statement is ever run.
          if( items.Count() == 0 ) return;
          StringBuilder query = new StringBuilder();
          foreach( var item in items )
          {
            if( query.Length == 0 ) query.Append( SqlAtt.GetInsertHeader( item, includePrimaryKey) );
            else query.Append( ", " );
            query.Append( SqlAtt.GetInsertRow( item, includePrimaryKey ) );
            // The first item of each batch writes the INSERT header and its row, and each later
            // item adds a comma and its row. Once the text passes 1047552 characters it is
            // executed and cleared, so the next item starts a new header. A batch can therefore
            // end one row past that length.
            if( query.Length > 1047552 ) { sqlPar.ExecNon( query ); query.Length = 0; }
          }
          // Runs the last partial batch. It is skipped when the final row has just triggered a
          // flush and left the builder empty.
          if( query.Length > 0 ) sqlPar.ExecNon( query );
		}


      public enum EHandled
      {
        [Description("new")] @new,
        [Description("written_off")] writtenOff,
        [Description("investigating")] investigating,
        [Description("handled")] handled
      }
      public enum ELevel
      {
        [Description("info")] info,
        [Description("warn")] warn,
        [Description("error")] error
      }
		#endregion SELECTS
	}
}
