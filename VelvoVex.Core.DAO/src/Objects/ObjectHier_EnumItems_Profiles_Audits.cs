using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;





namespace VelvoVex.Core.DAO.Objects
{
    
    /// <summary>
    /// A row of rk_item_enum, keyed by item_id and enum_val, that holds points, an illegal flag and
    /// a description.
    /// </summary>
    [SqlName("rk_item_enum", false, true, false, false, false)]
    public class RkItemEnum 
    {
        #region Database Fields
        [SqlName("item_id"   , true, true, false, false, false)] public int          ItemId           { get; set; }
        [SqlName("enum_val"  , true, true, false, false, false)] public string       EnumVal          { get; set; }
        [SqlName("points"    , false, true, false, false, false)] public decimal      Points           { get; set; }
        [SqlName("illegal"   , false, true, false, false, false)] public bool         Illegal          { get; set; }
        [SqlName("descript"  , false, true, false, false, false)] public string       Descript         { get; set; }
        /// <summary>
        /// Created and Updated have private setters and are filled only by the private constructor.
        /// An object built for insert keeps DateTime.MinValue in both until it is read again.
        /// </summary>
        [SqlName("created"   , false, true, false, true, false)] public DateTime     Created          { get; private set; }
        [SqlName("updated"   , false, true, false, true, false)] public DateTime     Updated          { get; private set; }
        #endregion Database Fields


        [DebuggerStepThrough]
        public override string ToString()
        {
            // Created and Updated are left out of this text.
            return $"[RkItemEnum ItemId='{ItemId}' EnumVal='{EnumVal}' Points='{Points}' Illegal='{Illegal}' Descript='{Descript}' ]";
        }


        /// <summary>
        /// A parameterless constructor with public setters lets callers fill the fields one by one.
        /// Created and Updated still stay at DateTime.MinValue.
        /// </summary>
        public RkItemEnum() {}
        //	Private constructor means that it can *only* be created by the static 'Select' method.
        private RkItemEnum(int itemId, string enumVal, decimal points, bool illegal, string descript, DateTime created, DateTime updated)
        {
            ItemId           = itemId;            
            EnumVal          = enumVal;            
            Points           = points;            
            Illegal          = illegal;            
            Descript         = descript;            
            Created          = created;           
            Updated          = updated;           
        }
        //	Public constructor. For creating new objects, that are to be Inserted.
        public RkItemEnum(int itemId, string enumVal, decimal points, bool illegal, string descript)
        {
            ItemId           = itemId;            
            EnumVal          = enumVal;            
            Points           = points;            
            Illegal          = illegal;            
            Descript         = descript;            
        }
        


        /// <summary>Update this database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        public string Update( ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>Insert new database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        public string Insert( ISql sql)
        {
            // The key columns item_id and enum_val come from the caller through the constructor,
            // so no LastInsertID read follows this insert.
            string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.insert );
            sql.ExecNon(query);
            return query;
        }


        /// <summary>Select a single object from the database.</summary>
        /// <returns>List of objects from Db, which match the specified condition. Returns NULL when nothing is found.</returns>
        public static RkItemEnum Select( ISql sql, int itemId, string enumVal)
        {
            // Only the string key part goes through Esc. The int is written straight into the SQL
            // text.
            string where = $"item_id = {itemId} AND enum_val = {sql.Esc(enumVal)}";
            List<RkItemEnum> list =  SelectList(sql, where);
            // When several rows match, only the first one the reader returns is kept, and the rest
            // are dropped.
            if( list.Count==0)
                return null;
            return list[0];
        }


