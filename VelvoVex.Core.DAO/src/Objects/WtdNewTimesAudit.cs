/*
 * Reads rows of the wtd_new_times_audit table into read-only objects. SelectList runs one SELECT,
 * with optional WHERE text, and builds each object through the private constructor by reading the
 * columns in a fixed order. Select narrows this to a single id. Three text columns are exposed as
 * enums: a string property is bound to the column, and its setter converts the text into the typed
 * property. No method here writes back to the table.
 */
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("wtd_new_times_audit")]
    public class WtdNewTimesAudit
    {
        [SqlNameAttribute("id", true)]
        public int                 Id                  { get; private set; }

        [SqlNameAttribute("t_audit", false, true, false, true)]
        public System.DateTime     TAudit              { get; private set; }

        /// <summary>
        /// Column-bound text form of Dml. The getter returns Dml's enum description, and the setter
        /// parses text through EnumExtension.Parse, so the pair always reflects the same value.
        /// </summary>
        [SqlNameAttribute("dml")]
        public string              _dml
        {
            get => Dml.GetEnumDescription();
            set => Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
        }

        /// <summary>
        /// Has no column attribute of its own and is set only through _dml, so any conversion of
        /// the stored text happens in that setter.
        /// </summary>
        public EDml                Dml                 { get; private set; }
        
        [SqlNameAttribute("rec_id")]
        public int                 RecId               { get; private set; }

        [SqlNameAttribute("mem_code")]
        public uint                MemCode             { get; private set; }

        [SqlNameAttribute("t")]
        public System.DateTime     T                   { get; private set; }

        /// <summary>
        /// Same pattern as _dml, over EAct. The descriptions of two members contain hyphens that
        /// their names lack, so the column text and the member name are not always the same string.
        /// </summary>
        [SqlNameAttribute("act")]
        public string              _act
        {
            get => Act.GetEnumDescription();
            set => Act = (EAct)EnumExtension.Parse(typeof(EAct), value);
        }

        public EAct                Act                 { get; private set; }

        [SqlName("method")]
        public string              Method              { get; private set;}

        [SqlName("place_name")]
        public string              PlaceName           { get; private set;}

        [SqlName("added_by_external")]
        public bool                AddedByExternal     { get; private set;}
        
        [SqlNameAttribute("work_type")]
        public string              _workType
        {
            // WorkType is nullable, so a null column value stays null in both directions instead
            // of being parsed or described.
            get => WorkType == null ? null : WorkType.Value.GetEnumDescription();
            set =>  WorkType = value == null ? null : (EWorkType)EnumExtension.Parse(typeof(EWorkType), value);
        }

        public EWorkType?          WorkType            { get; private set; }

        [SqlNameAttribute("odo")]
        public int?                Odo                 { get; private set; }

        [SqlName("comp_code")]
        public string              CompCode            { get; private set; }

        [SqlName("veh_code")]
        public string              VehCode             { get; private set; }

        [SqlName("veh_rtid")]
        public int?                VehRtid             { get; private set; }
        
        [SqlName("out_of_office")]
        public bool?               OutOfOffice         { get; private set; }

        [SqlName("in_office_site")]
        public int?                InOfficeSite        { get; private set; }

        [SqlName("user_mem_code")]
        public int?                UserMemCode         { get; private set; }

        [SqlName("client_id")]
        public int?                ClientId            { get; private set; }

        [SqlName("slot")]
        public byte                Slot                { get; private set; }

        [SqlName("place")]
        public string              Place               { get; private set; }

        [SqlName("delete_removed_from_tm")]
        public bool                DeleteRemovedFromTm { get; private set; }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this method rather than into it.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public override       string ToString()
        {
            return $"[WtdNewTimesAudit Id='{Id}' Dml='{Dml}' RecId='{RecId}' MemCode='{MemCode}' T='{T.MyDt()}' Act='{Act}' Method='{Method}' PlaceName='{PlaceName}' AddedByExternal='{AddedByExternal}' WorkType='{WorkType}' Odo='{Odo}' CompCode='{CompCode}' VehCode='{VehCode}' VehRtid='{VehRtid}' OutOfOffice='{OutOfOffice}' InOfficeSite='{InOfficeSite}' UserMemCode='{UserMemCode}' ClientId='{ClientId}' Slot='{Slot}' Place='{Place}' DeleteRemovedFromTm='{DeleteRemovedFromTm}' ]";
        }

        /// <summary>
        /// Private, so objects come only from SelectList and their properties cannot change from
        /// outside. Passing dml, act and workType through the string properties keeps all
        /// text-to-enum conversion in those setters.
        /// </summary>
        private WtdNewTimesAudit(int id, System.DateTime tAudit, string dml, int recId, uint memCode, System.DateTime t, string act,string method,string placeName,bool addedByExternal, string workType, int? odo, string compCode, string vehCode, int? vehRtid, bool?  outOfOffice, int? inOfficeSite, int? userMemCode, int? clientId, byte slot, string place, bool deleteRemovedFromTm)
        {
            Id               = id;
            TAudit           = tAudit;
            _dml             = dml;
            RecId            = recId;
            MemCode          = memCode;
            T                = t;
            _act             = act;
            Method           = method;
            PlaceName        = placeName;
            AddedByExternal  = addedByExternal;
            _workType        = workType;
            Odo              = odo;
            CompCode         = compCode;
            VehCode          = vehCode;
            VehRtid          = vehRtid;
            OutOfOffice      = outOfOffice;
            InOfficeSite     = inOfficeSite;
            UserMemCode      = userMemCode;
            ClientId         = clientId;
            Slot             = slot;
            Place            = place;
            DeleteRemovedFromTm = deleteRemovedFromTm;
        }

        public static WtdNewTimesAudit Select(ISql sql, int id)
        {
            // The id is inserted into the filter text, so 42 produces "WHERE id = 42" in
            // SelectList.
            string                    where   = "id = " + id;
            List<WtdNewTimesAudit >    records = SelectList(sql, where);
            // Returns null when no row matches, otherwise the first row read.
            return                    records.Count == 0 ? null : records[0];
        }

        /// <summary>
        /// Returns an empty list, never null, when no rows come back. A null or empty where reads
        /// the whole table.
        /// </summary>
        public static List<WtdNewTimesAudit>  SelectList(ISql sql, string where = null)
        {
            List<WtdNewTimesAudit>            records = new List<WtdNewTimesAudit>();

            string          cmdStr = @"SELECT id, t_audit, dml, rec_id, mem_code, t, act, method, place_name, added_by_external, work_type, odo, comp_code, veh_code, veh_rtid, out_of_office, in_office_site, user_mem_code, client_id, slot, place, delete_removed_from_tm FROM wtd_new_times_audit";
            // The where text is appended as given, with no keyword of its own, so callers pass
            // only the condition.
            if (!string.IsNullOrEmpty(where)) cmdStr += " WHERE " + where;
                    
            int                      i = 0;
            using (IRtMySqlDataReader rdr = sql.Exec(cmdStr))
            {
                while (rdr.Read())
                {
                    // The column index restarts at zero for each row, because the arguments below
                    // consume it left to right.
                    i                 = 0;
                    // Each reader call must match, in order, both the column list in cmdStr and
                    // the constructor's parameter order. The N-suffixed getters are used for the
                    // columns held in nullable properties, and plain getters for the rest, so
                    // adding or moving a column means changing all three places together.
                    WtdNewTimesAudit record = new WtdNewTimesAudit(
                        rdr.GetInt32(i++),    
                        rdr.GetDateTime(i++),    
                        rdr.GetString(i++),   
                        rdr.GetInt32(i++),    
                        rdr.GetUInt32(i++),    
                        rdr.GetDateTime(i++),   
                        rdr.GetString(i++),   
                        rdr.GetString(i++), 
                        rdr.GetString(i++), 
                        rdr.GetBoolean(i++), 
                        rdr.GetStringN(i++),   
                        rdr.GetInt32N(i++),   
                        rdr.GetStringN(i++),  
                        rdr.GetStringN(i++),  
                        rdr.GetInt32N(i++),
                        rdr.GetBooleanN(i++),
                        rdr.GetInt32N(i++),
                        rdr.GetInt32N(i++),
                        rdr.GetInt32N(i++),          
                        rdr.GetByte(i++),    
                        rdr.GetStringN(i++),
                        rdr.GetBoolean(i++));    
                    // Rows are added in the order the reader returns them; the query has no ORDER
                    // BY, so that order is not fixed.
                    records.Add(record);
                }
            }
            // The reader has already been disposed by the using block by the time the list is
            // returned.
            return  records;
        }

        public      enum EAct {
            [Description("break")]
            @break,
            [Description("work")]
            work,
            [Description("poa")]
            poa,
            /// <summary>
            /// The column text "begin-duty" differs from the member name beginduty, which is why
            /// the description, not the name, is used for conversion.
            /// </summary>
            [Description("begin-duty")]
            beginduty,
            [Description("end-duty")]
            endduty
        }

        /// <summary>
        /// Description text matches the member names and is what the dml column holds.
        /// </summary>
        public enum EDml
        {
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete
        }

        /// <summary>
        /// Only these two values are read from work_type; a null column leaves WorkType unset.
        /// </summary>
        public      enum EWorkType {
            [Description("work")]
            work,
            [Description("drive")]
            drive
        }
    }
}
