/*
 * Maps the cm_driver_current_status table to an object with one row per mem_code, and reads it
 * back, inserts it or updates it through an ISql connection. Two columns hold enum text in the
 * database. Each of them has a string property, _tlStatus or _section88, that converts to and from
 * a typed enum property. Rows come in through SelectList, which runs a fixed column list and
 * passes each row to the private constructor in that same column order. Select narrows SelectList
 * to one mem_code. Insert and Update build their SQL from the SqlName attributes through SqlAtt,
 * run it, and return the statement text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [ SqlName( "cm_driver_current_status", false, true, false, false ) ]
    public class CmDriverCurrentStatus: IDbCrud
    {
  
        /// <summary>
        /// mem_code is the only column here with the first SqlName flag set. It is also the value
        /// Select filters on and ToString_PrimaryKey prints.
        /// </summary>
        [ SqlName( "mem_code", true, true, false, false ) ]
        public int MemCode { get; set; } // int(10) unsigned

        [ SqlName( "comp_code", false, true, false, false) ]
        public string CompCode { get; set; } // varchar(8)

        [ SqlName( "mandate_status", false, true, false, false) ]
        public bool MandateStatus { get; set; } // bit(1)

        [ SqlName( "mandate_expiry", false, true, false, false) ]
        public DateTime? MandateExpiry { get; set; } // date

        /// <summary>
        /// This string property is the form bound to the tl_status column. Its getter derives the
        /// text from TlStatus through GetEnumDescription, and its setter parses text through
        /// EnumExtension.Parse. Only TlStatus holds state.
        /// </summary>
        [ SqlName( "tl_status", false, true, false, false) ]
        public string _tlStatus // enum(`-1_not_required`,`1_fl_d_licence`,`2_cbc_l_licence`,`3_not_trained`,`4_lapsed_licence`,`5_probationary`,`10_conditional`,`12_conditional_suspended`)
		{
			get => this.TlStatus.GetEnumDescription();
			set => this.TlStatus = (ETlStatus)EnumExtension.Parse(typeof(ETlStatus),value);
		}
		/// <summary>
		/// This is the typed value behind _tlStatus, and the public constructor sets it directly.
		/// </summary>
		public ETlStatus TlStatus { get; set; }

        [ SqlName( "tl_status_t", false, true, false, false) ]
        public DateTime? TlStatusT { get; set; } // datetime

        /// <summary>
        /// This property follows the same string bridge as _tlStatus, for the section88 column and
        /// the Section88 enum.
        /// </summary>
        [ SqlName( "section88", false, true, false, false) ]
        public string _section88 // enum('awaiting_decision','receipt_due','suspended','unsuspended')
		{
			get => this.Section88.GetEnumDescription();
			set => this.Section88 = (ESection88)EnumExtension.Parse(typeof(ESection88),value);
		}
		public ESection88 Section88 { get; set; }

        [ SqlName( "section88_doc_date", false, true, false, false) ]
        public DateTime? Section88DocDate { get; set; } // date

        [ SqlName( "last_checked", false, true, false, false) ]
        public DateTime? LastChecked { get; set; } // datetime

        [ SqlName( "next_check_due", false, true, false, false) ]
        public DateTime? NextCheckDue { get; set; } // date

        [ SqlName( "request_process", false, true, false, false ) ]
        public string RequestProcess { get; set; } // varchar(32)

        /// <summary>
        /// Created and Updated have private setters, and only the private constructor assigns them.
        /// An object built with the public constructor keeps default(DateTime) in both until it is
        /// loaded from the table.
        /// </summary>
        [ SqlName( "created", false, true, false, true ) ]
        public DateTime Created { get; private set; } // datetime

        [ SqlName( "updated", false, true, false, true ) ]
        public DateTime Updated { get; private set; } // datetime

        /// <summary>
        /// Nullable dates are formatted through MyDt. Created and Updated are left out of this
        /// string.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format( "[CmDriverCurrentStatus MemCode='{0}' CompCode='{1}' MandateStatus='{2}' MandateExpiry='{3}' TlStatus='{4}' TlStatusT='{5}' Section88='{6}' Section88DocDate='{7}' LastChecked='{8}' NextCheckDue='{9}' RequestProcess='{10}' ]"
                                , MemCode
                                , CompCode
                                , MandateStatus
                                , MandateExpiry.MyDt()
                                , TlStatus
                                , TlStatusT.MyDt()
                                , Section88
                                , Section88DocDate.MyDt()
                                , LastChecked.MyDt()
                                , NextCheckDue.MyDt()
                                , RequestProcess );
        }

        [DebuggerStepThrough]
        public string ToString_PrimaryKey()
        {
            return string.Format( "[PK MemCode='{0}' ]", MemCode );
        }

        #region Constructors

        /// <summary>
        /// This constructor builds a row in memory from typed enum values. It does not set Created
        /// or Updated.
        /// </summary>
        [DebuggerStepThrough]
        public CmDriverCurrentStatus( int memCode, string compCode, bool mandateStatus, DateTime? mandateExpiry, ETlStatus tlStatus, DateTime? tlStatusT, ESection88 section88, DateTime? section88DocDate, DateTime? lastChecked, DateTime? nextCheckDue, string requestProcess )
        {
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.MandateStatus = mandateStatus;
            this.MandateExpiry = mandateExpiry;
            this.TlStatus = tlStatus;
            this.TlStatusT = tlStatusT;
            this.Section88 = section88;
            this.Section88DocDate = section88DocDate;
            this.LastChecked = lastChecked;
            this.NextCheckDue = nextCheckDue;
            this.RequestProcess = requestProcess;
        }

        /// <summary>
        /// SelectList calls this constructor with raw column text. Assigning to _tlStatus and
        /// _section88 runs their setters, so the enum parsing happens during construction.
        /// </summary>
        [DebuggerStepThrough]
        private CmDriverCurrentStatus( int memCode, string compCode, bool mandateStatus, DateTime? mandateExpiry, string tlStatus, DateTime? tlStatusT, string section88, DateTime? section88DocDate, DateTime? lastChecked, DateTime? nextCheckDue, string requestProcess, DateTime created, DateTime updated )
        {
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.MandateStatus = mandateStatus;
            this.MandateExpiry = mandateExpiry;
            this._tlStatus = tlStatus;
            this.TlStatusT = tlStatusT;
            this._section88 = section88;
            this.Section88DocDate = section88DocDate;
            this.LastChecked = lastChecked;
            this.NextCheckDue = nextCheckDue;
            this.RequestProcess = requestProcess;
            this.Created = created;
            this.Updated = updated;
        }

        #endregion Constructors

        #region IDbCrud implementations

        [DebuggerStepThrough]
        public string Update( ISql sql )
        {
            // The statement text is returned after execution, so callers can log exactly what ran.
            string query = SqlAtt.GetUpdateQuery( this );
            sql.ExecNon( query );
            return query;
        }
        [DebuggerStepThrough]
        public string Insert( ISql sql )
        {
            // This overload is shorthand for Insert with EInsertOption.Normal.
            return Insert( sql, SqlAtt.EInsertOption.Normal );
        }

        [DebuggerStepThrough]
        public string Insert( ISql sql, SqlAtt.EInsertOption insertOption )
        {
            // This overload passes true as the second argument to GetInsertQuery. Company.Insert
            // passes false at the same position.
            string query = SqlAtt.GetInsertQuery( this, true, insertOption );
            sql.ExecNon( query );
            return query;
        }

        #endregion IDbCrud implementations

        #region Static Methods

        [DebuggerStepThrough]
        public static CmDriverCurrentStatus Select( ISql sql , int memCode )
        {
            // The id goes through sql.Esc before it is joined into the WHERE text. The method
            // returns null when no row matches; otherwise it returns the first row SelectList
            // read.
            string where = "mem_code = " + sql.Esc( memCode );
        
            var objs = SelectList( sql, where );
            if( objs.Count == 0 ) return null;
            else			return objs[0];
        }

        [DebuggerStepThrough]
        public static List<CmDriverCurrentStatus> SelectList( ISql sql, string @where = null ) 
        {
            List<CmDriverCurrentStatus> list = new List<CmDriverCurrentStatus>();

            string query = "SELECT mem_code, comp_code, mandate_status, mandate_expiry, tl_status, tl_status_t, section88, section88_doc_date, last_checked, next_check_due, request_process, created, updated FROM cm_driver_current_status";
            // A null or empty where reads every row of the table.
            if( !string.IsNullOrEmpty( where ) ) query += " WHERE " + where;

            int i = 0;
            using( IRtMySqlDataReader reader = sql.Exec( query ) )
            {
                while( reader.Read() )
                {
                    // i is reset for each row. C# evaluates arguments left to right, so the
                    // thirteen i++ calls read columns 0 to 12 in SELECT order; created is read at
                    // 11 and updated at 12. Adding or reordering a column in the query requires
                    // the same change to this argument list.
                    i = 0;
                    CmDriverCurrentStatus obj = new CmDriverCurrentStatus( reader.GetInt32( i++ ),reader.GetString( i++ ),reader.GetBoolean( i++ ),reader.GetDateTimeN( i++ ),reader.GetString( i++ ),reader.GetDateTimeN( i++ ),reader.GetString( i++ ),reader.GetDateTimeN( i++ ),reader.GetDateTimeN( i++ ),reader.GetDateTimeN( i++ ),reader.GetStringN( i++ ),reader.GetDateTime( i++ ),reader.GetDateTime( i++ ) );
                    list.Add( obj );
                }
            }
            return list;
        }

        #endregion
    }
}