        /// <summary>Select a list of objects from the database.</summary>
        /// <param name="where">SQL 'where' clause (without the 'where' keyword). Leave null when you need the whole table.</param>
        /// <returns>List of objects from Db, which match the specified condition.</returns>
        public static List<RkItemEnum> SelectList( ISql sql, string where=null)
        {
            List<RkItemEnum> list = new List<RkItemEnum>();
            // The column order in this SELECT must match the order of the reader calls and of the
            // private constructor's parameters. A column added or moved in one place must be
            // changed in all three.
            string query = "SELECT item_id, enum_val, points, illegal, descript, created, updated" + " FROM rk_item_enum";
            // The where text is appended exactly as given, so any values inside it must already be
            // escaped, as Select does with Esc. A null or empty clause reads the whole table.
            if( !string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            
            int col = 0;
            using var reader = sql.Exec(query);
            while( reader.Read() )
            {
                col = 0;	// 1st column will be column 0, 2nd column 1 ...
                RkItemEnum row = new RkItemEnum( 
                        reader.GetInt32(col++),  // itemId 
                        reader.GetString(col++),  // enumVal 
                        reader.GetDecimal(col++),  // points 
                        reader.GetBoolean(col++),  // illegal 
                        reader.GetString(col++),  // descript 
                        reader.GetDateTime(col++),  // created 
                        reader.GetDateTime(col++)  // updated  
                );
                list.Add(row);
            }
            return list;
        }

    }

    
    
    
    
    
    
    
    
