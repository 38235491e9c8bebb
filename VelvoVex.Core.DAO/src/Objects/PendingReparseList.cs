/*
 * Keeps pending_reparse_list rows keyed by mem_code, each holding a start time, with helpers to
 * add, read and clear them. AddMemCode looks the member up with Select. It inserts a new row when
 * none exists, and otherwise moves TStart only when the new time is earlier, so each member keeps
 * the earliest start requested. Delete empties the whole table.
 */
using System;

using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.Objects
{
	// ReSharper disable All
    [SqlName("pending_reparse_list", false, true, false, false, false)]
    public class PendingReparseList
    {   
        [SqlName("mem_code", true, true, false, false, false)]
        public int MemCode { get; private set; }
        [SqlName("t_start")]
        public DateTime TStart { get; private set; }
        /// <summary>
        /// Only the three-argument constructor used by SelectList sets this property. A row built
        /// with the two-argument constructor holds default(DateTime) here, and ToString leaves it
        /// out.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        public override string ToString()
        {
          return string.Format("[PendingReparseList " + 
						"MemCode='{0}' " + 
						"TStart='{1}' " + 
		 "]", MemCode, TStart.MyDt( ) );
        }                   

		public PendingReparseList()
		{
		}

		public PendingReparseList( int memCode, DateTime tStart, DateTime created )
		{
          MemCode = memCode;
          TStart = tStart;
          Created = created;
    }

		public PendingReparseList( int memCode, DateTime tStart )
		{
          MemCode = memCode;
          TStart = tStart;
		}

		// ********************  UPDATE  ********************
		public string Update( ISql sql )
		{
			string query = SqlAtt.GetUpdateQuery( this );
			sql.ExecNon( query );
			return query;
		}
		
		// ********************  INSERT  ********************
		public string Insert( ISql sql )
		{
			// No key is read back after the insert, because mem_code is supplied by the caller.
			string query = SqlAtt.GetInsertQuery( this, true );
			sql.ExecNon( query );
			return query;
		}

		#region MANNUAL
		/// <summary>
		/// Suppose a row holds TStart 10:00. Calling with 09:00 lowers it and runs Update, while
		/// calling with 11:00 leaves it alone and runs no query. When the existing row is kept, the
		/// returned object carries the stored TStart, not the argument.
		/// </summary>
		public static PendingReparseList AddMemCode( ISql sqlMain, int memCode, DateTime tStart )
		{
          var item = Select( sqlMain, memCode );
          if( item == null )
          {
            item = new PendingReparseList( memCode, tStart );
            item.Insert( sqlMain );
          }
          else if( item.TStart > tStart )
          {
            item.TStart = tStart;
            item.Update( sqlMain );
          }
          return item;
		}

		public static void Delete( ISql sqlMain )
		{
          // Removes every row in the table, not only one member's.
          string query = "DELETE FROM pending_reparse_list";
          sqlMain.ExecNon( query );
		}
		#endregion MANNUAL


		#region SELECTS
		// ********************  SELECT WHERE PRIMARY KEY  ********************
		public static PendingReparseList Select( ISql sqlMain, int memCode )
		{
          // mem_code is the key, so at most one row is expected. The method returns null when the
          // member has no pending entry.
          string where = "mem_code = " + memCode;
          var list = SelectList( sqlMain, where );
			if( list.Count == 0 ) return null;
			return list[ 0 ];
		}


		// ********************  SELECT ALL FIELDS  ********************
		public static List<PendingReparseList> SelectList( ISql sqlMain, string where = null )
		{
      var list = new List<PendingReparseList>( );

      string query = "SELECT mem_code, t_start, created FROM pending_reparse_list";

        if( !string.IsNullOrEmpty( where ) ) 
          query += " WHERE " + where;
				int i=0;
        using( var rdr = sqlMain.Exec( query ) )
          while( rdr.Read( ) )
          {
            i = 0;
            PendingReparseList item = new PendingReparseList( rdr.GetInt32(i++), rdr.GetDateTime(i++), rdr.GetDateTime(i++) );
            list.Add( item );
          }
			return list;
		}



		#endregion SELECTS
	}
}
