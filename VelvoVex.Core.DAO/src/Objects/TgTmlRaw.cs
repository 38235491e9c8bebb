/*
 * Maps rows of the tg_tml_raw table to in-memory per-minute records, each tied to a member code or
 * to a company/vehicle/slot key and holding a list of mode switches plus several optional mode
 * fields. The static Select and SelectList methods build queries over the same seventeen-column
 * list and hand them to Select_int or SelectList_int, which read columns by position and call the
 * string-parsing constructor; that constructor decodes the raw switch string through
 * ModeTranslation. Insert and Update write an object back, serializing ModeSwitches again, and
 * SetProcessed flags rows by id in batches. Sorting goes through CompareTo, which depends on the
 * static SortMode shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Tachomaster.TachoUtilities.TachoDigital.Shared;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Enumerating an instance yields its ModeSwitches list, and comparing two instances follows
    /// the current static SortMode.
    /// </summary>
    public class TgTmlRaw : IEnumerable<ModeSwitch>, IComparable<TgTmlRaw>
    {
        public long Id { get; private set; }
        public string TerminalId { get; private set; }
        public string CompCode { get; private set; } 
        public string VehCode { get; private set; } 
        public int MemCode { get; private set; } 
        public CardSlotNumberCode Slot { get; private set; } 
        public DateTime TMinute { get; private set; } 
        public List<ModeSwitch> ModeSwitches { get; private set; } 
        /// <summary>
        /// Holds the switch text given to a constructor. AddMode does not refresh it, and Insert
        /// and Update serialize ModeSwitches afresh rather than reading this value.
        /// </summary>
        public string ModeSwitchesRaw { get; private set; } 
        public ETachoMode? ModeOut { get; set; } 
        public ETachoMode? ModeDdsIn { get; set; } 
        public ETachoMode? ModeDds { get; set; } 
        public ETachoMode? ModeTacho { get; set; } 
        public EModeAlgorithm? Algorithm { get; set; } 
        public decimal? Odo { get; private set; } 
        public bool? Hit { get; set; } 
        public ECrew Crew { get; set; } 
        public EOrigUnit OrigUnit { get; private set; }
        /// <summary>
        /// Exposes OrigUnit to the SQL name mapping as text: the getter returns the enum
        /// description and the setter parses text back through EnumExtension.Parse.
        /// </summary>
        [SqlName("orig_unit")]
        public string _origUnit { get { return OrigUnit.GetEnumDescription(); } set { OrigUnit = (EOrigUnit)EnumExtension.Parse(typeof(EOrigUnit), value); } }

        /// <summary>
        /// Getting dds mode or not(previlliging dds-mode)
        /// </summary>
        /// <param name="dds">true if dds mode</param>
        /// <returns>dds/out mode</returns>
        public ETachoMode? GetModeDdsOrOut(out bool dds)
        {
            // ModeDds takes precedence over ModeOut, and the out flag tells the caller which one
            // was returned. For example, with ModeDds null and ModeOut set, the result is ModeOut
            // and dds is false; with both null, the result is null and dds is false.
            if (ModeDds != null)
            {
                dds = true;
                return (ETachoMode)ModeDds;
            }
            else if (ModeOut!=null)
            {
                dds = false;
                return (ETachoMode)ModeOut;
            }
            else
            {
                dds = false;
                return null;
            }
        }
        
        /// <summary>
        /// Uses the same precedence as the overload above but does not report which field supplied
        /// the value.
        /// </summary>
        public ETachoMode? GetModeDdsOrOut()
        {
            return (ModeDds != null) ? ModeDds : ModeOut;
        }

        /// <summary>
        /// SetProcessed appends the comma-separated ids and the closing parenthesis to this prefix.
        /// </summary>
        private static readonly string UpdateSetProcessedHeader = "UPDATE tg_tml_raw SET processed = TRUE WHERE id IN (";
        /// <summary>
        /// Upper bound on the number of ids placed in one UPDATE statement by SetProcessed.
        /// </summary>
        private static readonly int MaxUpdateCount = 10000;

        /// <summary>
        /// Static, so changing it alters the ordering for every instance, including the Sort calls
        /// inside both SelectListTailBefore overloads.
        /// </summary>
        public static ESortMode SortMode = ESortMode.ByTime;

        public override string ToString()
        {
            // The key m appears twice in this output: first for MemCode and then for the number of
            // mode switches.
            return $"[TgTmlRaw id='{Id}' imei='{TerminalId}' t='{TMinute.MyDtMin()}' c='{CompCode}' v='{VehCode}' m='{MemCode}' s='{Slot}' m='{ModeSwitches.Count}' out='{ModeOut}' dds='{ModeDds}' crew='{Crew}' o='{(Odo==null ? "null" : Odo.Value.ToString())}' orig='{OrigUnit}' ddsIn='{(ModeDdsIn==null ? "null":ModeDdsIn.Value.ToString())}' ]";
        }

        /// <summary>
        /// Builds an instance from one database row. Every enum arrives as text and goes through
        /// Enum.Parse, which throws on unknown names; crew and origUnit must be present. Only
        /// modeDdsIn treats an empty string as null. An empty string in modeOut, modeDds, modeTacho
        /// or modeAlgorithm reaches Enum.Parse and throws.
        /// </summary>
        public TgTmlRaw(long id, string terminalId, string compCode, string vehCode, int memCode, CardSlotNumberCode slot, DateTime tMinute,
            string modeSwitches, string modeOut, string modeDdsIn, string modeDds, string modeTacho, string modeAlgorithm, decimal? odo, bool? hit, string crew, string origUnit)
        {
            ECrew crewEnum = (ECrew)Enum.Parse(typeof(ECrew), crew);
            EOrigUnit origUnitEnum = (EOrigUnit)Enum.Parse(typeof(EOrigUnit), origUnit);
            Id = id;
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            MemCode = memCode;
            Slot = slot;
            TMinute = tMinute;
            ModeSwitchesRaw = modeSwitches;
            ModeOut = modeOut == null ? null : (ETachoMode?)Enum.Parse(typeof(ETachoMode), modeOut);
            ModeDdsIn = string.IsNullOrEmpty(modeDdsIn) ? null : (ETachoMode?)Enum.Parse(typeof(ETachoMode), modeDdsIn);
            ModeDds = modeDds == null ? null : (ETachoMode?)Enum.Parse(typeof(ETachoMode), modeDds);
            ModeTacho = modeTacho == null ? null : (ETachoMode?)Enum.Parse(typeof(ETachoMode), modeTacho);
            Algorithm = modeAlgorithm == null ? null : (EModeAlgorithm?)Enum.Parse(typeof(EModeAlgorithm), modeAlgorithm);
            Odo = odo;
            Hit = hit;
            Crew = crewEnum;
            OrigUnit = origUnitEnum;
            // Has to run last, because TerminalType reads OrigUnit and ModeDds and the call also
            // passes Id, so all three must already be assigned.
            ModeSwitches = ModeTranslation.ModeSwitchStringList2ModeSwitchList(modeSwitches, tMinute, slot, crewEnum, odo, TerminalType, Id);
        }

        /// <summary>
        /// Builds a new record that has not been stored yet. Id stays 0 until Insert assigns it,
        /// and Update refuses to run before then. All mode fields start null, and the list starts
        /// with the single switch given.
        /// </summary>
        public TgTmlRaw(string terminalId, string compCode, string vehCode, int memCode, CardSlotNumberCode slot, DateTime tMinute,
            ModeSwitch modeSwitch, decimal? odo, bool? hit, ECrew crew, EOrigUnit origUnit)
        {
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            MemCode = memCode;
            Slot = slot;
            TMinute = tMinute;
            ModeSwitches = new List<ModeSwitch>();
            ModeSwitches.Add(modeSwitch);
            ModeSwitchesRaw = ModeTranslation.ModeSwitchList2RawStringList(ModeSwitches);
            ModeOut = null;
            ModeDdsIn=null;
            ModeDds = null;
            ModeTacho = null;
            Algorithm = null;
            Odo = odo;
            Hit = hit;
            Crew = crew;
            OrigUnit = origUnit;
        }
        /// <summary>
        /// The list is sorted again after each addition, so EndMode keeps returning the latest
        /// switch by ModeSwitch ordering. Odo is taken from the added switch even if that switch
        /// sorts before the ones already present.
        /// </summary>
        public void AddMode(ModeSwitch modeSwitch)
        {
            ModeSwitches.Add(modeSwitch);
            ModeSwitches.Sort();
            Odo = modeSwitch.Odo;
        }

        /// <summary>
        /// Scans the list linearly and needs an exact match on Seconds; an empty list returns
        /// false.
        /// </summary>
        public bool ContainesModeAtSeconds(int seconds)
        {
            foreach (ModeSwitch ms in ModeSwitches)
            {
                if (ms.Seconds == seconds)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Produces output such as "[a, b]", or "[(none)]" for an empty list.
        /// </summary>
        public string ShowModesShort()
        {
            string s = "[";
            if (ModeSwitches.Count == 0)
            {
                s += "(none)";
            }
            else
            {
                foreach (ModeSwitch ms in ModeSwitches)
                {
                    // A length of 1 means only "[" has been written so far, so no separator goes
                    // before the first entry.
                    s += s.Length == 1 ? "" : ", ";
                    s += ms.ToShortString();
                }
            }
            s+="]";
            return s;
        }

        /// <summary>
        /// Returns the last element in the list's current order, or null when the list is empty.
        /// </summary>
        public ModeSwitch EndMode()
        {
            return (ModeSwitches.Count == 0) ? null : ModeSwitches[ModeSwitches.Count - 1];
        }

        /// <summary>
        /// Derived on every read. For digiDL and falcon the result depends on whether ModeDds is
        /// set, so assigning ModeDds later changes the terminal type reported here. Any OrigUnit
        /// value not listed in the switch throws.
        /// </summary>
        public ETerminalType TerminalType
        {
            get
            {
                switch (OrigUnit)
                {
                    case EOrigUnit.card:
                        return ETerminalType.card;
                    case EOrigUnit.vt:
                        return ETerminalType.vt;
                    case EOrigUnit.digiDL:
                        return (ModeDds == null) ? ETerminalType.digiDL : ETerminalType.digiDL_dds;
                    case EOrigUnit.falcon:
                        return (ModeDds == null) ? ETerminalType.falcon : ETerminalType.falcon_dds;
                    case EOrigUnit.dot:
                        return ETerminalType.dot;
                    default:
                        throw new Exception($"Unhandled {nameof(EOrigUnit)}: '{OrigUnit.ToString()}'");
                }
            }
        }

        /// <summary>
        /// In ByTime mode only TMinute counts. In ByMemberTime mode MemCode decides first and
        /// TMinute breaks ties; for example, member 5 at 12:00 sorts before member 7 at 08:00.
        /// Records that are equal on those keys return 0, and other must not be null.
        /// </summary>
        public int CompareTo(TgTmlRaw other)
        {
            switch (SortMode)
            {
                case ESortMode.ByTime:
                    if (TMinute > other.TMinute)
                    {
                        return 1;
                    }
                    else if (TMinute < other.TMinute)
                    {
                        return -1;
                    }
                    break;
                case ESortMode.ByMemberTime:
                    int cmp = MemCode.CompareTo(other.MemCode);
                    if (cmp != 0)
                    {
                        return cmp;
                    }
                    cmp = TMinute.CompareTo(other.TMinute);
                    if (cmp!=0)
                    {
                        return cmp;
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Convenience overload that discards the generated query text.
        /// </summary>
        public long Insert(ISql sqlPar)
        {
            return Insert(sqlPar, out string query);
        }
        /// <summary>
        /// Most columns are bound as parameters, while mode_dds_in is inlined as an escaped literal
        /// or NULL. mode_out, mode_dds, mode_tacho, algo and hit are not written here, so they take
        /// the table defaults. The out query returns the text with its ?placeholders, not with the
        /// bound values.
        /// </summary>
        public long Insert(ISql sqlPar, out string query)
        {
            query = 
                $"INSERT INTO tg_tml_raw " +
                $"(terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, odo, crew, orig_unit, mode_dds_in) VALUES " +
                $"(?terminal_id, ?comp_code, ?veh_code, ?mem_code, ?slot, ?t_minute, ?mode_switches, ?odo, ?crew, ?orig_unit, " +$"{(ModeDdsIn==null ? "NULL" : sqlPar.Esc(ModeDdsIn.ToString()))})";

            var cmd = sqlPar.GetCommand(query);

            cmd.Parameters.AddWithValue("?terminal_id", TerminalId);
            cmd.Parameters.AddWithValue("?comp_code", CompCode);
            cmd.Parameters.AddWithValue("?veh_code", VehCode);
            cmd.Parameters.AddWithValue("?mem_code", MemCode);
            // Slot is bound as its byte value, which GetSlotEnum turns back into the enum on read.
            cmd.Parameters.AddWithValue("?slot", (byte)Slot);
            cmd.Parameters.AddWithValue("?t_minute", TMinute);
            cmd.Parameters.AddWithValue("?mode_switches", ModeTranslation.ModeSwitchList2RawStringList(ModeSwitches));
            cmd.Parameters.AddWithValue("?odo", Odo);
            cmd.Parameters.AddWithValue("?crew", Crew.ToString());
            cmd.Parameters.AddWithValue("?orig_unit", OrigUnit.ToString());
            cmd.ExecuteNonQuery();
            // Taking the new key from sqlPar.LastInsertID gives the object a nonzero Id, which
            // Update requires.
            Id = sqlPar.LastInsertID;
            return Id;
        }

        /// <summary>
        /// Looks up one record by primary key and returns null when no row matches.
        /// </summary>
        public static TgTmlRaw Select(ISql sqlPar, long id)
        {
            string query = "SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE id = {id}";
            return Select_int(sqlPar, query);
        }

        /// <summary>
        /// Select single
        /// </summary>
        public static TgTmlRaw Select(ISql sqlPar, string compCode, string vehCode, byte slot, DateTime tMinute)
        {
            // All minute times '...:89:99' to '...:89:00'
            tMinute = tMinute.ZeroSeconds();
            // Matches t_minute exactly, which is why tMinute is truncated to the whole minute
            // first.
            string query = "SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE comp_code = {sqlPar.Esc(compCode)} AND veh_code = {sqlPar.Esc(vehCode)} AND slot = {slot} AND t_minute = {sqlPar.Esc(tMinute)}";
            return Select_int(sqlPar, query);
        }

        /// <summary>
        /// Select single
        /// </summary>
        public static TgTmlRaw Select(ISql sqlPar, int memCode, DateTime tMinute)
        {
            // All minute times '...:89:99' to '...:89:00'
            tMinute = tMinute.ZeroSeconds();
            string query = "SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE mem_code = {memCode} AND t_minute = {sqlPar.Esc(tMinute)}";
            return Select_int(sqlPar, query);
        }

        /// <summary>
        /// Reads only the first row and ignores any further rows; returns null when the query
        /// yields no rows. Columns are read by position in the order of the shared SELECT list, so
        /// that list and these indexes must change together.
        /// </summary>
        private static TgTmlRaw Select_int(ISql sqlPar, string query)
        {
            using (var reader = sqlPar.Exec(query))
            {
                if (!reader.Read())
                {
                    return null;
                }
                long id = reader.GetInt64(0);
                string terminalId = reader.GetString(1);
                string compCode = reader.GetString(2);
                string vehCode = reader.GetString(3);
                int memCode = reader.GetInt32(4);
                CardSlotNumberCode slot = GetSlotEnum(reader.GetByte(5));
                DateTime tMinute = reader.GetDateTime(6);
                string modeSwitches = reader.GetString(7);
                string modeOut = reader.IsDBNull(8) ? null : reader.GetString(8);
                // mode_dds_in is the last selected column, index 16. Index 14 is mode_dds, 11 is
                // mode_tacho and 9 is algo, so these reads do not follow the constructor's
                // parameter order.
                string modeDdsIn = reader.IsDBNull(16) ? null : reader.GetString(16);
                string modeDds = reader.IsDBNull(14) ? null : reader.GetString(14);
                string modeTacho = reader.IsDBNull(11) ? null : reader.GetString(11);
                string modeAlgorithm = reader.IsDBNull(9) ? null : reader.GetString(9);
                decimal? odo = reader.GetDecimalN(10);
                bool? hit = reader.IsDBNull(12) ? null : (bool?)reader.GetBoolean(12);
                string crew = reader.GetString(13);
                string origUnit = reader.GetString(15);
                return new TgTmlRaw(id, terminalId, compCode, vehCode, memCode, slot, tMinute, modeSwitches, modeOut, modeDdsIn, modeDds, modeTacho, modeAlgorithm, odo, hit, crew, origUnit);
            }
        }

        /// <summary>
        /// NB! Fails if no record present.
        /// </summary>
        public void Update(ISql sqlPar)
        {
            // An Id of 0 means the object was neither loaded nor inserted, so there is no row for
            // the WHERE clause to target.
            if (Id == 0)
            {
                throw new Exception($"Record cannot be updated, Id has not been set: '{this}'");
            }
            // Identity and time columns are bound as parameters, while mode fields, odo, hit, crew
            // and orig_unit are inlined as escaped or enum text, with missing values written as
            // NULL. The processed column is left unchanged.
            string query =
                $"UPDATE tg_tml_raw SET " +
                $"terminal_id = ?terminal_id, comp_code = ?comp_code, veh_code = ?veh_code, mem_code = ?mem_code, " +
                $"slot = ?slot, t_minute = ?t_minute, mode_switches = ?mode_switches, mode_out = {(ModeOut==null ? "NULL" : sqlPar.Esc(ModeOut.Value.ToString()))}, " +
                $"mode_dds = {(ModeDds == null ? "NULL" : sqlPar.Esc(ModeDds.Value.ToString()))}, mode_dds_in = {(ModeDdsIn == null ? "NULL" : sqlPar.Esc(ModeDdsIn.Value.ToString()))}, " +
                $"mode_tacho = {(ModeTacho == null ? "NULL" : sqlPar.Esc(ModeTacho.Value.ToString()))}, algo = {(Algorithm == null ? "NULL" : sqlPar.Esc(Algorithm.Value.ToString()))}, " +
                $"odo = {sqlPar.Esc(Odo)}, hit = {(Hit==null ? "NULL" : sqlPar.Esc(Hit.Value))}, crew = '{Crew.ToString()}', orig_unit = '{OrigUnit.ToString()}' " +
                $"WHERE id = {Id}";

            var cmd = sqlPar.GetCommand(query);
            cmd.Parameters.AddWithValue("?terminal_id", TerminalId);
            cmd.Parameters.AddWithValue("?comp_code", CompCode);
            cmd.Parameters.AddWithValue("?veh_code", VehCode);
            cmd.Parameters.AddWithValue("?mem_code", MemCode);
            cmd.Parameters.AddWithValue("?slot", Slot);
            cmd.Parameters.AddWithValue("?t_minute", TMinute);
            cmd.Parameters.AddWithValue("?mode_switches", ModeTranslation.ModeSwitchList2RawStringList(ModeSwitches));
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Select as close to time as possible
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="tMinute"></param>
        /// <param name="limit">={1, 2}</param>
        /// <returns></returns>
        public static List<TgTmlRaw> SelectListTailBefore(ISql sqlPar, int memCode, DateTime tMinute, int limit = 1, bool includeNullOutModes = true, ETachoMode? notThisMode = null, Log.LogDelegate log=null)
        {
            // Selects rows strictly earlier than tMinute, taken as given with its seconds. ORDER
            // BY ... DESC with LIMIT keeps the newest rows, and the later Sort puts them back into
            // SortMode order. For example, with limit 2 and rows at 10:03 and 10:04 before 10:05,
            // the query returns 10:04 then 10:03, and ByTime sorting gives 10:03 then 10:04. Under
            // SQL comparison rules, the != filter also drops rows whose mode_out is NULL.
            string query = $"SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE mem_code = {memCode} AND t_minute < {sqlPar.Esc(tMinute)}";
            if (!includeNullOutModes)
            {
                query += " AND mode_out IS NOT NULL";
            }
            if (notThisMode.HasValue)
            {
                query += $" AND mode_out != '{notThisMode.Value.ToString()}'";
            }
            query+=$" ORDER BY t_minute DESC LIMIT {limit}";
            if(log!=null)
            {
                // The query text is passed as an argument, not as the format string, so braces
                // inside it cannot break formatting.
                log.Invoke("{0}",query);
            }
            var ttrl = SelectList_int(sqlPar, query);
            ttrl.Sort();
            return ttrl;
        }

        /// <summary>
        /// Returns unprocessed rows oldest first; a null limit returns all of them. Any failure is
        /// rethrown with the server and database names and the full original exception text.
        /// </summary>
        public static List<TgTmlRaw> SelectList_Unprocessed(ISql sqlPar, int? limit)
        {
            try
            {
                string query = "SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                    $"FROM tg_tml_raw WHERE processed = FALSE ORDER BY t_minute";
                if (limit != null)
                {
                    query += " LIMIT " + limit;
                }
                return SelectList_int(sqlPar, query);
            }
            catch (Exception ex)
            {
                throw new Exception($"Error db_host='{sqlPar.Server}' db_name='{sqlPar.Database}' Error:\r\n{ex}");
            }
        }

        /// <summary>
        /// Same tail lookup as the member-code overload, keyed by company, vehicle and slot, and
        /// without logging.
        /// </summary>
        public static List<TgTmlRaw> SelectListTailBefore(ISql sqlPar, string compCode, string vehCode, byte slot, DateTime tMinute, int limit = 1, bool includeNullOutModes = true, ETachoMode? notThisMode = null)
        {
            string query = $"SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE comp_code = {sqlPar.Esc(compCode)} AND veh_code = {sqlPar.Esc(vehCode)} AND slot = {slot} AND t_minute < {sqlPar.Esc(tMinute)}";
            if (!includeNullOutModes)
            {
                query += " AND mode_out IS NOT NULL";
            }
            if (notThisMode.HasValue)
            {
                query += $" AND mode_out != '{notThisMode.Value.ToString()}'";
            }
            query += $" ORDER BY t_minute DESC LIMIT {limit}";
            var ttrl = SelectList_int(sqlPar, query);
            ttrl.Sort();
            return ttrl;
        }

        public static List<TgTmlRaw> SelectList(ISql sqlPar, int memCode, DateTime dt0, DateTime dt1, int? limit = null)
        {
            // All minute times '...:89:99' to '...:89:00'
            dt0 = dt0.ZeroSeconds();
            dt1 = dt1.ZeroSeconds();
            string query = 
                $"SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE mem_code = {memCode}";
            if(dt1==DateTime.MaxValue)
            {
                query += $" AND t_minute >= {sqlPar.Esc(dt0)}"; 
            }
            else
            {
                // BETWEEN includes both ends, so for 10:00 to 10:05 the rows at 10:00 and at 10:05
                // are both returned.
                query += $" AND t_minute BETWEEN {sqlPar.Esc(dt0)} AND {sqlPar.Esc(dt1)}"; 
            }
            query+=$" ORDER BY t_minute";
            if(limit!=null)
            {
                // LIMIT comes after ORDER BY, so the earliest matching rows are the ones kept.
                query += " LIMIT " + limit.Value;
            }
            return SelectList_int(sqlPar, query);
        }

        /// <summary>
        /// Same inclusive, minute-truncated range as the member overload, but keyed by company,
        /// vehicle and slot, with no limit.
        /// </summary>
        public static List<TgTmlRaw> SelectList(ISql sqlPar, string compCode, string vehCode, byte slot, DateTime dt0, DateTime dt1)
        {
            // All minute times '...:89:99' to '...:89:00'
            dt0 = dt0.ZeroSeconds();
            dt1 = dt1.ZeroSeconds();
            string query = $"SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE comp_code = {sqlPar.Esc(compCode)} AND veh_code = {sqlPar.Esc(vehCode)} AND slot = {slot} AND t_minute BETWEEN {sqlPar.Esc(dt0)} AND {sqlPar.Esc(dt1)} ORDER BY t_minute";
            return SelectList_int(sqlPar, query);
        }

        /// <summary>
        /// Returns every row in the inclusive minute range regardless of member or vehicle, oldest
        /// first.
        /// </summary>
        public static List<TgTmlRaw> SelectList(ISql sqlPar, DateTime dt0, DateTime dt1)
        {
            // All minute times '...:89:99' to '...:89:00'
            dt0 = dt0.ZeroSeconds();
            dt1 = dt1.ZeroSeconds();
            string query = $"SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in " +
                $"FROM tg_tml_raw WHERE t_minute BETWEEN {sqlPar.Esc(dt0)} AND {sqlPar.Esc(dt1)} ORDER BY t_minute";
            return SelectList_int(sqlPar, query);
        }

        /// <summary>
        /// The where text is appended as it stands. Null or empty returns the whole table, and no
        /// ordering is applied.
        /// </summary>
        public static List<TgTmlRaw> SelectList(ISql sqlPar, string where)
        {
            string query = "SELECT id, terminal_id, comp_code, veh_code, mem_code, slot, t_minute, mode_switches, mode_out, algo, odo, mode_tacho, hit, crew, mode_dds, orig_unit, mode_dds_in FROM tg_tml_raw";
            if (!string.IsNullOrEmpty(where))
            {
                query += $" WHERE {where}";
            }
            return SelectList_int(sqlPar, query);
        }

        /// <summary>
        /// Maps every row with the same column positions as Select_int and keeps the order in which
        /// the database returns them. An empty result gives an empty list, not null.
        /// </summary>
        private static List<TgTmlRaw> SelectList_int(ISql sqlBlob, string query)
        {
            List<TgTmlRaw> list = new List<TgTmlRaw>();
            using (var reader = sqlBlob.Exec(query))
            {
                while (reader.Read())
                {
                    long id = reader.GetInt64(0);
                    string terminalId = reader.GetString(1);
                    string compCode = reader.GetString(2);
                    string vehCode = reader.GetString(3);
                    int memCode = reader.GetInt32(4);
                    CardSlotNumberCode slot = GetSlotEnum(reader.GetByte(5));
                    DateTime tMinute = reader.GetDateTime(6);
                    string modeSwitches = reader.GetString(7);
                    string modeOut = reader.IsDBNull(8) ? null : reader.GetString(8);
                    // GetStringN is used here, and an empty string read from this column becomes
                    // null in the constructor.
                    string modeDdsIn = reader.GetStringN(16);
                    string modeDds = reader.IsDBNull(14) ? null : reader.GetString(14);
                    string modeTacho = reader.IsDBNull(11) ? null : reader.GetString(11);
                    string modeAlgorithm = reader.IsDBNull(9) ? null : reader.GetString(9);
                    decimal? odo = reader.GetDecimalN(10);
                    bool? hit = reader.IsDBNull(12) ? null : (bool?)reader.GetBoolean(12);
                    string crew = reader.GetString(13);
                    string origUnit = reader.GetString(15);
                    TgTmlRaw ttr = new TgTmlRaw(id, terminalId, compCode, vehCode, memCode, slot, tMinute, modeSwitches, 
                        modeOut, modeDdsIn, modeDds, modeTacho, modeAlgorithm, odo, hit, crew, origUnit);
                    list.Add(ttr);
                }
            }
            return list;
        }

        /// <summary>
        /// Flushes a statement when a new id arrives after MaxUpdateCount ids have been collected.
        /// For 10001 items, the first 10000 go in one statement and the last id goes in a second.
        /// An empty list executes nothing, and duplicate ids are simply repeated inside IN.
        /// </summary>
        public static void SetProcessed(ISql sqlPar, List<TgTmlRaw> items)
        {
            StringBuilder sb = new StringBuilder(UpdateSetProcessedHeader);
            int count = 0;
            foreach (TgTmlRaw ttr in items)
            {
                if(count>=MaxUpdateCount)
                {
                    sb.Append(")");
                    sqlPar.Exec(sb);
                    // Clears the builder so the next batch starts from the header alone; because
                    // count is reset to 0, no leading comma is added.
                    sb.Length = 0;
                    sb.Append(UpdateSetProcessedHeader);
                    count = 0;
                }
                else if (count > 0)
                {
                    sb.Append(",");
                }
                count ++;
                sb.Append(ttr.Id);
            }
            if (count != 0)
            {
                sb.Append(")");
                sqlPar.Exec(sb);
            }
        }
        /// <summary>
        /// Same batching as the overload above, taking bare ids, so objects need not be loaded
        /// first.
        /// </summary>
        public static void SetProcessed(ISql sqlPar, List<long> items)
        {
            StringBuilder sb = new StringBuilder(UpdateSetProcessedHeader);
            int count = 0;
            foreach (long id in items)
            {
                if (count >= MaxUpdateCount)
                {
                    sb.Append(")");
                    sqlPar.Exec(sb);
                    sb.Length = 0;
                    sb.Append(UpdateSetProcessedHeader);
                    count = 0;
                }
                else if (count > 0)
                {
                    sb.Append(",");
                }
                count++;
                sb.Append(id);
            }
            if (count != 0)
            {
                sb.Append(")");
                sqlPar.Exec(sb);
            }
        }

        /// <summary>
        /// Plain cast to the slot's underlying byte, which is the value stored in the slot column.
        /// </summary>
        public static byte GetSlotNo(CardSlotNumberCode slot)
        {
            return (byte)slot;
        }

        /// <summary>
        /// Plain cast with no range check, so a byte with no named member comes back as an unnamed
        /// enum value.
        /// </summary>
        public static CardSlotNumberCode GetSlotEnum(byte slot)
        {
            return (CardSlotNumberCode)slot;
        }

        /// <summary>
        /// Removes every row for the member code, whatever its time or processed state.
        /// </summary>
        public static void DeleteAll(ISql sqlPar, int memCode)
        {
            sqlPar.ExecNon($"DELETE FROM tg_tml_raw WHERE mem_code = {memCode}");
        }

        /// <summary>
        /// Enumerates the live list, so calling AddMode during a foreach makes List&lt;T&gt; throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<ModeSwitch> GetEnumerator()
        {
            return ModeSwitches.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ModeSwitches.GetEnumerator();
        }

        /// <summary>
        /// Selects the comparison CompareTo applies; see SortMode.
        /// </summary>
        public enum ESortMode { ByTime, ByMemberTime };
    }
}
