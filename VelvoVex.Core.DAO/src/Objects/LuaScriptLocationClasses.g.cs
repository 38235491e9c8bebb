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
   /// <para>SQL-Table: lua_script_location </para>
   /// <para>Generation-Time: 03. Mai.2019 14:06:16 </para>
   /// </summary>
   [SqlName("lua_script_location", false, true)]
   public class LuaScriptLocation : IDbCrud
   {
      #region Class members

      [SqlName("id", true, true)]
      public Int32 Id { get; private set; }

      [SqlName("system_name", false, true)]
      public String _systemName { get { return SystemName.GetEnumDescription(); } set { SystemName = (ELuaSystemName)EnumExtension.Parse( typeof( ELuaSystemName ), value ); } }
      public ELuaSystemName SystemName { get; set; }

      [SqlName("system_location", false, true)]
      public String SystemLocation { get; set; }

      [SqlName("script_call_method", false, true)]
      public String ScriptCallMethod { get; set; }

      [SqlName("input_classes", false, true)]
      public String InputClasses { get; set; }

      [SqlName("output_classes", false, true)]
      public String OutputClasses { get; set; }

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
         return String.Format( "[LuaScriptLocation Id='{0}' SystemName='{1}' SystemLocation='{2}' ScriptCallMethod='{3}' InputClasses='{4}' OutputClasses='{5}' ]", Id, SystemName, SystemLocation, ScriptCallMethod, InputClasses, OutputClasses );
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
      public LuaScriptLocation(ELuaSystemName systemName, String systemLocation, String scriptCallMethod, String inputClasses, String outputClasses)
      {
         SystemName = systemName;
         SystemLocation = systemLocation;
         ScriptCallMethod = scriptCallMethod;
         InputClasses = inputClasses;
         OutputClasses = outputClasses;
      }

      /// <summary>
      /// This constructor should by used as a basic loader from database.
      /// </summary>
      [DebuggerStepThrough]
      LuaScriptLocation(Int32 id, String systemName, String systemLocation, String scriptCallMethod, String inputClasses, String outputClasses, DateTime created, DateTime updated)
      {
         Id = id;

         this._systemName = systemName;
         SystemLocation = systemLocation;
         ScriptCallMethod = scriptCallMethod;
         InputClasses = inputClasses;
         OutputClasses = outputClasses;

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
      public static LuaScriptLocation Select(ISql sql, Int32 id)
      {
         String where = "id = " + sql.Esc( id );

         List<LuaScriptLocation> list = SelectList( sql, where );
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
      public static List<LuaScriptLocation> SelectList(ISql sql, String where = null)
      {
         List<LuaScriptLocation> selectList = new List<LuaScriptLocation>();

         String query = "SELECT id, system_name, system_location, script_call_method, input_classes, output_classes, created, updated FROM lua_script_location";
         if (!String.IsNullOrEmpty( where )) {
            query += " WHERE " + where;
         }
         int i = 0;

         using (IRtMySqlDataReader reader = sql.Exec( query )) {
            while ( reader.Read() ) {
               i = 0;
               LuaScriptLocation item = new LuaScriptLocation(
                  // see properties order in table definition
                  reader.GetInt32( i++ ),
                  reader.GetString( i++ ),
                  reader.GetString( i++ ),
                  reader.GetString( i++ ),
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
      public static void BulkInsert(ISql sqlPar, IEnumerable<LuaScriptLocation> items, bool includePrimaryKey = false)
      {
         if (items.Count() == 0) {
            return;
         }

         StringBuilder sbInsert = new StringBuilder();

         foreach (LuaScriptLocation item in items) {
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
   } // end of class LuaScriptLocation
}
