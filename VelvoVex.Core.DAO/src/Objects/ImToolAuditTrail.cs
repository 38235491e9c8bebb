using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    //AUTO GENERATED CODE - PLEASE DO NOT CHANGE
    //Generated on: 2026-02-13 08:35:21

    /// <summary>[ImToolAuditTrail] This table holds details for all runs of tools, cmdb, etc.
    /// These audit trail stamps all data this tool edits in the database and can be used to reverse/undo changes made by this run.
    /// This table will be in the IM database and all other database will have read access (in cases spanning multiple read-only and read/write dbs) 
    /// </summary><remarks> 
    /// </remarks>
    [SqlName("im_tool_audit_trail", false, true, false, false, false)]
    public class ImToolAuditTrail
    {
        #region Fields
        #endregion

        #region Constructors

        /// <summary>Create a new ImToolAuditTrail object.<br /> 
        /// Using this constructor will ensure that all the mandatory fields are set</summary>
        /// <remarks>Note: Auto increment fields and fields with default values will not be set</remarks>
        /// <param name="compCode">Set <see cref="CompCode"/>Type VARCHAR(3)</param>
        /// <param name="memCode">Set <see cref="MemCode"/></param>
        /// <param name="vehCode">Set <see cref="VehCode"/></param>
        /// <param name="tStart">Set <see cref="TStart"/>Type DATETIME</param>
        /// <param name="tEnd">Set <see cref="TEnd"/>Type DATETIME</param>
        /// <param name="systemName">Set <see cref="SystemName"/></param>
        /// <param name="systemUser">Set <see cref="SystemUser"/>Type VARCHAR(80)</param>
        /// <param name="reason">Set <see cref="Reason"/>Type MEDIUMTEXT</param>
        /// <param name="tool">Set <see cref="Tool"/></param>
        [DebuggerStepThrough]
        public ImToolAuditTrail(String compCode, int? memCode, String vehCode, DateTime tStart, DateTime? tEnd, ESystemName systemName, String systemUser, String reason, ETool tool)
        {
            // Id and TRun are not set here, and Id is filled in only by Insert.
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.VehCode = vehCode;
            this.TStart = tStart;
            this.TEnd = tEnd;
            this.SystemName = systemName;
            this.SystemUser = systemUser;
            this.Reason = reason;
            this.Tool = tool;
        }

        /// <summary>Initializes a new instance of the <see cref="ImToolAuditTrail" /> class.</summary>
        /// <param name="id">Create with Id</param>
        /// <param name="compCode">Create with CompCode</param>
        /// <param name="memCode">Create with MemCode</param>
        /// <param name="vehCode">Create with VehCode</param>
        /// <param name="tRun">Create with TRun</param>
        /// <param name="tStart">Create with TStart</param>
        /// <param name="tEnd">Create with TEnd</param>
        /// <param name="systemName">Create with SystemName</param>
        /// <param name="systemUser">Create with SystemUser</param>
        /// <param name="reason">Create with Reason</param>
        /// <param name="tool">Create with Tool</param>
        [DebuggerStepThrough]
        private ImToolAuditTrail(int id, String compCode, int? memCode, String vehCode, DateTime tRun, DateTime tStart, DateTime? tEnd, String systemName, String systemUser, String reason, String tool)
        {
            this.Id = id;
            this.CompCode = compCode;
            this.MemCode = memCode;
            this.VehCode = vehCode;
            this.TRun = tRun;
            this.TStart = tStart;
            this.TEnd = tEnd;
            // System name and tool arrive as column text and are assigned through the string
            // properties, so they are parsed into their enums by Description.
            this._systemName = systemName;
            this.SystemUser = systemUser;
            this.Reason = reason;
            this._tool = tool;
        }

        #endregion

        #region Properties

        #region Primary Keys
        #endregion

        /// <summary>Database field [ImToolAuditTrail.Id]</summary>
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }
        /// <summary>Database field [ImToolAuditTrail.CompCode]</summary>
        [SqlName("comp_code", false, true, false, false, false)]
        public String CompCode { get; private set; }
        /// <summary>Database field [ImToolAuditTrail.MemCode]</summary>
        [SqlName("mem_code", false, true, false, false, false)]
        public int? MemCode { get; private set; }
        /// <summary>Database field [ImToolAuditTrail.VehCode]</summary>
        [SqlName("veh_code", false, true, false, false, false)]
        public String VehCode { get; private set; }
        /// <summary>Database field [ImToolAuditTrail.TRun]</summary>
        [SqlName("t_run", false, true, false, true, false)]
        public DateTime TRun { get; private set; }
        /// <summary>Database field [ImToolAuditTrail.TStart]</summary>
        [SqlName("t_start", false, true, false, false, false)]
        public DateTime TStart { get; private set; }
        /// <summary>Database field [ImToolAuditTrail.TEnd]</summary>
        [SqlName("t_end", false, true, false, false, false)]
        public DateTime? TEnd { get; private set; }
        /// <summary>Database field [ImToolAuditTrail._systemName]</summary>
        [SqlName("system_name", false, true, false, false, false)]
        public string _systemName
        {
            get
            {
                // This bridges ESystemName and the column text. The SqlName attribute sits on this
                // property, so generated queries use the Description text rather than the member
                // name.
                return SystemName.GetEnumDescription();
            }
            set
            {
                this.SystemName = (ESystemName)EnumExtension.Parse(typeof(ESystemName), value);
            }
        }

        /// <summary>Database field [ImToolAuditTrail.SystemName]</summary>
        public ESystemName SystemName { get; private set; }

        /// <summary>Database field [ImToolAuditTrail.SystemUser]</summary>
        [SqlName("system_user", false, true, false, false, false)]
        public String SystemUser { get; private set; }
        /// <summary>Database field [ImToolAuditTrail.Reason]<br /> An explanation as to why this run was executed.    Type=MEDIUMTEXT This is a nullable field.</summary>
        [SqlName("reason", false, true, false, false, false)]
        public String Reason { get; private set; }
        /// <summary>Database field [ImToolAuditTrail._tool]</summary>
        [SqlName("tool", false, true, false, false, false)]
        public string _tool
        {
            get
            {
                // As with system name, the tool column is written and read as the Description text
                // of ETool.
                return Tool.GetEnumDescription();
            }
            set
            {
                this.Tool = (ETool)EnumExtension.Parse(typeof(ETool), value);
            }
        }

        /// <summary>Database field [ImToolAuditTrail.Tool]</summary>
        public ETool Tool { get; private set; }

        #endregion

        #region Custom ToString

        /// <summary>Override method to meet requirements for custom display</summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[ImToolAuditTrail Id='{Id}' CompCode='{CompCode}' MemCode='{MemCode}' VehCode='{VehCode}' TStart='{TStart.MyDt()}' TEnd='{TEnd.MyDt()}' SystemName='{SystemName}' SystemUser='{SystemUser}' Reason='{Reason}' Tool='{Tool}' ]";
        }
        #endregion

        #region Update
        /// <summary>Make data updateing call to database using primary key</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <returns>string containing query.</returns>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            // The update is keyed by Id, so it only finds the intended row once Id has been filled
            // in by Insert or by a read.
            string sqlToExec = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlToExec);
            return sqlToExec;
        }
        #endregion

        #region Insert

        /// <summary>Make data inserting call to database</summary>
        /// <param name="sql">A type <see cref="ISql"/> database connection</param>
        /// <returns>string containing query.</returns>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            // Passing false leaves id out of the column list so the database assigns it.
            string sqlToExec = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.insert);
            sql.ExecNon(sqlToExec);
            // The id is assigned by the database as an auto-increment value, so it is read back
            // from the connection straight after the insert. An object that has not been inserted
            // yet has Id 0.
            Id = (int)sql.LastInsertID;
            return sqlToExec;
        }

        #endregion //Insert

        #region Select Statements

        /// <summary>Gets single ImToolAuditTrail object for a value of the PrimaryKey [ImToolAuditTrail.Id]</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <param name="id">Select by PrimaryKey [ImToolAuditTrail.Id] This is an option PrimaryKey field</param>
        /// <returns>
        /// If not found then <c>null</c> is returned.
        /// </returns>
        [DebuggerStepThrough]
        public static ImToolAuditTrail Select(ISql sql, int id)
        {
            // The column name is unqualified, which is enough because SelectList reads from this
            // one table alone.
            string where =
                "id = " + sql.Esc(id)
            ;
            // SelectList is reused for the lookup. Since id is the key, at most one row is
            // expected, and an empty list gives null.
            List<ImToolAuditTrail> list = SelectList(sql, where);
            if (list.Count == 0) { return null; }
            return list[0];
        }

        //------------------------------------

        /// <summary>Returns a List of ImToolAuditTrail objects</summary>
        /// <param name="sql">A type <see cref="ISql" /> database connection</param>
        /// <param name="where">The where clause.<br />This will be inserted after the 'WHERE' statement in the MySql query<br />If 'null' or empty string is sent then all available records will be returned.<br />For more detail please read 'Comments for Method "GetList(string className, string where)"</param>
        /// <returns>List of type ImToolAuditTrail</returns>
        [DebuggerStepThrough]
        public static List<ImToolAuditTrail> SelectList(ISql sql, string where = null)
        {
            List<ImToolAuditTrail> outList = new List<ImToolAuditTrail>();
            // This column list and the constructor arguments below share one order, so changing
            // either means changing both.
            string query = "SELECT id, comp_code, mem_code, veh_code, t_run, t_start, t_end, system_name, system_user, reason, tool FROM im_tool_audit_trail";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }
            int fi = 0;
            using (IRtMySqlDataReader r = sql.Exec(query))
            {
                while (r.Read())
                {
                    // fi restarts at 0 for each row because the ordinals count within a single
                    // row.
                    fi = 0; //Reset pointer
                    // Arguments are read in the order of the SELECT column list, with fi as the
                    // running ordinal. MemCode, VehCode and TEnd use the nullable getters because
                    // those columns can hold null.
                    ImToolAuditTrail rec = new ImToolAuditTrail(
                    r.GetInt32(fi++), //id
                    r.GetString(fi++), //compCode
                    r.GetInt32N(fi++), //MemCode
                    r.GetStringN(fi++), //VehCode
                    r.GetDateTime(fi++), //TRun
                    r.GetDateTime(fi++), //TStart
                    r.GetDateTimeN(fi++), //TEnd
                    r.GetString(fi++), //_systemName
                    r.GetString(fi++), //systemUser
                    r.GetStringN(fi++), //reason
                    r.GetString(fi++) //_tool
                    );
                    outList.Add(rec);
                }
            }
            return outList;
        }

        #endregion //Select Statements
        #region Nested Types

        /// <summary>Enums for system_name </summary>
        public enum ESystemName
        {
            /// <summary>SQL Database field Value [cmdb]</summary>
            [Description("cmdb")]
            cmdb,
            /// <summary>SQL Database field Value [eagleeye]</summary>
            [Description("eagleeye")]
            eagleeye,

        }
        /// <summary>Enums for tool </summary>
        public enum ETool
        {
            /// <summary>SQL Database field Value [reparse]</summary>
            [Description("reparse")]
            reparse,
            /// <summary>SQL Database field Value [missingcard]</summary>
            [Description("missingcard")]
            missingcard,
            /// <summary>SQL Database field Value [cardsession]</summary>
            [Description("cardsession")]
            cardsession,
            /// <summary>SQL Database field Value [iwimport]</summary>
            [Description("iwimport")]
            iwimport,
            /// <summary>SQL Database field Value [matchtoduty]</summary>
            [Description("matchtoduty")]
            matchtoduty,
            /// <summary>SQL Database field Value [compreg]</summary>
            [Description("compreg")]
            compreg,

        }
        #endregion
    }
}
