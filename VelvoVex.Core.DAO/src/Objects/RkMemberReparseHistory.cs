/*
 * Maps one row of rk_member_reparse_history, a record of one reparse run for a member under a
 * profile. The row holds the run, parse-start and completion times, a user name and reason, a
 * stage, and any error text. As with RkMember, SqlName attributes and the SqlAtt helpers build the
 * statements, but here the id comes from the database: Insert writes the row, then copies the
 * connection's last insert id into Id. The stage column is stored as text and parsed into the
 * nested EStage enum, and both Update and Insert return the SQL they ran.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    [SqlName ( "rk_member_reparse_history" )]
    public class RkMemberReparseHistory {
        [SqlName ("id", PrimaryKey: true)]
        public int Id { get; private set; }

        [SqlName ("profile_id")]
        public int ProfileId { get; set; }

        [SqlName ("mem_code")]
        public int MemCode { get; set; }

        [SqlName ("t_run")]
        public DateTime ? TRun { get; set; }

        [SqlName ("t_complete")]
        public DateTime ? TComplete { get; set; }

        [SqlName ("t_start_parse")]
        public DateTime ? TStartParse { get; set; }

        [SqlName ("user_name")]
        public string UserName { get; set; }

        [SqlName ("reason")]
        public string Reason { get; set; }

        [SqlName ("stage")]
        public string _stage {
            get {
                return Stage.ToString ();
            }
            set {
                Stage = ( EStage )Enum.Parse ( typeof ( EStage ), value );
            }
        }

        public EStage Stage { get; set; }

        [SqlName ("error_string")]
        public string ErrorString { get; set; }

        [DebuggerStepThrough]
        public override string ToString () {
            return string.Format ( @"[RkMemberReparseHistory Id='{0}' ProfileId='{1}' MemCode='{2}' TRun='{3}' TComplete='{4}' TStartParse='{5}' UserName='{6}' Reason='{7}' Stage='{8}' ErrorString='{9}' ]",  Id, ProfileId, MemCode, TRun.MyDt (), TComplete.MyDt (), TStartParse.MyDate (), UserName, Reason, Stage, ErrorString );
        }

        public RkMemberReparseHistory () { }

        /// <summary>
        /// Sets only Id; Select builds its query from this instance and passes it to
        /// PopulateSingle.
        /// </summary>
        public RkMemberReparseHistory ( int id ) {
            Id = id;
        }

        public RkMemberReparseHistory ( int id, int profileId, int memCode, DateTime ? tRun, DateTime ? tComplete, DateTime ? tStartParse, string userName, string reason, string stage, string errorString ) {
            Id = id;
            ProfileId = profileId;
            MemCode = memCode;
            TRun = tRun;
            TComplete = tComplete;
            TStartParse = tStartParse;
            UserName = userName;
            Reason = reason;
            _stage = stage;
            ErrorString = errorString;
        }

        /// <summary>
        /// Returns the statement text after ExecNon has run it.
        /// </summary>
        public string Update ( ISql sql ) {
            string updateQuery = SqlAtt.GetUpdateQuery ( this );
            sql.ExecNon ( updateQuery );
            return updateQuery;
        }

        /// <summary>
        /// The false argument to GetInsertQuery goes together with reading LastInsertID from the
        /// same ISql straight after ExecNon. Id is known only once the row exists, so the read must
        /// follow this insert directly. The value is cast to int.
        /// </summary>
        public string Insert ( ISql sql ) {
            string insertQuery = SqlAtt.GetInsertQuery ( this, false );
            sql.ExecNon ( insertQuery );
            Id = ( int ) sql.LastInsertID;
            return insertQuery;
        }

        /// <summary>
        /// Returns null when PopulateSingle finds no row for the id.
        /// </summary>
        public static RkMemberReparseHistory Select ( ISql sql, int id ) {
            RkMemberReparseHistory _rkMemberReparseHistory = new RkMemberReparseHistory ( id );
            string selectQuery = SqlAtt.GetSelectQuery ( _rkMemberReparseHistory );

            using ( IRtMySqlDataReader reader = sql.Exec ( selectQuery ) ) {
                if ( SqlAtt.PopulateSingle ( _rkMemberReparseHistory, reader ) )
                    return _rkMemberReparseHistory;
                else
                    return null;
            }
        }

        /// <summary>
        /// where is appended verbatim as an SQL condition; null or empty lists the whole table.
        /// error_string is read with the nullable GetStringN, while user_name, reason and stage use
        /// GetString.
        /// </summary>
        public static List<RkMemberReparseHistory> SelectList ( ISql sql, string where = null ) {
            List<RkMemberReparseHistory> returnValue = new List<RkMemberReparseHistory> ();
            string query = "SELECT id, profile_id, mem_code, t_run, t_complete, t_start_parse, user_name, reason, stage, error_string FROM rk_member_reparse_history";

            if ( !string.IsNullOrEmpty ( where ) )
                query += " WHERE " + where;

            using ( IRtMySqlDataReader reader = sql.Exec ( query ) ) {
                while ( reader.Read () ) {
                    RkMemberReparseHistory _rkMemberReparseHistory = new RkMemberReparseHistory (
                        reader.GetInt32 ( 0 ),//id
                        reader.GetInt32 ( 1 ),//profile_id
                        reader.GetInt32 ( 2 ),//mem_code
                        reader.GetDateTimeN ( 3 ),//t_run
                        reader.GetDateTimeN ( 4 ),//t_complete
                        reader.GetDateTimeN ( 5 ),//t_start_parse
                        reader.GetString ( 6 ),//user_name
                        reader.GetString ( 7 ),//reason
                        reader.GetString ( 8 ),//stage
                        reader.GetStringN ( 9 )//error_string
                    );
                    returnValue.Add ( _rkMemberReparseHistory );
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The member names are the text stored in the stage column, so renaming one stops existing
        /// rows from parsing.
        /// </summary>
        public enum EStage {
            running,
            success,
            fail,
        }
    }
}
