/*
 * Maps rows of parked_veh_log to ParkedVehLog objects and back. SelectList builds a SELECT over a
 * fixed column list, appends an optional caller-written filter, and passes each row, in column
 * order, to the private constructor. The two Select overloads narrow that to one row, either by id
 * or by company, vehicle and parked time. ParkingState and UserInterface are stored as text
 * through the _parkingState and _userInterface string wrappers. Insert and BulkInsert run query
 * text built by SqlAtt; Insert then copies the connection's last insert id onto the object.
 */
using System.ComponentModel;
using System.Text;

using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("parked_veh_log", ReadOnly: true)]
    public class ParkedVehLog : IDbCrud
    {
        /// <summary>
        /// Auto-increment key with a private setter, so only the DAO constructor and Insert assign
        /// it; objects from the public constructor carry 0 until inserted.
        /// </summary>
        [SqlName("id", PrimaryKey: true, ReadOnly: true, AutoIncrement: true)]
        public int Id { get; private set; }


        [SqlName("comp_code")]
        public string CompCode { get; private set; }


        [SqlName("veh_code")]
        public string VehCode { get; private set; }


        [SqlName("veh_rtid")]
        public int VehRtid { get; private set; }


        [SqlName("d_parked")]
        public DateTime DParked { get; private set; }


        /// <summary>
        /// Nullable and publicly settable; SelectList reads it with GetDateTimeN, so a NULL column
        /// arrives as null.
        /// </summary>
        [SqlName("d_resumed")]
        public DateTime? DResumed { get; set; }


        public enum EParkingState
        {
            [Description("parked")]
            parked, 
            [Description("resumed")]
            resumed, 
        }


        /// <summary>
        /// The column attribute sits on this string wrapper rather than on ParkingState, so the
        /// table holds the Description text: ParkingState.resumed is exposed here as "resumed", and
        /// assigning "parked" sets ParkingState to parked.
        /// </summary>
        [SqlName("parking_state")]
        public string _parkingState
        { 
            get => EnumExtension.GetEnumDescription(ParkingState);
            set => ParkingState = (EParkingState)EnumExtension.Parse(typeof(EParkingState), value);
        }

        public EParkingState ParkingState { get; set; }


        [SqlName("user_name")]
        public string? UserName { get; private set; }


        [SqlName("user_mem_code")]
        public int? UserMemCode { get; private set; }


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


        /// <summary>
        /// Same wrapper pattern as _parkingState: "tachomaster" read from the column becomes
        /// EUserInterface.tachomaster, and the getter turns it back into that text.
        /// </summary>
        [SqlName("user_interface")]
        public string _userInterface
        { 
            get => EnumExtension.GetEnumDescription(UserInterface);
            set => UserInterface = (EUserInterface)EnumExtension.Parse(typeof(EUserInterface), value);
        }

        public EUserInterface UserInterface { get; private set; }


        [SqlName("daemon_ran")]
        public DateTime? DaemonRan { get; set; }


        /// <summary>
        /// Filled only from a database row through the DAO constructor; objects from the public
        /// constructor keep default(DateTime) here and in Updated.
        /// </summary>
        [SqlName("created", CreatedTimeStamp: true)]
        public DateTime Created { get; private set; }


        [SqlName("updated", CreatedTimeStamp: true)]
        public DateTime Updated { get; private set; }


        public override string ToString()
        {
            return $"[ParkedVehLog Id='{Id}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' DParked='{DParked.MyDt()}' DResumed='{DResumed.MyDt()}' ParkingState='{ParkingState}' UserName='{UserName}' UserMemCode='{UserMemCode}' UserInterface='{UserInterface}' DaemonRan='{DaemonRan.MyDt()}' ]";
        }

        /// <summary>
        /// Identifies the row by Id alone, matching the only PrimaryKey column.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }


        // Constructor for C# stuff.
        public ParkedVehLog(string compCode, string vehCode, int vehRtid, DateTime dParked, 
                            DateTime? dResumed, EParkingState parkingState, 
                            string? userName, int? userMemCode, EUserInterface userInterface, 
                            DateTime? daemonRan)
        {
            // Id, Created and Updated are not set here; Insert later supplies Id, and the
            // timestamps exist only on objects read back through SelectList.
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            DParked = dParked;
            DResumed = dResumed;
            ParkingState = parkingState;
            UserName = userName;
            UserMemCode = userMemCode;
            UserInterface = userInterface;
            DaemonRan = daemonRan;
        }

        // Constructor for DAO only. NOT DAO if one of these is read-only.
        private ParkedVehLog(int id, string compCode, string vehCode, int vehRtid, DateTime dParked, 
                             DateTime? dResumed, string parkingState, 
                             string? userName, int? userMemCode, string userInterface, 
                             DateTime? daemonRan, DateTime created, DateTime updated)
        {
            // Parameter order must match the SELECT column list in SelectList, because rows are
            // passed in positionally.
            Id = id;
            CompCode = compCode;
            VehCode = vehCode;
            VehRtid = vehRtid;
            DParked = dParked;
            DResumed = dResumed;
            // Assigning through the wrappers parses the stored text into the enum properties.
            _parkingState = parkingState;
            UserName = userName;
            UserMemCode = userMemCode;
            _userInterface = userInterface;
            DaemonRan = daemonRan;
            Created = created;
            Updated = updated;
        }




        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Update(ISql sql)
        {
            // The query is built from this object's current property values; it is returned so the
            // caller can see the exact text that ran.
            string q = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(q); // This throws an exception if there was an SQL error.

            return q;
        }

        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Insert(ISql sql)
        {
            // Plain overload; forwards with EInsertOption.REGULAR.
            return Insert(sql, SqlAtt.EInsertOption.REGULAR);
        }

        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// </summary>
        public string Insert(ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // includePrimaryKey: false leaves Id out of the INSERT, so the database's
            // auto-increment picks it and the next step reads it back.
            string q = SqlAtt.GetInsertQuery(this, includePrimaryKey: false, insertOption);
            sql.ExecNon(q); // This throws an exception if there was an SQL error.

            // Without this copy the object would keep Id 0, and a later Update or
            // ToString_PrimaryKey would not identify the new row.
            this.Id = (int)sql.LastInsertID;

            return q;
        }


        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'parked_veh_log'.
        /// </summary>
        public static ParkedVehLog? Select(ISql sql, int id)
        {
            // The id is passed through sql.Esc, like the string values in the other overload.
            string where = "id = " + sql.Esc(id);

            List<ParkedVehLog> list = SelectList(sql, where);

            // No matching row gives null rather than an exception.
            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }

        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'parked_veh_log'.
        /// </summary>
        public static ParkedVehLog? Select(ISql sql, string compCode, string vehCode, DateTime dParked)
        {
            // Every value goes through sql.Esc before it is put into the WHERE text. There is no
            // ORDER BY, so if several rows match, the one returned is whichever the database sends
            // first.
            string where = "comp_code = " + sql.Esc(compCode) + " AND veh_code = " + sql.Esc(vehCode) + " AND d_parked = " + sql.Esc(dParked);

            List<ParkedVehLog> list = SelectList(sql, where);

            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }


        /// <summary>
        /// This is a fairly standard "SELECT" method for the database table 'parked_veh_log'.
        /// Returns a list of 'ParkedVehLog' from the database.
        /// 
        /// The 'where' parameter does NOT contain the "WHERE" string.
        /// </summary>
        public static List<ParkedVehLog> SelectList(ISql sql, string? where = null)
        {
            List<ParkedVehLog> list = new List<ParkedVehLog>();

            // This column order, the reader calls below and the DAO constructor's parameters must
            // all change together.
            string q = "SELECT id, comp_code, veh_code, veh_rtid, d_parked, d_resumed, parking_state, user_name, user_mem_code, user_interface, daemon_ran, created, updated FROM parked_veh_log";

            // A null or empty filter selects every row in the table.
            if (!string.IsNullOrEmpty(where))
            {
                q += " WHERE " + where;
            }

            #pragma warning disable CS0219 // Keeping this so the number of items in the constructor is consistent.
            // Reset to 0 for each row so indices run 0 to 12 across the 13 columns.
            int col = 0;
            #pragma warning restore CS0219

            // The using block disposes the reader even when a read or a constructor call throws
            // part-way through.
            using (IRtMySqlDataReader dr = sql.Exec(q))
            {
                while (dr.Read())
                {
                    col = 0;

                    // The N-suffixed getters cover the nullable columns d_resumed, user_name,
                    // user_mem_code and daemon_ran; the plain getters handle the rest.
                    ParkedVehLog results = new ParkedVehLog(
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
                        (dr.GetDateTimeN(col++)), 
                        (dr.GetDateTime(col++)), 
                        (dr.GetDateTime(col++)));

                    list.Add(results);
                }
            }

            return list;
        }


        /// <summary>
        /// Created with "./_DotnetCli/VelvoVex.Foundation.Console.DbCrud/Program.cs".
        /// 
        /// NOTE: MySQL has a max-query-size called 'max_allowed_packet' - "1048576".
        /// Cannot seem to find how to obtain this value in MySqlConnector.  It contains the value 
        /// "16777216", which is probably unrelated.  There is a method in 'PublicMethods' class called 
        /// 'GetVariable("max_allowed_packet")'. 
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<ParkedVehLog> items, bool includePrimaryKey = false, 
                SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.REGULAR)
        {
            // A null or empty sequence returns without touching the database; Count() may walk the
            // whole sequence once before the loop walks it again.
            if (items == null || items.Count() == 0) return;

            // For example, with a maxPacketSize of 1,048,576, a batch is sent once its text passes
            // 1,047,552 characters.
            int MAX_SIZE = SqlAtt.maxPacketSize - 1024; // 1,023 KB.

            StringBuilder sb = new StringBuilder();

            foreach (ParkedVehLog item in items)
            {
                // Each batch opens with the INSERT header, and every later row in the same batch
                // is joined with ", ", giving one multi-row statement.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }

                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // The length check runs after a row is appended, so a batch can go past MAX_SIZE
                // by up to one row's text.
                if (sb.Length > MAX_SIZE)
                {
                    sql.ExecNon(sb);
                    // Clearing the builder makes the next item start a fresh header, so each batch
                    // runs as its own statement.
                    sb.Length = 0;
                }
            }

            // Sends the last partial batch; it is skipped when the final row had just triggered a
            // flush.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }
    }
}