    /// <summary>
    /// A per-profile override row of rk_item_enum_profile, keyed by profile_id, item_id and
    /// enum_val. Unlike rk_item_enum, it has no descript column.
    /// </summary>
    [SqlName("rk_item_enum_profile", false, true, false, false, false)]
    public class RkItemEnumProfile 
    {
        #region Database Fields
        [SqlName("profile_id", true, true, false, false, false)] public int          ProfileId        { get; set; }
        [SqlName("item_id"   , true, true, false, false, false)] public int          ItemId           { get; set; }
        [SqlName("enum_val"  , true, true, false, false, false)] public string       EnumVal          { get; set; }
        [SqlName("points"    , false, true, false, false, false)] public decimal      Points           { get; set; }
        [SqlName("illegal"   , false, true, false, false, false)] public bool         Illegal          { get; set; }
        /// <summary>
        /// As in RkItemEnum, only a row read through SelectList carries real Created and Updated
        /// values.
        /// </summary>
        [SqlName("created"   , false, true, false, true, false)] public DateTime     Created          { get; private set; }
        [SqlName("updated"   , false, true, false, true, false)] public DateTime     Updated          { get; private set; }
        #endregion Database Fields


        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkItemEnumProfile ProfileId='{ProfileId}' ItemId='{ItemId}' EnumVal='{EnumVal}' Points='{Points}' Illegal='{Illegal}' ]";
        }


        public RkItemEnumProfile() {}
        //	Private constructor means that it can *only* be created by the static 'Select' method.
        private RkItemEnumProfile(int profileId, int itemId, string enumVal, decimal points, bool illegal, DateTime created, DateTime updated)
        {
            ProfileId        = profileId;            
            ItemId           = itemId;            
            EnumVal          = enumVal;            
            Points           = points;            
            Illegal          = illegal;            
            Created          = created;           
            Updated          = updated;           
        }
        //	Public constructor. For creating new objects, that are to be Inserted.
        public RkItemEnumProfile(int profileId, int itemId, string enumVal, decimal points, bool illegal)
        {
            ProfileId        = profileId;            
            ItemId           = itemId;            
            EnumVal          = enumVal;            
            Points           = points;            
            Illegal          = illegal;            
        }
        


        /// <summary>Update this database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        public string Update( ISql sqlMain)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sqlMain.ExecNon(query);
            return query;
        }


        /// <summary>Insert new database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        public string Insert( ISql sqlMain)
        {
            // As in RkItemEnum, profile_id, item_id and enum_val are all supplied by the caller,
            // so nothing is read back after the insert.
            string query = SqlAtt.GetInsertQuery(this, true, SqlAtt.EInsertOption.insert );
            sqlMain.ExecNon(query);
            return query;
        }


        /// <summary>Select a single object from the database.</summary>
        /// <returns>List of objects from Db, which match the specified condition. Returns NULL when nothing is found.</returns>
        public static RkItemEnumProfile Select( ISql sqlMain, int profileId, int itemId, string enumVal)
        {
            // The key parts are listed in a different order than in the SELECT column list. Only
            // enumVal is escaped.
            string where = $"item_id = {itemId} AND enum_val = {sqlMain.Esc(enumVal)} AND profile_id = {profileId}";
            List<RkItemEnumProfile> list =  SelectList(sqlMain, where);
            if( list.Count==0)
                return null;
            return list[0];
        }


        /// <summary>Select a list of objects from the database.</summary>
        /// <param name="where">SQL 'where' clause (without the 'where' keyword). Leave null when you need the whole table.</param>
        /// <returns>List of objects from Db, which match the specified condition.</returns>
        public static List<RkItemEnumProfile> SelectList( ISql sqlMain, string where=null)
        {
            List<RkItemEnumProfile> list = new List<RkItemEnumProfile>();
            // This column order is tied to the reader calls below and to the private constructor's
            // parameter order. ProfileId comes first here, unlike in the Select condition.
            string query = "SELECT profile_id, item_id, enum_val, points, illegal, created, updated" + " FROM rk_item_enum_profile";
            if( !string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            
            int col = 0;
            using var reader = sqlMain.Exec(query);
            while( reader.Read() )
            {
                col = 0;	// 1st column will be column 0, 2nd column 1 ...
                RkItemEnumProfile row = new RkItemEnumProfile( 
                        reader.GetInt32(col++),  // profileId 
                        reader.GetInt32(col++),  // itemId 
                        reader.GetString(col++),  // enumVal 
                        reader.GetDecimal(col++),  // points 
                        reader.GetBoolean(col++),  // illegal 
                        reader.GetDateTime(col++),  // created 
                        reader.GetDateTime(col++)  // updated  
                );
                list.Add(row);
            }
            return list;
        }

    }

    
    
    
    
    
    
    
    
    /// <summary>
    /// A row of the audit trail for profile overrides, keyed by an id the database assigns. T
    /// carries its own attribute settings separate from the other fields.
    /// </summary>
    [SqlName("rk_item_enum_profile_audit", false, true, false, false, false)]
    public class RkItemEnumProfileAudit 
    {
        #region Database Fields
        [SqlName("id"        , true, true, false, false, false)] public int          Id               { get; private set; }
        [SqlName("t"         , false, true, false, true, false)] public DateTime     T                { get; set; }
        /// <summary>
        /// dml is stored as text. _dml is the only property mapped to the column, and Dml has no
        /// SqlName attribute, so reads and writes of the column always pass through _dml's
        /// conversion.
        /// </summary>
        [SqlName("dml"       , false, true, false, false, false)] public string       _dml             { get => this.Dml.GetEnumDescription(); set => Dml = (EDml )EnumExtension.Parse(typeof(EDml), value); }
        /// <summary>
        /// The Description text on each member sits beside the column text that _dml converts.
        /// Changing a description or renaming a member affects that mapping.
        /// </summary>
        public enum EDml { [Description("insert")] insert, [Description("update")] update, [Description("delete")] delete }
        public EDml      Dml        { get; set; }
        [SqlName("profile_id", false, true, false, false, false)] public int          ProfileId        { get; set; }
        [SqlName("item_id"   , false, true, false, false, false)] public int          ItemId           { get; set; }
        [SqlName("enum_val"  , false, true, false, false, false)] public string       EnumVal          { get; set; }
        [SqlName("points"    , false, true, false, false, false)] public decimal      Points           { get; set; }
        [SqlName("illegal"   , false, true, false, false, false)] public bool         Illegal          { get; set; }
        #endregion Database Fields


        [DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkItemEnumProfileAudit Id='{Id}' Dml='{Dml}' ProfileId='{ProfileId}' ItemId='{ItemId}' EnumVal='{EnumVal}' Points='{Points}' Illegal='{Illegal}' ]";
        }


        public RkItemEnumProfileAudit() {}
        //	This constructor only sets the PRIMARY KEY. It is needed for updating the PRIMARY KEY, usually auto-incremented
        public RkItemEnumProfileAudit(int id) 
        { 
            Id = id; 
        }
        //	Private constructor means that it can *only* be created by the static 'Select' method.
        private RkItemEnumProfileAudit(int id, DateTime t, string dml, int profileId, int itemId, string enumVal, decimal points, bool illegal)
        {
            Id               = id;            
            T                = t;            
            _dml             = dml;            
            ProfileId        = profileId;            
            ItemId           = itemId;            
            EnumVal          = enumVal;            
            Points           = points;            
            Illegal          = illegal;            
        }
        //	Public constructor. For creating new objects, that are to be Inserted.
        public RkItemEnumProfileAudit(DateTime t, EDml dml, int profileId, int itemId, string enumVal, decimal points, bool illegal)
        {
            T                = t;            
            Dml              = dml;            
            ProfileId        = profileId;            
            ItemId           = itemId;            
            EnumVal          = enumVal;            
            Points           = points;            
            Illegal          = illegal;            
        }
        


        /// <summary>Update this database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        public string Update( ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>Insert new database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        public string Insert( ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.insert );
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID; // This works only when your primary key is auto-incremented 
            return query;
        }


        /// <summary>Select a single object from the database.</summary>
        /// <returns>List of objects from Db, which match the specified condition. Returns NULL when nothing is found.</returns>
        public static RkItemEnumProfileAudit Select( ISql sql, int id)
        {
            string where = $"id = {id}";
            List<RkItemEnumProfileAudit> list =  SelectList(sql, where);
            if( list.Count==0)
                return null;
            return list[0];
        }


        /// <summary>Select a list of objects from the database.</summary>
        /// <param name="where">SQL 'where' clause (without the 'where' keyword). Leave null when you need the whole table.</param>
        /// <returns>List of objects from Db, which match the specified condition.</returns>
        public static List<RkItemEnumProfileAudit> SelectList( ISql sql, string where=null)
        {
            List<RkItemEnumProfileAudit> list = new List<RkItemEnumProfileAudit>();
            // The column order must match the reader calls below. dml is read as text and handed
            // to the private constructor, which maps it through _dml.
            string query = "SELECT id, t, dml, profile_id, item_id, enum_val, points, illegal" + " FROM rk_item_enum_profile_audit";
            if( !string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            
            int col = 0;
            using var reader = sql.Exec(query);
            while( reader.Read() )
            {
                col = 0;	// 1st column will be column 0, 2nd column 1 ...
                // The id read here is the only way Id gets set apart from Insert and the id-only
                // constructor.
                RkItemEnumProfileAudit row = new RkItemEnumProfileAudit( 
                        reader.GetInt32(col++),  // id 
                        reader.GetDateTime(col++),  // t 
                        reader.GetString(col++),  // dml 
                        reader.GetInt32(col++),  // profileId 
                        reader.GetInt32(col++),  // itemId 
                        reader.GetString(col++),  // enumVal 
                        reader.GetDecimal(col++),  // points 
                        reader.GetBoolean(col++)  // illegal  
                );
                list.Add(row);
            }
            return list;
        }

    }

    
    
    
    
    
    
    
}
        
        
        
        
        
        
        
        
        
        
            
