/*
 * Maps rows of the wtd_worker_licence_audit table onto read-only objects, with each property's
 * SqlName attribute giving its column name. Every column holding enum text goes through an
 * underscore-prefixed string property: its setter parses the text into the enum, and its getter
 * returns the enum member's Description. The private constructor fills every property, so objects
 * come only from SelectList, which reads the fifteen columns in a fixed order. Select narrows that
 * to a single id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("wtd_worker_licence_audit")] //table name
	public class WtdWorkerLicenceAudit
	{
        #region Fields
        /// <summary>
        /// PK bei Autoincrement wird wert der neuen Row per insert_id gefüllt
        /// </summary>
        [SqlName("id", PrimaryKey: true)]
        public Int32 Id { get; private set; }
        [SqlName("mem_code")]
        public Int32 MemCode { get; private set; }
        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }
        /// <summary>
        /// ddl kind: intial, insert, update, delete
        /// </summary>
        [SqlName("ddl")]
        public string _ddl
        {
            get { return Ddl.GetEnumDescription(); }
            // Parse takes the enum type as a runtime Type, so its result is cast through object to
            // EDdl.
            set { Ddl = (EDdl)(object)EnumExtension.Parse(typeof(EDdl), value); }
        }
        /// <summary>
        /// ddl kind: intial, insert, update, delete
        /// </summary>
        public EDdl Ddl { get; private set; }
        [SqlName("mysql_user")]
        public string MysqlUser { get; private set; }
        /// <summary>
        /// authority count and register. The originator of th document
        /// </summary>
        [SqlName("licence_authority")]
        public string LicenceAuthority { get; private set; }
        /// <summary>
        /// where the licence comes from
        /// </summary>
        [SqlName("licence_nation")]
        public SByte LicenceNation { get; private set; }
        [SqlName("licence_number")]
        public string LicenceNumber { get; private set; }
        /// <summary>
        /// Nullable and filled by GetDateTimeN, as are LicencePoints and LicenceCheck; every other
        /// column is read with a non-nullable getter.
        /// </summary>
        [SqlName("licence_expiry")]
        public DateTime? LicenceExpiry { get; private set; }
        /// <summary>
        /// ,b+e
        /// </summary>
        [SqlName("licence_category_b")]
        public string _licenceCategoryB
        {
            // The column text "b+e" belongs to the member b_e, because '+' cannot appear in an
            // identifier; the getter returns "b+e" for ELicenceCategoryB.b_e.
            get { return LicenceCategoryB.GetEnumDescription(); }
            set { LicenceCategoryB = (ELicenceCategoryB)(object)EnumExtension.Parse(typeof(ELicenceCategoryB), value); }
        }
        /// <summary>
        /// ,b+e
        /// </summary>
        public ELicenceCategoryB LicenceCategoryB { get; private set; }
        /// <summary>
        /// ,c1+e,c+e
        /// </summary>
        [SqlName("licence_category_c")]
        public string _licenceCategoryC
        {
            // Same scheme, e.g. "c1+e" for ELicenceCategoryC.c1_e.
            get { return LicenceCategoryC.GetEnumDescription(); }
            set { LicenceCategoryC = (ELicenceCategoryC)(object)EnumExtension.Parse(typeof(ELicenceCategoryC), value); }
        }
        /// <summary>
        /// ,c1+e,c+e
        /// </summary>
        public ELicenceCategoryC LicenceCategoryC { get; private set; }
        [SqlName("licence_category_d")]
        public string _licenceCategoryD
        {
            // Same scheme, e.g. "d+e" for ELicenceCategoryD.d_e.
            get { return LicenceCategoryD.GetEnumDescription(); }
            set { LicenceCategoryD = (ELicenceCategoryD)(object)EnumExtension.Parse(typeof(ELicenceCategoryD), value); }
        }
        public ELicenceCategoryD LicenceCategoryD { get; private set; }
        /// <summary>
        /// Penalty Points on driving Licence in EU/Germany
        /// </summary>
        [SqlName("licence_points")]
        public Int32? LicencePoints { get; private set; }
        /// <summary>
        /// When was the Licence last updated by Checkmaster and the LicencePoints updated
        /// </summary>
        [SqlName("licence_check")]
        public DateTime? LicenceCheck { get; private set; }
        /// <summary>
        /// checkmaster, card, vda ... Does this licence data come from a card (full code) or from a checkmaster export (no code)
        /// </summary>
        [SqlName("licence_source")]
        public string _licenceSource
        {
            // Here the column text and the member name can differ: LicenceSource.tmClient is
            // written as "tm_client".
            get { return LicenceSource.GetEnumDescription(); }
            set { LicenceSource = (ELicenceSource)(object)EnumExtension.Parse(typeof(ELicenceSource), value); }
        }
        /// <summary>
        /// checkmaster, card, vda ... Does this licence data come from a card (full code) or from a checkmaster export (no code)
        /// </summary>
        public ELicenceSource LicenceSource { get; private set; }
		#endregion // Fields

        /// <summary>
        /// Each Description is the exact text the _ddl getter produces for that member; the numbers
        /// 0 to 3 exist only in memory.
        /// </summary>
        public enum EDdl
        {
            [System.ComponentModel.Description("intital")]
            intital = 0,
            [System.ComponentModel.Description("insert")]
            insert = 1,
            [System.ComponentModel.Description("update")]
            update = 2,
            [System.ComponentModel.Description("delete")]
            delete = 3,
        }
        /// <summary>
        /// In all three category enums, unknown is 0 and none is 1, so the default of each is
        /// unknown. The higher values follow the listed categories in order.
        /// </summary>
        public enum ELicenceCategoryB
        {
            [System.ComponentModel.Description("unknown")]
            unknown = 0,
            [System.ComponentModel.Description("none")]
            none = 1,
            [System.ComponentModel.Description("b")]
            b = 2,
            [System.ComponentModel.Description("bauto")]
            bauto = 3,
            [System.ComponentModel.Description("b+e")]
            b_e = 4,
        }
        public enum ELicenceCategoryC
        {
            [System.ComponentModel.Description("unknown")]
            unknown = 0,
            [System.ComponentModel.Description("none")]
            none = 1,
            [System.ComponentModel.Description("c1")]
            c1 = 2,
            [System.ComponentModel.Description("c1+e")]
            c1_e = 3,
            [System.ComponentModel.Description("c")]
            c = 4,
            [System.ComponentModel.Description("c+e")]
            c_e = 5,
        }
        public enum ELicenceCategoryD
        {
            [System.ComponentModel.Description("unknown")]
            unknown = 0,
            [System.ComponentModel.Description("none")]
            none = 1,
            [System.ComponentModel.Description("d1")]
            d1 = 2,
            [System.ComponentModel.Description("d1+e")]
            d1_e = 3,
            [System.ComponentModel.Description("d")]
            d = 4,
            [System.ComponentModel.Description("d+e")]
            d_e = 5,
        }
        /// <summary>
        /// Unlike the category enums, unknown is 3 here and card is 0, so default(ELicenceSource)
        /// is card.
        /// </summary>
        public enum ELicenceSource
        {
            [System.ComponentModel.Description("card")]
            card = 0,
            [System.ComponentModel.Description("tm_client")]
            tmClient = 1,
            [System.ComponentModel.Description("web")]
            web = 2,
            [System.ComponentModel.Description("unknown")]
            unknown = 3,
            [System.ComponentModel.Description("checkmaster")]
            checkmaster = 4,
        }

        #region Public Methods
        [DebuggerStepThrough]
        public override string ToString()
        { 
			// Prints enum member names, not their column text, so b_e appears as "b_e" rather than
			// "b+e".
			return $"[WtdWorkerLicenceAudit Id='{Id}' MemCode='{MemCode}' Ddl='{Ddl}' MysqlUser='{MysqlUser}' LicenceAuthority='{LicenceAuthority}' LicenceNation='{LicenceNation}' LicenceNumber='{LicenceNumber}' LicenceExpiry='{LicenceExpiry.MyDt()}' LicenceCategoryB='{LicenceCategoryB}' LicenceCategoryC='{LicenceCategoryC}' LicenceCategoryD='{LicenceCategoryD}' LicencePoints='{LicencePoints}' LicenceCheck='{LicenceCheck.MyDt()}' LicenceSource='{LicenceSource}' ]";
		}

        #endregion

        #region Sql Methods, instance
		/// <summary>
		/// The enum columns are assigned through the string properties, so every enum text is
		/// parsed during construction.
		/// </summary>
		[DebuggerStepThrough]
		private WtdWorkerLicenceAudit(Int32 id, Int32 memCode, DateTime t, string ddl, string mysqlUser, string licenceAuthority, SByte licenceNation, string licenceNumber, DateTime? licenceExpiry, string licenceCategoryB, string licenceCategoryC, string licenceCategoryD, Int32? licencePoints, DateTime? licenceCheck, string licenceSource)
		{
			Id = id;
			MemCode = memCode;
			T = t;
			_ddl = ddl;
			MysqlUser = mysqlUser;
			LicenceAuthority = licenceAuthority;
			LicenceNation = licenceNation;
			LicenceNumber = licenceNumber;
			LicenceExpiry = licenceExpiry;
			_licenceCategoryB = licenceCategoryB;
			_licenceCategoryC = licenceCategoryC;
			_licenceCategoryD = licenceCategoryD;
			LicencePoints = licencePoints;
			LicenceCheck = licenceCheck;
			_licenceSource = licenceSource;
		}
		#endregion // Sql Methods, instance

		#region Sql Methods, static
        /// <summary>
        /// Get a list of records
        /// - select id, mem_code, t, ddl, mysql_user, licence_authority, licence_nation, licence_number, licence_expiry, licence_category_b, licence_category_c, licence_category_d, licence_points, licence_check, licence_source
        /// </summary>
		[DebuggerStepThrough]
		public static WtdWorkerLicenceAudit Select(ISql sql, Int32 id)
		{ 
            // The id goes through Esc before entering the WHERE text. With no matching row the
            // result is null, and with several rows the first is taken.
            string WHERE = $"id = {sql.Esc(id)}";
			List<WtdWorkerLicenceAudit> ls = SelectList(sql, WHERE);
			return ls.Count == 0 ? null: ls[0];
		} // select()

        /// <summary>
        /// Get a list of records with Sql.select("where xyz='abc'")
        /// - select id, mem_code, t, ddl, mysql_user, licence_authority, licence_nation, licence_number, licence_expiry, licence_category_b, licence_category_c, licence_category_d, licence_points, licence_check, licence_source
        /// </summary>
		[DebuggerStepThrough]
		public static List<WtdWorkerLicenceAudit> SelectList(ISql sql, string where = null)
		{ 
			List<WtdWorkerLicenceAudit> ls = new List<WtdWorkerLicenceAudit>();
			string SQL = "SELECT id, mem_code, t, ddl, mysql_user, licence_authority, licence_nation, licence_number, licence_expiry, licence_category_b, licence_category_c, licence_category_d, licence_points, licence_check, licence_source FROM wtd_worker_licence_audit";
            // The where text is appended as raw SQL after " WHERE ", so callers must escape any
            // values in it; null or empty selects the whole table. For example, "mem_code = 5"
            // yields "... FROM wtd_worker_licence_audit WHERE mem_code = 5".
            if (!string.IsNullOrEmpty(@where))
                SQL += " WHERE " + @where;
            int ix = 0;
			using (IRtMySqlDataReader sqlDataReader = sql.Exec(SQL))
			{
				while (sqlDataReader.Read())
				{
                    // ix restarts at 0 for each row, and the arguments below read columns 0 to 14
                    // in SELECT order. Changing the column list means reordering these arguments
                    // too.
                    ix = 0;
					WtdWorkerLicenceAudit t = new WtdWorkerLicenceAudit(
                        id: sqlDataReader.GetInt32(ix++),
                        memCode: sqlDataReader.GetInt32(ix++),
                        t: sqlDataReader.GetDateTime(ix++),
                        ddl: sqlDataReader.GetString(ix++),
                        mysqlUser: sqlDataReader.GetString(ix++),
                        licenceAuthority: sqlDataReader.GetString(ix++),
                        licenceNation: sqlDataReader.GetSByte(ix++),
                        licenceNumber: sqlDataReader.GetString(ix++),
                        licenceExpiry: sqlDataReader.GetDateTimeN(ix++),
                        licenceCategoryB: sqlDataReader.GetString(ix++),
                        licenceCategoryC: sqlDataReader.GetString(ix++),
                        licenceCategoryD: sqlDataReader.GetString(ix++),
                        licencePoints: sqlDataReader.GetInt32N(ix++),
                        licenceCheck: sqlDataReader.GetDateTimeN(ix++),
                        licenceSource: sqlDataReader.GetString(ix++)
                    );
					// Rows keep the order in which the database returns them; no ORDER BY is added
					// here.
					ls.Add(t);
				}
			}
			return ls;
		} // SelectList()
		#endregion // Sql Methods, static
    }
}
