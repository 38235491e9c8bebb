using VelvoVex.Core.DAO.BI.Objects;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Represents mode information that was submitted to the tml_mode_queue.
    /// </summary>
    [SqlName("tg_tml_mode_queue")]
    public class TgTmlModeQueue
    {
        /// <summary>
        /// Record identifier.
        /// </summary>
        [SqlName("id")]
        public Int64 Id { get; private set; }

        /// <summary>
        /// First 16 characters of hardware serial number of VDO unit unloading.
        /// </summary>
        [SqlName("terminal_id")]
        public string TerminalId { get; private set; }

        /// <summary>
        /// Company code.  Can be null.  In which case we will attempt to fetch from vehicle record.
        /// </summary>
        [SqlName("comp_code")]
        public string CompCode { get; private set; }

        /// <summary>
        /// Vehicle registration.  May be null in which case we attempt to fetch from vehicle record.
        /// </summary>
        [SqlName("veh_code")]
        public string VehCode { get; private set; }

        /// <summary>
        /// Unit producing tacho data.
        /// </summary>
        [SqlName("orig_unit")]
        public string _origUnit
        {
            // Stored as the enum description and parsed back with EnumExtension.Parse. Each
            // description must round-trip to its member.
            get { return OrigUnit.GetEnumDescription(); }
            set { OrigUnit = (EOrigUnit) EnumExtension.Parse(typeof(EOrigUnit), value); }
        }
        /// <summary>
        /// Unit producing tacho data.
        /// </summary>
        public EOrigUnit OrigUnit { get; private set; }

        /// <summary>
        /// Version of system.
        /// </summary>
        [SqlName("orig_unit_ver")]
        public string OrigUnitVer { get; private set; }

        /// <summary>
        /// Originating server.
        /// </summary>
        [SqlName("orig_server")]
        public string OrigServer { get; private set; }

        /// <summary>
        /// Id of record in original_table.
        /// </summary>
        [SqlName("orig_table_id")]
        public Int64? OrigTableId { get; private set; }

        /// <summary>
        /// Repeat mode.  Not a switch.  drop back to previous mode.
        /// </summary>
        [SqlName("repeat_mode")]
        public bool RepeatMode { get; private set; }

        /// <summary>
        /// Time.
        /// </summary>
        [SqlName("t")]
        public DateTime T { get; private set; }

        /// <summary>
        /// Card in slot 1.
        /// </summary>
        [SqlName("card_1")]
        public string Card1 { get; private set; }

        /// <summary>
        /// Smysql representation of enum constant
        /// </summary>
        [SqlName("mode_1")]
        public string _mode1
        {
            get
            {
                // A null mode is written as a null column.
                if (Mode1 == null)
                    return null;
                return Mode1.GetEnumDescription();
            }
            set
            {
                // Only null maps to null. An empty string still goes to EnumExtension.Parse,
                // unlike the mode_tail_type setter in TgTmlMem.
                if (value == null)
                {
                    Mode1 = null;
                    return;
                }
                Mode1 = (ETachoMode)EnumExtension.Parse(typeof(ETachoMode), value);
            }
        }

        /// <summary>
        /// Member code of driver in slot 1.
        /// </summary>
        [SqlName("mem_code_1")]
        public Int32? MemCode1 { get; private set; }

        /// <summary>
        /// Mode of driver in slot 1.
        /// </summary>
        public ETachoMode? Mode1 { get; private set; }

        /// <summary>
        /// Card in slot 2.
        /// </summary>
        [SqlName("card_2")]
        public string Card2 { get; private set; }

        /// <summary>
        /// Smysql representation of enum constant
        /// </summary>
        [SqlName("mode_2")]
        public string _mode2
        {
            get
            {
                // Same null rule as mode_1.
                if (Mode2 == null)
                    return null;
                return Mode2.GetEnumDescription();
            }
            set
            {
                // Only null maps to null. Any other text, empty included, is parsed.
                if (value == null)
                {
                    Mode2 = null;
                    return;
                }
                Mode2 = (ETachoMode)EnumExtension.Parse(typeof(ETachoMode), value);
            }
        }
        /// <summary>
        /// Mode of driver in slot 2.
        /// </summary>
        public ETachoMode? Mode2 { get; private set; }

        /// <summary>
        /// Member code of driver in slot 2.
        /// </summary>
        [SqlName("mem_code_2")]
        public Int32? MemCode2 { get; private set; }

        /// <summary>
        /// Odo of vehicle at event obtained from interrogation record.
        /// Unit is miles.
        /// </summary>
        [SqlName("odo")]
        public decimal? Odo { get; set; }

        /// <summary>
        /// Date time that this mode entry was created.
        /// </summary>
        [SqlName("created")]
        public DateTime Created { get; private set; }

        /// <summary>
        /// DEbug friendly version of object that will print all fields in className = value format.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("[TgTmlModeQueue Id='{0}' TerminalId='{1}' CompCode='{2}' VehCode='{3}' OrigUnit='{4}' OrigUnitVer='{5}' OrigServer='{6}' OrigTableId='{7}' RepeatMode='{8}' T='{9}' Card1='{10}' Mode1='{11}' MemCode1='{12}' Card2='{13}' Mode2='{14}' MemCode2='{15}' Odo='{16}' ]", Id, TerminalId, CompCode, VehCode, OrigUnit, OrigUnitVer, OrigServer, OrigTableId, RepeatMode, T.MyDt(), Card1, Mode1, MemCode1, Card2, Mode2, MemCode2, Odo);
        }

        /// <summary>
        /// Default for type.
        /// </summary>
        public TgTmlModeQueue()
        {

        }

        /// <summary>
        /// Create a new identified entry.
        /// </summary>
        /// <param name="id"></param>
        public TgTmlModeQueue(int id)
        {
            // Only Id is set. All other fields keep their defaults.
            Id = id;
        }

        /// <summary>
        /// Partial constructor.   No comp code or date for this object as determined by mode type.
        /// </summary>
        /// <param name="td"></param>
        /// <param name="mode"></param>
        /// <param name="serverName"></param>
        /// <param name="origId"></param>
        /// <param name="memCode1"></param>
        /// <param name="memCode2"></param>
        public TgTmlModeQueue(
          TachosysDevice td, TachosysModeSwitch mode,
          string serverName, Int64? origId,
          int? memCode1, int? memCode2)
        {
            // Entries built from a device switch are always marked digiDL and are never repeats.
            // Company and registration come from the device record, and member codes come from the
            // caller.
            TerminalId = td.SerialNumber;
            CompCode = td.CompCode;
            VehCode = td.Registration;
            OrigUnit = EOrigUnit.digiDL;
            OrigUnitVer= td.FirmwareVersion;
            OrigServer = serverName;
            OrigTableId = origId;
            RepeatMode = false;
            // Time, cards, modes and odometer all come from the decoded switch data.
            var Data = new TachosysModeSwitchDetail(mode.Data);
            T = Data.T;
            Card1 = Data.Card1;
            Mode1 = Data.Mode1;
            MemCode1 = memCode1;
            Card2 = Data.Card2;
            Mode2 = Data.Mode2;
            MemCode2 = memCode2;
            Odo = Data.Odo;
        }

        /// <summary>
        /// A new entry to overwrite the previous time, if necessary.
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="compCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="origUnit"></param>
        /// <param name="origUnitVer"></param>
        /// <param name="origServer"></param>
        /// <param name="t"></param>
        public TgTmlModeQueue(string terminalId, string compCode, string vehCode, EOrigUnit origUnit,
            string origUnitVer, string origServer, DateTime t, int? memCode1, int? memCode2)
        {
            // A repeat entry carries no cards, modes or odometer and has RepeatMode true.
            // SetFromRepeat later gives it a time and clears the flag.
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            OrigUnit = origUnit;
            OrigUnitVer = origUnitVer;
            OrigServer = origServer;
            OrigTableId = null;
            RepeatMode = true;
            T = t;
            Card1 = Card2 = null;
            Mode2 = Mode1 = null;
            MemCode1 = memCode1;
            MemCode2 = memCode2;
            Odo = null;
        }

        /// <summary>
        /// Complete constuctor using string modes.
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="compCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="origUnit"></param>
        /// <param name="origUnitVer"></param>
        /// <param name="origServer"></param>
        /// <param name="origTableId"></param>
        /// <param name="repeatMode"></param>
        /// <param name="t"></param>
        /// <param name="card1"></param>
        /// <param name="mode1"></param>
        /// <param name="memCode1"></param>
        /// <param name="card2"></param>
        /// <param name="mode2"></param>
        /// <param name="memCode2"></param>
        /// <param name="odo"></param>
        public TgTmlModeQueue(
            string terminalId, string compCode, string vehCode, EOrigUnit origUnit, string origUnitVer,
            string origServer, Int64? origTableId, bool repeatMode, DateTime t,
            string card1, string mode1, int? memCode1,
            string card2, string mode2, int? memCode2,
            decimal? odo)
        {
            // Mode strings go through the _mode1 and _mode2 setters, so unknown text throws here
            // instead of being stored.
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode; 
            OrigUnit = origUnit; 
            OrigUnitVer = origUnitVer;
            OrigServer = origServer;
            OrigTableId = origTableId; 
            RepeatMode = repeatMode; 
            T = t;
            Card1 = card1; 
            _mode1 = mode1; 
            MemCode1 = memCode1;
            Card2 = card2; 
            _mode2 = mode2;
            MemCode2 = memCode2; 
            Odo = odo; 
        }


        /// <summary>
        /// Complete constuctor using enum modes.
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="compCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="origUnit"></param>
        /// <param name="origUnitVer"></param>
        /// <param name="origServer"></param>
        /// <param name="origTableId"></param>
        /// <param name="repeatMode"></param>
        /// <param name="t"></param>
        /// <param name="card1"></param>
        /// <param name="mode1"></param>
        /// <param name="memCode1"></param>
        /// <param name="card2"></param>
        /// <param name="mode2"></param>
        /// <param name="memCode2"></param>
        /// <param name="odo"></param>
        public TgTmlModeQueue(
            string terminalId, string compCode, string vehCode, EOrigUnit origUnit, string origUnitVer,
            string origServer, Int64? origTableId, bool repeatMode, DateTime t,
            string card1, ETachoMode? mode1, int? memCode1,
            string card2, ETachoMode? mode2, int? memCode2,
            decimal? odo)
        {
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            OrigUnit = origUnit;
            OrigUnitVer = origUnitVer;
            OrigServer = origServer;
            OrigTableId = origTableId;
            RepeatMode = repeatMode;
            T = t;
            Card1 = card1;
            Mode1 = mode1;
            MemCode1 = memCode1;
            Card2 = card2;
            Mode2 = mode2;
            MemCode2 = memCode2;
            Odo = odo;
        }


        /// <summary>
        /// Fully constructed entry.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="terminalId"></param>
        /// <param name="compCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="origUnit"></param>
        /// <param name="origUnitVer"></param>
        /// <param name="origServer"></param>
        /// <param name="origTableId"></param>
        /// <param name="repeatMode"></param>
        /// <param name="t"></param>
        /// <param name="card1"></param>
        /// <param name="mode1"></param>
        /// <param name="memCode1"></param>
        /// <param name="card2"></param>
        /// <param name="mode2"></param>
        /// <param name="memCode2"></param>
        /// <param name="odo"></param>
        /// <param name="created"></param>
        private TgTmlModeQueue(
            Int64 id, string terminalId, string compCode, string vehCode, string origUnit, string origUnitVer,
            string origServer, Int64? origTableId, bool repeatMode, DateTime t,
            string card1, string mode1, int? memCode1,
            string card2, string mode2, int? memCode2, 
            decimal? odo, DateTime created)
        {
            // Row constructor. orig_unit and the mode columns are parsed through their setters, so
            // a stored value with no matching enum fails the whole SelectList call.
            Id = id;
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            _origUnit = origUnit;
            OrigUnitVer = origUnitVer;
            OrigServer = origServer;
            OrigTableId = origTableId;
            RepeatMode = repeatMode;
            T = t;
            Card1 = card1;
            _mode1 = mode1;
            MemCode1 = memCode1;
            Card2 = card2;
            _mode2 = mode2;
            MemCode2 = memCode2;
            Odo = odo;
            Created = created;
        }

         /// <summary>
        /// Make a clone of this queue item.
        /// </summary>
        /// <param name="mode"></param>
        public TgTmlModeQueue(TgTmlModeQueue mode)
        {
            // Id and Created are copied too. Update on the clone targets the same row, while
            // Insert gives the clone a new Id.
            Id = mode.Id;
            TerminalId = mode.TerminalId;
            CompCode = mode.CompCode;
            VehCode = mode.VehCode;
            OrigUnit = mode.OrigUnit;
            OrigUnitVer = mode.OrigUnitVer;
            OrigServer = mode.OrigServer;
            OrigTableId = mode.OrigTableId;
            RepeatMode = mode.RepeatMode;
            T = mode.T;
            Card1 = mode.Card1;
            Mode1 = mode.Mode1;
            MemCode1 = mode.MemCode1;
            Card2 = mode.Card2;
            Mode2 = mode.Mode2;
            MemCode2 = mode.MemCode2;
            Odo = mode.Odo;
            Created = mode.Created;
        }

        /// <summary>
        /// Convert td repeat into td full message.
        /// </summary>
        /// <param name="t"></param>
        public void SetFromRepeat(DateTime t)
        {
            // Only the time and the repeat flag change. Cards, modes and odometer stay as they
            // were.
            T = t;
            RepeatMode = false;
        }

        /// <summary>
        /// Update row in ndb, all fields but primary key.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string Update(ISql sql)
        {
            // The query text is returned to the caller after it has run.
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Insert row into ndb and return identity of new inserted row.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string Insert(ISql sql)
        {
            var query = SqlAtt.GetInsertQuery(this, false);
            sql.ExecNon(query);
            // Update the ID to correspond to that of the database.
            Id = sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Fetch entry from database.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static TgTmlModeQueue Select(ISql sqlPar, Int64 id)
        {
            // The id is numeric, so it is added without escaping.
            var @where = "id = " + id.ToString();
            var l = SelectList(sqlPar, @where);
            if (l.Count == 0)
                return null;
            return l[0];
        }

        /// <summary>
        /// Get the previous used switch for this terminal before a specific time.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="terminalId"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static TgTmlModeQueue SelectPrevious(ISql sqlPar, string terminalId, DateTime dt)
        {
            // ORDER BY and LIMIT are passed inside the where text because SelectList appends it
            // straight after WHERE. "t <" excludes a switch at exactly dt.
            var where = "terminal_id = " + sqlPar.Esc(terminalId) + 
                " AND t < " + sqlPar.Esc(dt) + " ORDER BY t DESC LIMIT 1";
            var l = SelectList(sqlPar, where);
            if (l.Count != 0)
                return l[0];
            return null;
        }

        /// <summary>
        /// Select list of entries that correspond to where conditions.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="startPos"></param>
        /// <param name="maxId">Maximum id that was red.</param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public static List<TgTmlModeQueue> SelectList(
            ISql sqlPar, Int64 startPos, out Int64? maxId, out int recordsRead,
            int? limit = null)
        {
            // startPos is inclusive, so passing the previous maxId reads that row again. Rows with
            // a null comp_code or veh_code are never returned here.
            var where = "id >= " + startPos.ToString() + 
                " AND comp_code IS NOT NULL AND veh_code IS NOT NULL ORDER BY id";
            if (limit != null)
                where += " LIMIT " + limit.ToString();
            var l = SelectList(sqlPar, where);
            recordsRead = l.Count;
            // For example, startPos 500 and limit 3 returning ids 500, 501 and 503 give
            // recordsRead 3 and maxId 503. An empty read gives a null maxId.
            if (l.Count == 0)
                maxId = null;
            else
                maxId = l.Max(x => x.Id);
            return l;
        }
        /// <summary>
        /// Select list of entries that correspond to where conditions.
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="where"></param>
        /// <returns></returns>
        public static List<TgTmlModeQueue> SelectList(ISql sqlPar, string where = null)
        {
            var l = new List<TgTmlModeQueue>();
            var query = "SELECT id, terminal_id, comp_code, veh_code, orig_unit, orig_unit_ver, orig_server, " +
                "orig_table_id, repeat_mode, t, card_1, mode_1, mem_code_1, card_2, mode_2, mem_code_2, odo, " +
                "created FROM tg_tml_mode_queue";
            // A null or empty where selects the whole table.
            if (!String.IsNullOrEmpty(where))
                query += " WHERE " + where;
            var i = 0;
            using (var dr = sqlPar.Exec(query))
            {
                while (dr.Read())
                {
                    // i restarts for each row. The read order must match the column order of the
                    // SELECT.
                    i = 0;
                    // Columns read with GetString, GetBoolean, GetInt64 or GetDateTime are
                    // expected to be non-null. The N-suffixed readers are used for columns that
                    // may hold null.
                    var entry = new TgTmlModeQueue(
                        dr.GetInt64(i++), dr.GetString(i++), dr.GetStringN(i++), dr.GetStringN(i++), dr.GetString(i++), 
                        dr.GetString(i++), dr.GetString(i++), dr.GetInt64N(i++), dr.GetBoolean(i++), dr.GetDateTime(i++), 
                        dr.GetStringN(i++), dr.GetStringN(i++), dr.GetInt32N(i++),
                        dr.GetStringN(i++), dr.GetStringN(i++), dr.GetInt32N(i++), 
                        dr.GetDecimalN(i++), dr.GetDateTime(i++));
                    l.Add(entry);
                }
            }
            return l;
        }
    }
}
