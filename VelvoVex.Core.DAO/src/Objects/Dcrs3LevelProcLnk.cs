/*
 * Maps the dcrs3_level_proc_lnk table, whose rows pair a level id with a procedure template id
 * under a two-column primary key. New links come from the public constructor and are written with
 * Insert; there is no generated id to read back. Stored rows come from SelectList through the
 * private constructor, and Select looks up one row by both ids.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Unlike Dcrs3LevelLockEvent, this class does not implement IDbCrud and has no
    /// ToString_PrimaryKey or BulkInsert.
    /// </summary>
    [SqlName( "dcrs3_level_proc_lnk" )]
    public class Dcrs3LevelProcLnk
    {
        [ SqlName("level_id", PrimaryKey: true) ]
        public int      LevelId                 { get; private set; }
        [ SqlName("procedure_template_id", PrimaryKey: true) ]
        public int      ProcedureTemplateId     { get; private set; }
        [ SqlName("created", ReadOnly: true) ]
        public DateTime Created                 { get; private set; }

        [ DebuggerStepThrough ]
        public override string ToString()
        {
            return $"[{nameof( Dcrs3LevelProcLnk )} LevelId='{LevelId}' ProcedureTemplateId='{ProcedureTemplateId}' ]";
        }


        /// <summary>
        /// Created is left at DateTime.MinValue here and is filled only when a row is read back.
        /// </summary>
        [ DebuggerStepThrough ]
        public Dcrs3LevelProcLnk(
            int levelId,
            int procedureTemplateId           )
        {
            this.LevelId                = levelId               ;
            this.ProcedureTemplateId    = procedureTemplateId   ;
        }

        [ DebuggerStepThrough ]
        private Dcrs3LevelProcLnk(
            int levelId,
            int                 procedureTemplateId,
            DateTime            created)
        {
            this.LevelId                    = levelId               ;
            this.ProcedureTemplateId        = procedureTemplateId   ;
            this.Created                    = created               ;
        }

        [ DebuggerStepThrough ]
        public string Update( ISql sql )
        {
            string q = SqlAtt.GetUpdateQuery( this );
            sql.ExecNon( q );
            return q;
        }

        [ DebuggerStepThrough ]
        public string Insert( ISql sql )
        {
            // Passes true to GetInsertQuery and reads no LastInsertID, because the constructor
            // already sets both key columns.
            string q = SqlAtt.GetInsertQuery( this, true );
            sql.ExecNon( q );
            return q;
        }

        [ DebuggerStepThrough ]
        public static Dcrs3LevelProcLnk Select( ISql sql, int levelId, int procedureTemplateId )
        {
            // Column names are written out by hand and both ids go through sql.Esc; with the full
            // composite key at most one row can match.
            string where = "level_id = " + sql.Esc( levelId ) + " AND " + "procedure_template_id = " + sql.Esc( procedureTemplateId );
            var items = SelectList( sql, where );
            if( items.Count == 0 )
                return null;
            return items[0];
        }

        [ DebuggerStepThrough ]
        public static List<Dcrs3LevelProcLnk> SelectList( ISql sql, string where = null )
        {
            var items = new List<Dcrs3LevelProcLnk>();
            // Column order must match the private constructor: level_id, then
            // procedure_template_id, then created.
            string q = $"SELECT level_id, procedure_template_id, created FROM dcrs3_level_proc_lnk";
            if( !string.IsNullOrEmpty( where ) )
                q += " WHERE " + where;

            int i = 0;
            using( var r = sql.Exec( q ) )
            {
                while( r.Read() )
                {
                    // Resets the column index so that each row starts again at column 0.
                    i = 0;
                    var item = new Dcrs3LevelProcLnk(
                                                        r.GetInt32( i++ ),
                                                        r.GetInt32( i++ ),
                                                        r.GetDateTime(i++));
                    items.Add( item );
                }
            }

            return items;
        }
    }
}
