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
   /// <para>SQL-Table: lua_script_location_audit </para>
   /// <para>Date:        03. Mai.2019 14:06:16 </para>
   /// </summary>
   [SqlName("lua_script_location_audit", false, true)]
   public class LuaScriptLocationAudit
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

      [SqlName("system_name", false, true)]
      public String _systemName { get { return SystemName.GetEnumDescription(); } set { SystemName = (ELuaSystemName)EnumExtension.Parse( typeof( ELuaSystemName ), value ); } }
      public ELuaSystemName SystemName { get; private set; }

      [SqlName("system_location", false, true)]
      public String SystemLocation { get; private set; }

      [SqlName("script_call_method", false, true)]
      public String ScriptCallMethod { get; private set; }

      [SqlName("input_classes", false, true)]
      public String InputClasses { get; private set; }

      [SqlName("output_classes", false, true)]
      public String OutputClasses { get; private set; }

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
         return String.Format( "[LuaScriptLocationAudit AuditId='{0}' Dml='{1}' Id='{2}' SystemName='{3}' SystemLocation='{4}' ScriptCallMethod='{5}' InputClasses='{6}' OutputClasses='{7}' MysqlUser='{8}' ]", AuditId, Dml, Id, SystemName, SystemLocation, ScriptCallMethod, InputClasses, OutputClasses, MysqlUser );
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
      LuaScriptLocationAudit(Int32 auditId, DateTime t, String dml, Int32 id, String systemName, String systemLocation, String scriptCallMethod, String inputClasses, String outputClasses, String mysqlUser)
      {
         AuditId = auditId;
         T = t;

         this._dml = dml;

         Id = id;
         this._systemName = systemName;
         SystemLocation = systemLocation;
         ScriptCallMethod = scriptCallMethod;
         InputClasses = inputClasses;
         OutputClasses = outputClasses;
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
      public static LuaScriptLocationAudit Select(ISql sql, Int32 auditId)
      {
         String where = "audit_id = " + sql.Esc( auditId );

         List<LuaScriptLocationAudit> list = SelectList( sql, where );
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
      public static List<LuaScriptLocationAudit> SelectList(ISql sql, String where = null)
      {
         List<LuaScriptLocationAudit> selectList = new List<LuaScriptLocationAudit>();

         String query = "SELECT audit_id, t, dml, id, system_name, system_location, script_call_method, input_classes, output_classes, mysql_user FROM lua_script_location_audit";
         if (!String.IsNullOrEmpty( where )) {
            query += " WHERE " + where;
         }
         int i = 0;

         using (IRtMySqlDataReader reader = sql.Exec( query )) {
            while ( reader.Read() ) {
               i = 0;
               LuaScriptLocationAudit item = new LuaScriptLocationAudit(
                  // see properties order in table definition
                  reader.GetInt32( i++ ),
                  reader.GetDateTime( i++ ),
                  reader.GetString( i++ ),
                  reader.GetInt32( i++ ),
                  reader.GetString( i++ ),
                  reader.GetString( i++ ),
                  reader.GetString( i++ ),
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
      public static void BulkInsert(ISql sqlPar, IEnumerable<LuaScriptLocationAudit> items, bool includePrimaryKey = false)
      {
         if (items.Count() == 0) {
            return;
         }

         StringBuilder sbInsert = new StringBuilder();

         foreach (LuaScriptLocationAudit item in items) {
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
   } // end of class LuaScriptLocationAudit
}
