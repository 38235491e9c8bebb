/*
 * Maps one row of the dcrs3_level_lock_event table to an object and back. Each column property
 * carries a SqlName attribute. Enum-valued columns are stored as text through paired string
 * properties: their getters return the enum description and their setters parse it back. Callers
 * build new rows with the public constructor and call Insert, which fills Id from the database.
 * Rows read back come from SelectList, which feeds each result row by position into the private
 * constructor. Select wraps SelectList for a single key, and BulkInsert batches many objects into
 * multi-row insert statements.
 */
using System.Collections;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System;
using Newtonsoft.Json;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The SqlName attributes hold the table and column names, but SelectList spells the same
    /// columns out by hand, so a renamed column has to be changed in both places.
    /// </summary>
    [SqlName( "dcrs3_level_lock_event" )]
    public class Dcrs3LevelLockEvent : IDbCrud
    {
        /// <summary>
        /// Primary key; it stays 0 on objects made by the public constructor until Insert assigns
        /// the value the database generated.
        /// </summary>
        [ SqlName("id", PrimaryKey: true) ]
        public int             Id                        { get; private set; }
        [ SqlName( "profile_id" ) ]
        public int             ProfileId                 { get; private set; }
        [ SqlName( "mem_code" ) ]
        public int             MemCode                   { get; private set; }
        [ SqlName( "t" ) ]
        public DateTime        T                         { get; private set; }
        /// <summary>
        /// Text form of LevelLockTrigger for the database: reading gives the enum description and
        /// writing parses the text into the enum, so the private constructor can pass the stored
        /// string straight in.
        /// </summary>
        [ SqlName( "level_lock_trigger" ) ]
        public string          _levelLockTrigger         { get { return LevelLockTrigger.GetEnumDescription(); } set { LevelLockTrigger = (EDcrs3LevelLockTrigger)EnumExtension.Parse( typeof( EDcrs3LevelLockTrigger ), value ); } }
        /// <summary>
        /// Carries no SqlName, so it reaches the table only through _levelLockTrigger; it is
        /// non-nullable, and SelectList reads its column with GetString.
        /// </summary>
        public EDcrs3LevelLockTrigger LevelLockTrigger          { get; private set; }
        [ SqlName( "profile_audit_id" ) ]
        public int             ProfileAuditId            { get; private set; }
        [ SqlName( "level_locked_procedure_item_audit_ids" ) ]
        public string          LevelLockedProcedureItemAuditIds{ get; private set; }
        [ SqlName( "level_now" ) ]
        public decimal?        LevelNow                  { get; private set; }
        [ SqlName( "level_audit_id" ) ]
        public int             LevelAuditId              { get; private set; }
        /// <summary>
        /// From here on the level-up and level-down values have public setters, so they can be
        /// changed after construction and then written with Update.
        /// </summary>
        [ SqlName( "level_up_ledger_inf" ) ]
        public int?            LevelUpLedgerInf          { get; set; }
        [ SqlName( "level_up_level_points" ) ]
        public decimal?        LevelUpLevelPoints        { get; set; }
        /// <summary>
        /// A null value stays null in both directions: an unset policy is written as null, and a
        /// null column leaves LevelUpLockPolicy null instead of being parsed.
        /// </summary>
        [ SqlName( "level_up_lock_policy" ) ]
        public string          _levelUpLockPolicy        { get { return LevelUpLockPolicy.HasValue ? LevelUpLockPolicy.GetEnumDescription() : null; } set { if( value == null ) LevelUpLockPolicy = null; else LevelUpLockPolicy = (EDcrs3LevelLockPolicy)EnumExtension.Parse( typeof( EDcrs3LevelLockPolicy ), value ); } }
        public EDcrs3LevelLockPolicy? LevelUpLockPolicy         { get; set; }
        /// <summary>
        /// Uses the same null-preserving text mapping as _levelUpLockPolicy, but for an
        /// EDcrs3CleanTimePolicy value.
        /// </summary>
        [ SqlName( "level_down_trigger" ) ]
        public string          _levelDownTrigger         { get { return LevelDownTrigger.HasValue ? LevelDownTrigger.GetEnumDescription() : null; } set { if( value == null ) LevelDownTrigger = null; else LevelDownTrigger = (EDcrs3CleanTimePolicy)EnumExtension.Parse( typeof( EDcrs3CleanTimePolicy ), value ); } }
        public EDcrs3CleanTimePolicy? LevelDownTrigger         { get; set; }
        [ SqlName( "level_down_clean_count" ) ]
        public int?            LevelDownCleanCount       { get; set; }
        [ SqlName( "level_down_lock_policy" ) ]
        public string          _levelDownLockPolicy      { get { return LevelDownLockPolicy.HasValue ? LevelDownLockPolicy.GetEnumDescription() : null; } set { if( value == null ) LevelDownLockPolicy = null; else LevelDownLockPolicy = (EDcrs3LevelLockPolicy)EnumExtension.Parse( typeof( EDcrs3LevelLockPolicy ), value ); } }
        public EDcrs3LevelLockPolicy? LevelDownLockPolicy        { get; set; }
        [ SqlName( "level_down_clean_points_policy" ) ]
        public string          _levelDownCleanPointsPolicy { get { return LevelDownCleanPointsPolicy.HasValue ? LevelDownCleanPointsPolicy.GetEnumDescription() : null; } set { if( value == null ) LevelDownCleanPointsPolicy = null; else LevelDownCleanPointsPolicy = (EDcrs3CleanPointsPolicy)EnumExtension.Parse( typeof( EDcrs3CleanPointsPolicy ), value ); } }
        public EDcrs3CleanPointsPolicy? LevelDownCleanPointsPolicy{ get; set; }
        /// <summary>
        /// Marked ReadOnly and never set by the public constructor, so on a new object it holds
        /// DateTime.MinValue until the row is read back; Updated below works the same way.
        /// </summary>
        [ SqlName("created", ReadOnly: true) ]
        public DateTime        Created                   { get; private set; }
        [ SqlName("updated", ReadOnly: true) ]
        public DateTime        Updated                   { get; private set; }

        [ DebuggerStepThrough ]
        public override string ToString()
        {
            // Formats T and Created with MyDt; Updated is not part of the text.
            return $"[{nameof( Dcrs3LevelLockEvent )} Id='{Id}' ProfileId='{ProfileId}' MemCode='{MemCode}' T='{T.MyDt()}' LevelLockTrigger='{LevelLockTrigger}' ProfileAuditId='{ProfileAuditId}' LevelLockedProcedureItemAuditIds='{LevelLockedProcedureItemAuditIds}' LevelNow='{LevelNow}' LevelAuditId='{LevelAuditId}' LevelUpLedgerInf='{LevelUpLedgerInf}' LevelUpLevelPoints='{LevelUpLevelPoints}' LevelUpLockPolicy='{LevelUpLockPolicy}' LevelDownTrigger='{LevelDownTrigger}' LevelDownCleanCount='{LevelDownCleanCount}' LevelDownLockPolicy='{LevelDownLockPolicy}' LevelDownCleanPointsPolicy='{LevelDownCleanPointsPolicy}' Created='{Created.MyDt()}' ]";
        }

   
        /// <summary>
        /// [PK Id='42' ]
        /// </summary>
        [ DebuggerStepThrough ]
        public string ToString_PrimaryKey() => $"[PK {nameof( Id )}='{Id}' ]";

        /// <summary>
        /// Leaves every property at its default, with Id 0 and LevelLockTrigger at the enum's zero
        /// value.
        /// </summary>
        public Dcrs3LevelLockEvent() {}
        /// <summary>
        /// Builds a new, unsaved event. Id, Created and Updated are not set here, and the enums are
        /// assigned directly rather than through their string forms.
        /// </summary>
        [ DebuggerStepThrough ]
        public Dcrs3LevelLockEvent(
            int                     profileId,
            int                     memCode,
            DateTime                t,
            EDcrs3LevelLockTrigger  levelLockTrigger,
            int                     profileAuditId,
            string                  levelLockedProcedureItemAuditIds,
            decimal?                levelNow,
            int                     levelAuditId,
            int?                    levelUpLedgerInf,        
            decimal?                levelUpLevelPoints,      
            EDcrs3LevelLockPolicy?  levelUpLockPolicy,       
            EDcrs3CleanTimePolicy?  levelDownTrigger,        
            int?                    levelDownCleanCount,     
            EDcrs3LevelLockPolicy?  levelDownLockPolicy,     
            EDcrs3CleanPointsPolicy?levelDownCleanPointsPolicy)
        {
            this.ProfileId                 = profileId                 ;
            this.MemCode                   = memCode                   ;
            this.T                         = t                         ;
            this.LevelLockTrigger          = levelLockTrigger          ;
            this.ProfileAuditId            = profileAuditId            ;
            this.LevelLockedProcedureItemAuditIds= levelLockedProcedureItemAuditIds;
            this.LevelNow                  = levelNow                  ;
            this.LevelAuditId              = levelAuditId              ;
            this.LevelUpLedgerInf          = levelUpLedgerInf          ;
            this.LevelUpLevelPoints        = levelUpLevelPoints        ;
            this.LevelUpLockPolicy         = levelUpLockPolicy         ;
            this.LevelDownTrigger          = levelDownTrigger          ;
            this.LevelDownCleanCount       = levelDownCleanCount       ;
            this.LevelDownLockPolicy       = levelDownLockPolicy       ;
            this.LevelDownCleanPointsPolicy= levelDownCleanPointsPolicy;
        }
        /// <summary>
        /// Called only by SelectList. Its parameter order matches the SELECT column list, and enum
        /// columns arrive as text.
        /// </summary>
        [ DebuggerStepThrough ]
        private Dcrs3LevelLockEvent(
            int       id, 
            int       profileId                 ,
            int		  memCode                   ,
            DateTime  t                         ,
            string    levelLockTrigger          ,
            int       profileAuditId            ,
            string    levelLockedProcedureItemAuditIds,
            decimal?  levelNow                  ,
            int       levelAuditId              ,
            int?      levelUpLedgerInf          ,
            decimal?  levelUpLevelPoints        ,
            string    levelUpLockPolicy         ,
            string    levelDownTrigger          ,
            int?      levelDownCleanCount       ,
            string    levelDownLockPolicy       ,
            string    levelDownCleanPointsPolicy,
            DateTime  created                   ,
            DateTime  updated)
        {
            this.Id                        = id                        ;
            this.ProfileId                 = profileId                 ;
            this.MemCode                   = memCode                   ;
            this.T                         = t                         ;
            // Goes through the string setter, which parses the stored text into LevelLockTrigger.
            this._levelLockTrigger         = levelLockTrigger          ;
            this.ProfileAuditId            = profileAuditId            ;
            this.LevelLockedProcedureItemAuditIds= levelLockedProcedureItemAuditIds;
            this.LevelNow                  = levelNow                  ;
            this.LevelAuditId              = levelAuditId              ;
            this.LevelUpLedgerInf          = levelUpLedgerInf          ;
            this.LevelUpLevelPoints        = levelUpLevelPoints        ;
            // Null column values leave these nullable enums null rather than being parsed.
            this._levelUpLockPolicy         = levelUpLockPolicy         ;
            this._levelDownTrigger          = levelDownTrigger          ;
            this.LevelDownCleanCount       = levelDownCleanCount       ;
            this._levelDownLockPolicy       = levelDownLockPolicy       ;
            this._levelDownCleanPointsPolicy= levelDownCleanPointsPolicy;
            this.Created                   = created                   ;
            this.Updated                   = updated                   ;
        }

        [ DebuggerStepThrough ]
        public string Update( ISql sql )
        {
            // Builds the UPDATE text from this object, runs it, and returns the same text to the
            // caller.
            string q = SqlAtt.GetUpdateQuery( this );
            sql.ExecNon( q );
            return q;
        }

        [ DebuggerStepThrough ]
        public string Insert( ISql sql )
        {
            string q = SqlAtt.GetInsertQuery( this );
            sql.ExecNon( q );
            // Id is read from LastInsertID right after the insert on the same ISql, so the object
            // can later be updated by its key.
            this.Id = (int)sql.LastInsertID;
            return q;
        }

        [ DebuggerStepThrough ]
        public static Dcrs3LevelLockEvent Select( ISql sql, int id )
        {
            // nameof(Id) yields Id, which matches the id column because MySQL column names are not
            // case-sensitive; the value goes through sql.Esc.
            string where = $"{nameof( Id )} = " + sql.Esc( id );
            var items = SelectList( sql, where );
            // No match gives null; otherwise the first row is returned, which is the only row for
            // a primary key.
            if( items.Count == 0 )
                return null;
            return items[0];
        }

        [ DebuggerStepThrough ]
        public static List<Dcrs3LevelLockEvent> SelectList( ISql sql, string where = null )
        {
            var items = new List<Dcrs3LevelLockEvent>();
            // Rows are read by position, so this column order must stay in step with the private
            // constructor's parameters.
            string q = $"SELECT id, profile_id, mem_code, t, level_lock_trigger, profile_audit_id, level_locked_procedure_item_audit_ids, level_now, level_audit_id, level_up_ledger_inf, level_up_level_points, level_up_lock_policy, level_down_trigger, level_down_clean_count, level_down_lock_policy, level_down_clean_points_policy, created, updated FROM dcrs3_level_lock_event";
            // where is appended as given, so callers pass a complete condition such as profile_id
            // = 7; a null or empty where returns every row.
            if( !string.IsNullOrEmpty( where ) )
                q += " WHERE " + where;

            int i = 0;
            using( var r = sql.Exec( q ) )
            {
                while( r.Read() )
                {
                    // The index restarts at 0 for each row, so the i++ calls walk columns 0 to 17
                    // in order.
                    i = 0;
                    // Readers ending in N are used for the columns that go to nullable parameters,
                    // and the plain readers for the columns the constructor takes as non-nullable.
                    var item = new Dcrs3LevelLockEvent(
                        r.GetInt32( i++ ),
                        r.GetInt32( i++ ),
                        r.GetInt32( i++ ),
                        r.GetDateTime( i++ ),
                        r.GetString( i++ ),
                        r.GetInt32( i++ ),
                        r.GetString( i++ ),
                        r.GetDecimalN( i++ ),
                        r.GetInt32( i++ ),
                        r.GetInt32N( i++ ),
                        r.GetDecimalN( i++ ),
                        r.GetStringN( i++ ),
                        r.GetStringN( i++ ),
                        r.GetInt32N( i++ ),
                        r.GetStringN( i++ ),
                        r.GetStringN( i++ ),
                        r.GetDateTime( i++ ),
                        r.GetDateTime( i++ ) );
                    items.Add( item );
                }
            }

            return items;
        }

        [ DebuggerStepThrough ]
        public static void BulkInsert( ISql sqlPar, IEnumerable<Dcrs3LevelLockEvent> items, bool includePrimaryKey = false )
        {
            // An empty sequence returns before any statement is built, so no insert without rows
            // is sent.
            if( items.Count() == 0 )
                return;
            var q = new StringBuilder();
            foreach( var i in items )
            {
                // An empty buffer starts a new statement. The first item, or the first item after
                // a flush, begins with the insert header, and later items are joined with a comma
                // into one multi-row insert.
                if( q.Length == 0 )
                    q.Append( SqlAtt.GetInsertHeader( i, includePrimaryKey ) );
                else
                    q.Append( ", " );
                q.Append( SqlAtt.GetInsertRow( i, includePrimaryKey ) );

                // The size check runs after a row is appended, so a batch can pass the threshold
                // by one row. With a maxPacketSize of 65536, for example, the batch is sent once
                // the text exceeds 64512 characters, and the next item starts a fresh header.
                if( q.Length > SqlAtt.maxPacketSize - 1024 )
                {
                    sqlPar.ExecNon( q ); 
                    q.Length = 0;
                }
            }

            // Sends the rows left over after the last flush.
            if( q.Length > 0 )
                sqlPar.ExecNon( q ); 
        }
    }
}
