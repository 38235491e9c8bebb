using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
   /// <summary>
   /// <para>SQL-Table: lua_script </para>
   /// <para>Generation-Time: 03. Mai.2019 14:06:16 </para>
   /// </summary>
   [SqlName("lua_script", false, true)]
   public class LuaScript : IDbCrud
   {
      #region Class members

      [SqlName("id", true, true)]
      public Int32 Id { get; private set; }

      [SqlName("location_id", false, true)]
      public Int32 LocationId { get; private set; }

      [SqlName("comp_code", false, true)]
      public String CompCode { get; set; }

      [SqlName("author", false, true)]
      public String Author { get; set; }

      [SqlName("default_script", false, true)]
      public Boolean DefaultScript { get; set; }

      [SqlName("name", false, true)]
      public String Name { get; set; }

      [SqlName("test_works", false, true)]
      public Boolean TestWorks { get; set; }

      [SqlName("test_t", false, true)]
      public DateTime? TestT { get; set; }

      [SqlName("last_change_log", false, true)]
      public String LastChangeLog { get; set; }

      [SqlName("script", false, true)]
      public String Script { get; set; }

      [SqlName("created", false, true, false, true)]
      public DateTime Created { get; private set; }

      [SqlName("updated", false, true, false, true)]
      public DateTime Updated { get; private set; }

      #endregion Class members

      #region ToString

      /// <summary>
      /// This method creates a simple string representation of this instance.
      /// Suitable for persistency or simmilar purpouse.
      /// </summary>
      /// <returns></returns>
      [DebuggerStepThrough]
      public override String ToString()
      {
         return String.Format( "[LuaScript Id='{0}' LocationId='{1}' CompCode='{2}' Author='{3}' DefaultScript='{4}' Name='{5}' TestWorks='{6}' TestT='{7}' LastChangeLog='{8}' Script='{9}' ]", Id, LocationId, CompCode, Author, DefaultScript, Name, TestWorks, TestT.MyDt(), LastChangeLog, Script );
      }

      /// <summary>
      /// This method creates a simple string representation of this instance.
      /// Suitable for logging or simmilar purpouse.
      /// </summary>
      /// <returns></returns>
      [DebuggerStepThrough]
      public string ToString_PrimaryKey()
      {
         return String.Format( "[PK Id='{0}' ]", Id );
      }

      #endregion ToString

      #region Constructors

      /// <summary>
      /// This constructor is suitable for new object insert into database
      /// (all properties with enabled set)
      /// </summary>
      [DebuggerStepThrough]
      public LuaScript(Int32 locationId, String compCode, String author, Boolean defaultScript, String name, Boolean testWorks, DateTime? testT, String lastChangeLog, String script)
      {
         LocationId = locationId;

         CompCode = compCode;
         Author = author;
         DefaultScript = defaultScript;
         Name = name;
         TestWorks = testWorks;
         TestT = testT;
         LastChangeLog = lastChangeLog;
         Script = script;
      }

      /// <summary>
      /// This constructor should by used as a basic loader from database.
      /// </summary>
      [DebuggerStepThrough]
      LuaScript(Int32 id, Int32 locationId, String compCode, String author, Boolean defaultScript, String name, Boolean testWorks, DateTime? testT, String lastChangeLog, String script, DateTime created, DateTime updated)
      {
         Id = id;

         LocationId = locationId;

         CompCode = compCode;
         Author = author;
         DefaultScript = defaultScript;
         Name = name;
         TestWorks = testWorks;
         TestT = testT;
         LastChangeLog = lastChangeLog;
         Script = script;

         Created = created;
         Updated = updated;
      }

      #endregion Constructors

      #region Base methods

      /// <summary>
      /// This method updates this instance in database.
      /// </summary>
      /// <returns>the update SQL string</returns>
      [DebuggerStepThrough]
      public string Update(ISql sql)
      {
         String query = SqlAtt.GetUpdateQuery( this );
         sql.ExecNon( query );
         return query;
      }

      /// <summary>
      /// This method store new instance rows into database (insert).
      /// Also store primary key if correctly set.
      /// </summary>
      /// <returns>returns an insert SQL string</returns>
      [DebuggerStepThrough]
      public string Insert(ISql sql)
      {
         String query = SqlAtt.GetInsertQuery( this );
         sql.ExecNon( query );

         Id = (Int32)sql.LastInsertID;
         return query;
      }

      #endregion Base methods

      #region Static methods

      /// <summary>
      /// This method selects instance from database if exists.
      /// </summary>
      /// <param name="id">Primary key column (see class documentation)</param>
      /// <returns></returns>
      [DebuggerStepThrough]
      public static LuaScript Select(ISql sql, Int32 id)
      {
         String where = "id = " + sql.Esc( id );

         List<LuaScript> list = SelectList( sql, where );
         if (list.Count == 0) {
            return null;
         }
         return list[0];
      }

      /// <summary>
      /// This method loads instance rows from database (select), filter as optional parameter.
      /// If where optional parameter is not set, it returns every row in database table.
      /// </summary>
      /// <param name="sql">instnace of database client</param>
      /// <param name="where">where clause is optional</param>
      [DebuggerStepThrough]
      public static List<LuaScript> SelectList(ISql sql, String where = null)
      {
         List<LuaScript> selectList = new List<LuaScript>();

         String query = "SELECT id, location_id, comp_code, author, default_script, name, test_works, test_t, last_change_log, script, created, updated FROM lua_script";
         if (!String.IsNullOrEmpty( where )) {
            query += " WHERE " + where;
         }
         int i = 0;

         using (IRtMySqlDataReader reader = sql.Exec( query )) {
            while ( reader.Read() ) {
               i = 0;
               LuaScript item = new LuaScript(
                  // see properties order in table definition
                  reader.GetInt32( i++ ),
                  reader.GetInt32( i++ ),
                  reader.GetStringN( i++ ),
                  reader.GetString( i++ ),
                  reader.GetBoolean( i++ ),
                  reader.GetString( i++ ),
                  reader.GetBoolean( i++ ),
                  reader.GetDateTimeN( i++ ),
                  reader.GetString( i++ ),
                  reader.GetString( i++ ),
                  reader.GetDateTime( i++ ),
                  reader.GetDateTime( i++ )
               );

               selectList.Add( item );
            }
         }
         return selectList;
      }

      #endregion Static methods
      #region BulkInsert

      [DebuggerStepThrough]
      public static void BulkInsert(ISql sqlPar, IEnumerable<LuaScript> items, bool includePrimaryKey = false)
      {
         if (items.Count() == 0) {
            return;
         }

         StringBuilder sbInsert = new StringBuilder();

         foreach (LuaScript item in items) {
            if (sbInsert.Length == 0) {
               sbInsert.Append( SqlAtt.GetInsertHeader( item, includePrimaryKey ) );
            }
            else {
               sbInsert.Append( ", " );
            }
            sbInsert.Append( SqlAtt.GetInsertRow( item, includePrimaryKey ) );

            if (sbInsert.Length > 1047552) {
               sqlPar.ExecNon( sbInsert );
               sbInsert.Length = 0;
            }
         }

         if (sbInsert.Length > 0) {
            sqlPar.ExecNon( sbInsert );
         }
      }

      #endregion BulkInsert
   } // end of class LuaScript
}
