using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
   /// <summary>
   /// <para>SQL-Table: lua_script_audit </para>
   /// <para>Date:        03. Mai.2019 14:06:16 </para>
   /// </summary>
   [SqlName("lua_script_audit", false, true)]
   public class LuaScriptAudit
   {

      /// <summary>
      /// Represents enum of insert, update or delete
      /// </summary>
      public enum EDml
      {
         /// <summary>
         /// insert
         /// </summary>
         [Description("insert")]
         insert,
         /// <summary>
         /// update
         /// </summary>
         [Description("update")]
         update,
         /// <summary>
         /// delete
         /// </summary>
         [Description("delete")]
         delete
      }

      #region Class members

      [SqlName("audit_id", true, true)]
      public Int32 AuditId { get; private set; }

      [SqlName("t", false, true, false, true)]
      public DateTime T { get; private set; }

      [SqlName("dml", false, true)]
      public String _dml { get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse( typeof( EDml ), value ); } }
      public EDml Dml { get; private set; }

      [SqlName("id", false, true)]
      public Int32 Id { get; private set; }

      [SqlName("location_id", false, true)]
      public Int32 LocationId { get; private set; }

      [SqlName("comp_code", false, true)]
      public String CompCode { get; private set; }

      [SqlName("author", false, true)]
      public String Author { get; private set; }

      [SqlName("default_script", false, true)]
      public Boolean DefaultScript { get; private set; }

      [SqlName("name", false, true)]
      public String Name { get; private set; }

      [SqlName("test_works", false, true)]
      public Boolean TestWorks { get; private set; }

      [SqlName("test_t", false, true)]
      public DateTime? TestT { get; private set; }

      [SqlName("last_change_log", false, true)]
      public String LastChangeLog { get; private set; }

      [SqlName("script", false, true)]
      public String Script { get; private set; }

      [SqlName("mysql_user", false, true)]
      public String MysqlUser { get; private set; }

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
         return String.Format( "[LuaScriptAudit AuditId='{0}' Dml='{1}' Id='{2}' LocationId='{3}' CompCode='{4}' Author='{5}' DefaultScript='{6}' Name='{7}' TestWorks='{8}' TestT='{9}' LastChangeLog='{10}' Script='{11}' MysqlUser='{12}' ]", AuditId, Dml, Id, LocationId, CompCode, Author, DefaultScript, Name, TestWorks, TestT.MyDt(), LastChangeLog, Script, MysqlUser );
      }

      /// <summary>
      /// This method creates a simple string representation of this instance.
      /// Suitable for logging or simmilar purpouse.
      /// </summary>
      /// <returns></returns>
      [DebuggerStepThrough]
      public string ToString_PrimaryKey()
      {
         return String.Format( "[PK AuditId='{0}' ]", AuditId );
      }

      #endregion ToString

      #region Constructors

      /// <summary>
      /// This constructor should by used as a basic loader from database.
      /// </summary>
      [DebuggerStepThrough]
      LuaScriptAudit(Int32 auditId, DateTime t, String dml, Int32 id, Int32 locationId, String compCode, String author, Boolean defaultScript, String name, Boolean testWorks, DateTime? testT, String lastChangeLog, String script, String mysqlUser)
      {
         AuditId = auditId;
         T = t;

         this._dml = dml;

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
         MysqlUser = mysqlUser;
      }

      #endregion Constructors

      #region Static methods

      /// <summary>
      /// This method selects instance from database if exists.
      /// </summary>
      /// <param name="auditId">Primary key column (see class documentation)</param>
      /// <returns></returns>
      [DebuggerStepThrough]
      public static LuaScriptAudit Select(ISql sql, Int32 auditId)
      {
         String where = "audit_id = " + sql.Esc( auditId );

         List<LuaScriptAudit> list = SelectList( sql, where );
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
      public static List<LuaScriptAudit> SelectList(ISql sql, String where = null)
      {
         List<LuaScriptAudit> selectList = new List<LuaScriptAudit>();

         String query = "SELECT audit_id, t, dml, id, location_id, comp_code, author, default_script, name, test_works, test_t, last_change_log, script, mysql_user FROM lua_script_audit";
         if (!String.IsNullOrEmpty( where )) {
            query += " WHERE " + where;
         }
         int i = 0;

         using (IRtMySqlDataReader reader = sql.Exec( query )) {
            while ( reader.Read() ) {
               i = 0;
               LuaScriptAudit item = new LuaScriptAudit(
                  // see properties order in table definition
                  reader.GetInt32( i++ ),
                  reader.GetDateTime( i++ ),
                  reader.GetString( i++ ),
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
                  reader.GetString( i++ )
               );

               selectList.Add( item );
            }
         }
         return selectList;
      }

      #endregion Static methods
      #region BulkInsert

      [DebuggerStepThrough]
      public static void BulkInsert(ISql sqlPar, IEnumerable<LuaScriptAudit> items, bool includePrimaryKey = false)
      {
         if (items.Count() == 0) {
            return;
         }

         StringBuilder sbInsert = new StringBuilder();

         foreach (LuaScriptAudit item in items) {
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
   } // end of class LuaScriptAudit
}