namespace VelvoVex.Core.DAO.Objects
{
    
    /// <summary>
    /// A mitigation entry for one profile and metric item. It is valid from TFrom, and TTo may be
    /// null, and it carries either mitigation points or a mitigation percent, both nullable.
    /// </summary>
    [SqlName("rk_item_mitigation", false, true, false, false, false)]
    public class RkItemMitigation : IDbCrud
    {
        #region Database Fields
        /// <summary>
        /// Every setter in this class is private, and there is no parameterless constructor.
        /// Outside code can only create the object through the two constructors, and afterwards
        /// only Insert changes Id.
        /// </summary>
        [SqlName("id"                  , true, true, false, false, true)] public int          Id               { get; private set; }
        [SqlName("profile_id"          , false, true, false, false, false)] public int          ProfileId        { get; private set; }
        [SqlName("metric_item_id"      , false, true, false, false, false)] public int          MetricItemId     { get; private set; }
        [SqlName("mem_code"            , false, true, false, false, false)] public int          MemCode          { get; private set; }
        [SqlName("comp_code"           , false, true, false, false, false)] public string       CompCode         { get; private set; }
        /// <summary>
        /// Same pattern as _dml: prov_type is stored as text and converted to and from ProvType.
        /// EProvType has a single member, training.
        /// </summary>
        [SqlName("prov_type"           , false, true, false, false, false)] public string       _provType        { get => this.ProvType.GetEnumDescription(); set => ProvType = (EProvType )EnumExtension.Parse(typeof(EProvType), value); }
        public enum EProvType { [Description("training")] training }
        public EProvType ProvType        { get; private set; }
        [SqlName("prov_id"             , false, true, false, false, false)] public long         ProvId           { get; private set; }
        [SqlName("t_from"              , false, true, false, false, false)] public DateTime     TFrom            { get; private set; }
        [SqlName("t_to"                , false, true, false, false, false)] public DateTime?    TTo              { get; private set; }
        /// <summary>
        /// The mitigation_action column is mapped through this string property. MitigationAction
        /// itself has no SqlName attribute.
        /// </summary>
        [SqlName("mitigation_action"   , false, true, false, false, false)] public string       _mitigationAction { get => this.MitigationAction.GetEnumDescription(); set => MitigationAction = (EMitigationAction )EnumExtension.Parse(typeof(EMitigationAction), value); }
        public EMitigationAction MitigationAction { get; private set; }
        [SqlName("mitigation_points"   , false, true, false, false, false)] public decimal?     MitigationPoints { get; private set; }
        [SqlName("mitigation_percent"  , false, true, false, false, false)] public decimal?     MitigationPercent { get; private set; }
        /// <summary>
        /// Only the private constructor sets these two, so a new RkItemMitigation has
        /// DateTime.MinValue in both until it is selected again.
        /// </summary>
        [SqlName("created"             , false, true, false, true, false)] public DateTime     Created          { get; private set; }
        [SqlName("updated"             , false, true, false, true, false)] public DateTime     Updated          { get; private set; }
        #endregion Database Fields


