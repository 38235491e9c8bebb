/*
 * Maps rows of dcrs3_level_proc_lnk_audit, each holding a dml value together with a level id, a
 * procedure template id and a created time. The dml value is kept as the EDml enum and stored as
 * text through the _dml property. Records are built with the public constructor and written with
 * Insert, which reads back the generated Id. SelectList rebuilds stored records by position
 * through the private constructor, and Select fetches one record by Id. The class has no Update
 * method.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System.Collections.Generic;
using System;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName( "dcrs3_level_proc_lnk_audit" )]
    public class Dcrs3LevelProcLnkAudit
    {
        [ SqlName("id", PrimaryKey: true) ]
        public int               Id                    { get; private set; }
        /// <summary>
        /// Here t is the ReadOnly column, so the public constructor never sets T and its value is
        /// known only after the row is read back. created, unlike in the link table, is an ordinary
        /// column supplied by the caller.
        /// </summary>
        [ SqlName("t", ReadOnly: true) ]
        public DateTime          T                     { get; private set; }
        [ SqlName( "dml" ) ]
        public string            _dml                   { get { return Dml.GetEnumDescription(); } set { Dml = (EDml)EnumExtension.Parse( typeof( EDml ), value ); } }
        public EDml              Dml                   { get; private set; }
        [ SqlName( "level_id" ) ]
        public int               LevelId               { get; private set; }
        [ SqlName( "procedure_template_id" ) ]
        public int               ProcedureTemplateId   { get; private set; }
        [ SqlName( "created" ) ]
        public DateTime          Created               { get; private set; }

        [ DebuggerStepThrough ]
        public override string ToString()
        {
            return $"[{nameof( Dcrs3LevelProcLnkAudit )} Id='{Id}' Dml='{Dml}' LevelId='{LevelId}' ProcedureTemplateId='{ProcedureTemplateId}' Created='{Created.MyDt()}' ]";
        }
         

        /// <summary>
        /// Takes created from the caller; Id and T keep their defaults until the record is inserted
        /// and read back.
        /// </summary>
        [ DebuggerStepThrough ]
        public Dcrs3LevelProcLnkAudit(
            EDml     dml,
            int      levelId,
            int      procedureTemplateId           ,
            DateTime created)
        {
            this.Dml                    = dml                   ;
            this.LevelId                = levelId               ;
            this.ProcedureTemplateId    = procedureTemplateId   ;
            this.Created                = created               ;
        }

        [ DebuggerStepThrough ]
        private Dcrs3LevelProcLnkAudit(
            int id, 
            DateTime t,
            string   dml,
            int      levelId,
            int      procedureTemplateId,
            DateTime created)
        {
            this.Id                     = id                    ;
            this.T                      = t                     ;
            // Assigning through _dml parses the stored text into Dml.
            this._dml                   = dml                   ;
            this.LevelId                = levelId               ;
            this.ProcedureTemplateId    = procedureTemplateId   ;
            this.Created                = created               ;
        }

        [ DebuggerStepThrough ]
        public string Insert( ISql sql )
        {
            // Passes true to GetInsertQuery like the link class, then sets Id from LastInsertID on
            // the same ISql.
            string q = SqlAtt.GetInsertQuery( this, true );
            sql.ExecNon( q );
            this.Id = (int)sql.LastInsertID;
            return q;
        }

        [ DebuggerStepThrough ]
        public static Dcrs3LevelProcLnkAudit Select( ISql sql, int id )
        {
            // Filters through nameof(Id), which matches the id column case-insensitively; returns
            // null when no row has that id.
            string where = $"{nameof( Id )} = " + sql.Esc( id );
            var items = SelectList( sql, where );
            if( items.Count == 0 )
                return null;
            return items[0];
        }

        [ DebuggerStepThrough ]
        public static List<Dcrs3LevelProcLnkAudit> SelectList( ISql sql, string where = null )
        {
            var items = new List<Dcrs3LevelProcLnkAudit>();
            // Reads by position, so this column list and the private constructor's parameters must
            // keep the same order: id, t, dml, level_id, procedure_template_id, created.
            string q = $"SELECT id, t, dml, level_id, procedure_template_id, created FROM dcrs3_level_proc_lnk_audit";
            if( !string.IsNullOrEmpty( where ) )
                q += " WHERE " + where;

            int i = 0;
            using( var r = sql.Exec( q ) )
            {
                while( r.Read() )
                {
                    // Resets the column index for each row.
                    i = 0;
                    var item = new Dcrs3LevelProcLnkAudit(
                                                        r.GetInt32( i++ ),
                                                        r.GetDateTime(i++),
                                                        r.GetString( i++ ),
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
