/*
 * Gives read-only access to rows of parked_veh_log_audit. Each row holds the audit key, time and
 * operation kind, plus a copy of the parked-vehicle columns. SelectList builds a SELECT with an
 * optional filter and turns each row into an object through the private constructor, and Select
 * fetches one row by audit_id. With no public constructor and only private setters, objects come
 * only from SelectList, and Insert and Update throw.
 */
using System.ComponentModel;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("parked_veh_log_audit", ReadOnly: true)]
    public class ParkedVehLogAudit : IDbCrud
    {
        /// <summary>
        /// The row key is audit_id; the id column further down has no key flags.
        /// </summary>
        [SqlName("audit_id", PrimaryKey: true, ReadOnly: true, AutoIncrement: true)]
        public int AuditId { get; private set; }


        [SqlName("audit_t", CreatedTimeStamp: true)]
        public DateTime AuditT { get; private set; }


        public enum EAuditDml
        {
            [Description("insert")]
            insert, 
            [Description("update")]
            update, 
            [Description("delete")]
            delete, 
        }


        /// <summary>
        /// Stored as text: "delete" in the column reads as EAuditDml.delete, and the getter
        /// converts it back.
        /// </summary>
        [SqlName("audit_dml")]
        public string _auditDml
        { 
            get => EnumExtension.GetEnumDescription(AuditDml);
            set => AuditDml = (EAuditDml)EnumExtension.Parse(typeof(EAuditDml), value);
        }

        public EAuditDml AuditDml { get; private set; }


        /// <summary>
        /// A plain column here, with no PrimaryKey or AutoIncrement flag, unlike ParkedVehLog.Id.
        /// </summary>
        [SqlName("id")]
        public int Id { get; private set; }


        [SqlName("comp_code")]
        public string CompCode { get; private set; }


        [SqlName("veh_code")]
        public string VehCode { get; private set; }


        [SqlName("veh_rtid")]
        public int VehRtid { get; private set; }


        [SqlName("d_parked")]
        public DateTime DParked { get; private set; }


        [SqlName("d_resumed")]
        public DateTime? DResumed { get; private set; }


        /// <summary>
        /// A separate nested type from ParkedVehLog.EParkingState; the member names are the same,
        /// but moving a value between the two needs a cast or its text.
        /// </summary>
        public enum EParkingState
        {
            [Description("parked")]
            parked, 
            [Description("resumed")]
            resumed, 
        }


        [SqlName("parking_state")]
        public string _parkingState
        { 
            get => EnumExtension.GetEnumDescription(ParkingState);
            set => ParkingState = (EParkingState)EnumExtension.Parse(typeof(EParkingState), value);
        }

        public EParkingState ParkingState { get; private set; }


        [SqlName("user_name")]
        public string? UserName { get; private set; }


        [SqlName("user_mem_code")]
        public int? UserMemCode { get; private set; }


        /// <summary>
        /// Also separate from ParkedVehLog.EUserInterface, with the same four members and
        /// descriptions.
        /// </summary>
        public enum EUserInterface
        {
            [Description("cmdb")]
            cmdb, 
            [Description("wa2")]
            wa2, 
            [Description("tachomaster")]
            tachomaster, 
            [Description("falcon")]
            falcon, 
        }


        [SqlName("user_interface")]
        public string _userInterface
        { 
            get => EnumExtension.GetEnumDescription(UserInterface);
            set => UserInterface = (EUserInterface)EnumExtension.Parse(typeof(EUserInterface), value);
        }

        public EUserInterface UserInterface { get; private set; }


        [SqlName("daemon_ran")]
        public DateTime? DaemonRan { get; private set; }


        public override string ToString()
        {
            // AuditT is not included in this text.
            return $"[ParkedVehLogAudit AuditId='{AuditId}' AuditDml='{AuditDml}' Id='{Id}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' DParked='{DParked.MyDt()}' DResumed='{DResumed.MyDt()}' ParkingState='{ParkingState}' UserName='{UserName}' UserMemCode='{UserMemCode}' UserInterface='{UserInterface}' DaemonRan='{DaemonRan.MyDt()}' ]";
        }

        public string ToString_PrimaryKey()
        {
            // Identifies the row by AuditId, the table's only PrimaryKey column.
            return $"[PK AuditId='{AuditId}' ]";
        }


        // Constructor for DAO only. NOT DAO if one of these is read-only.
        private ParkedVehLogAudit(int auditId, DateTime auditT, string auditDml, int id, string compCode, 
                                  string vehCode, int vehRtid, DateTime dParked, 
                                  DateTime? dResumed, string parkingState, 
                                  string? userName, int? userMemCode, string userInterface, 
                                  DateTime? daemonRan)
        {
            // This is the only constructor and it is private, so every instance comes from a
            // database row read by SelectList.
            AuditId = auditId;
            AuditT = auditT;
            // Assigning through the wrappers parses the stored text of audit_dml, parking_state
            // and user_interface into enum values.
            _auditDml = auditDml;
            Id = id;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            DParked = dParked;
            DResumed = dResumed;
            _parkingState = parkingState;
            UserName = userName;
            UserMemCode = userMemCode;
            _userInterface = userInterface;
            DaemonRan = daemonRan;
        }




        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Update(ISql sql)
        {
            // Always throws; no query is built or run.
            throw new Exception("Cannot UPDATE, this table is read-only.");
        }

        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Insert(ISql sql)
        {
            // Always throws, just as Update does.
            throw new Exception("Cannot INSERT, this table is read-only.");
        }


        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'parked_veh_log_audit'.
        /// </summary>
        public static ParkedVehLogAudit? Select(ISql sql, int auditId)
        {
            // One row at most, since audit_id is the primary key.
            string where = "audit_id = " + sql.Esc(auditId);

            List<ParkedVehLogAudit> list = SelectList(sql, where);

            // An unknown audit id gives null.
            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }


        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'parked_veh_log_audit'.
        /// Returns a list of 'ParkedVehLogAudit' from the database.
        /// 
        /// The 'where' parameter does NOT contain the "WHERE" string.
        /// </summary>
        public static List<ParkedVehLogAudit> SelectList(ISql sql, string? where = null)
        {
            List<ParkedVehLogAudit> list = new List<ParkedVehLogAudit>();

            // This 14-column order must match both the reader calls below and the private
            // constructor's parameters.
            string q = "SELECT audit_id, audit_t, audit_dml, id, comp_code, veh_code, veh_rtid, d_parked, d_resumed, parking_state, user_name, user_mem_code, user_interface, daemon_ran FROM parked_veh_log_audit";

            // A null or empty filter returns the whole audit table.
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }

            #pragma warning disable CS0219 // Keeping this so the number of items in the constructor is consistent.
            int col = 0;
            #pragma warning restore CS0219

            // Disposing the reader in a using block releases it even if a row fails to convert.
            using (IRtMySqlDataReader dr = sql.Exec(q))
            {
                while (dr.Read())
                {
                    col = 0;

                    // Indices run from 0 to 13. The N-suffixed getters read the nullable
                    // d_resumed, user_name, user_mem_code and daemon_ran columns.
                    ParkedVehLogAudit results = new ParkedVehLogAudit(
                        (dr.GetInt32(col++)), 
                        (dr.GetDateTime(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetInt32(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetInt32(col++)), 
                        (dr.GetDateTime(col++)), 
                        (dr.GetDateTimeN(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetStringN(col++)), 
                        (dr.GetInt32N(col++)), 
                        (dr.GetString(col++)), 
                        (dr.GetDateTimeN(col++)));

                    list.Add(results);
                }
            }

            // An empty list, never null, when no rows match.
            return list;
        }
    }
}