        [DebuggerStepThrough]
        public override string ToString()
        {
            // The nullable TTo goes through the same MyDt call as TFrom.
            return $"[RkItemMitigation Id='{Id}' ProfileId='{ProfileId}' MetricItemId='{MetricItemId}' MemCode='{MemCode}' CompCode='{CompCode}' ProvType='{ProvType}' ProvId='{ProvId}' TFrom='{TFrom.MyDt()}' TTo='{TTo.MyDt()}' MitigationAction='{MitigationAction}' MitigationPoints='{MitigationPoints}' MitigationPercent='{MitigationPercent}' ]";
        }
        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }


        //	Public constructor. For creating new objects, that are to be Inserted.
        [DebuggerStepThrough]
        public RkItemMitigation(int profileId, int metricItemId, int memCode, string compCode, EProvType provType, long provId, DateTime tFrom, DateTime? tTo, EMitigationAction mitigationAction, decimal? mitigationPoints, decimal? mitigationPercent)
        {
            ProfileId        = profileId;            
            MetricItemId     = metricItemId;            
            MemCode          = memCode;            
            CompCode         = compCode;            
            ProvType         = provType;            
            ProvId           = provId;            
            TFrom            = tFrom;            
            TTo              = tTo;            
            MitigationAction = mitigationAction;            
            MitigationPoints = mitigationPoints;            
            MitigationPercent = mitigationPercent;            
        }
        //	Private constructor means that it can *only* be created by the static 'Select' method.
        [DebuggerStepThrough]
        private RkItemMitigation(int id, int profileId, int metricItemId, int memCode, string compCode, string provType, long provId, DateTime tFrom, DateTime? tTo, string mitigationAction, decimal? mitigationPoints, decimal? mitigationPercent, DateTime created, DateTime updated)
        {
            Id               = id;            
            ProfileId        = profileId;            
            MetricItemId     = metricItemId;            
            MemCode          = memCode;            
            CompCode         = compCode;            
            _provType        = provType;            
            ProvId           = provId;            
            TFrom            = tFrom;            
            TTo              = tTo;            
            _mitigationAction = mitigationAction;            
            MitigationPoints = mitigationPoints;            
            MitigationPercent = mitigationPercent;            
            Created          = created;           
            Updated          = updated;           
        }
        


        /// <summary>Update this database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        [DebuggerStepThrough]
        public string Update( ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>Insert new database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        [DebuggerStepThrough]
        public string Insert( ISql sql)
        {
            // Uses a plain insert. The overload below takes another SqlAtt.EInsertOption.
            return Insert(sql, SqlAtt.EInsertOption.insert );
        }
        /// <summary>Insert new database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        [DebuggerStepThrough]
        public string Insert( ISql sql, SqlAtt.EInsertOption insertOption)
        {
            // Id is set from LastInsertID only after the statement has run. If ExecNon throws, Id
            // keeps its earlier value.
            string query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID; // This works only when your primary key is auto-incremented 
            return query;
        }


        /// <summary>Select a single object from the database.</summary>
        /// <returns>List of objects from Db, which match the specified condition. Returns NULL when nothing is found.</returns>
        [DebuggerStepThrough]
        public static RkItemMitigation Select( ISql sql, int id)
        {
            string where = $"id = {sql.Esc(id)}";
            List<RkItemMitigation> list =  SelectList(sql, where);
            if( list.Count==0)
                return null;
            return list[0];
        }


        /// <summary>Select a list of objects from the database.</summary>
        /// <param name="where">SQL 'where' clause (without the 'where' keyword). Leave null when you need the whole table.</param>
        /// <returns>List of objects from Db, which match the specified condition.</returns>
        [DebuggerStepThrough]
        public static List<RkItemMitigation> SelectList( ISql sql, string where=null)
        {
            List<RkItemMitigation> list = new List<RkItemMitigation>();
            // There are fourteen columns, and the reader calls must follow them in exactly this
            // order. t_to, mitigation_points and mitigation_percent fill the nullable properties.
            string query = "SELECT id, profile_id, metric_item_id, mem_code, comp_code, prov_type, prov_id, t_from, t_to, mitigation_action, mitigation_points, mitigation_percent, created, updated" + " FROM rk_item_mitigation";
            if( !string.IsNullOrEmpty(where))
                query += " WHERE " + where;
            
            int col = 0;
            using var reader = sql.Exec(query);
            while( reader.Read() )
            {
                col = 0;	// 1st column will be column 0, 2nd column 1 ...
                // The private constructor takes provType and mitigationAction as strings and
                // converts them through _provType and _mitigationAction.
                RkItemMitigation row = new RkItemMitigation( 
                        reader.GetInt32(col++),  // id 
                        reader.GetInt32(col++),  // profileId 
                        reader.GetInt32(col++),  // metricItemId 
                        reader.GetInt32(col++),  // memCode 
                        reader.GetString(col++),  // compCode 
                        reader.GetString(col++),  // provType 
                        reader.GetInt64(col++),  // provId 
                        reader.GetDateTime(col++),  // tFrom 
                        reader.GetDateTimeN(col++),  // tTo 
                        reader.GetString(col++),  // mitigationAction 
                        reader.GetDecimalN(col++),  // mitigationPoints 
                        reader.GetDecimalN(col++),  // mitigationPercent 
                        reader.GetDateTime(col++),  // created 
                        reader.GetDateTime(col++)  // updated  
                );
                list.Add(row);
            }
            return list;
        }
        /// <summary>Bulk Insert new database row to match this object.</summary>
        /// <returns>Executed SQL statement.</returns>
        [DebuggerStepThrough]
        public static void BulkInsert( ISql sql, IEnumerable<RkItemMitigation> items, bool includePrimaryKey=false, SqlAtt.EInsertOption insertOption=SqlAtt.EInsertOption.insert )
        {
            // A null or empty sequence returns without running any SQL. Count() walks the sequence
            // once and the loop walks it again, so both passes must yield the same items.
            if( items==null || items.Count()==0)
                return;
            var insertHeader = new StringBuilder();
            foreach( var item in items)
            {
                // The header comes from the first item of each batch, and that item's
                // includePrimaryKey and insertOption apply to every row joined after it. Every
                // other item only adds ", " before its row.
                if( insertHeader.Length==0)
                    insertHeader.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                else
                    insertHeader.Append(", ");

                insertHeader.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The length is checked only after a row has been appended, so a batch can run
                // past this threshold by one row before it is sent. With rows of about 200
                // characters each, roughly 5,238 rows build up before the first statement goes
                // out.
                if( insertHeader.Length>1047552 )
                {
                    // Sends the finished statement while more items may still follow. Each sent
                    // batch runs as its own statement, so rows already sent are not undone if a
                    // later batch fails.
                    sql.ExecNon(insertHeader);
                    insertHeader.Length=0;
                }
            }
            // Sends whatever is left after the last full batch. If the final batch was already
            // sent inside the loop, the builder is empty and nothing more runs.
            if(insertHeader.Length>0)
                sql.ExecNon(insertHeader);
        }

    }

    
    
}
