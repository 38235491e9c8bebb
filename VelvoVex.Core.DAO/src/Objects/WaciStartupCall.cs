/*
 * Records one row in waci_startup_call holding the machine name, the process command line and a
 * set of caller-supplied times. The constructor fills everything except Id, and Insert writes the
 * row through SqlAtt and then copies the database's last insert id into Id; no method reads rows
 * back.
 */
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Foundation.BaseException;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("waci_startup_call")]
    public class WaciStartupCall
    {

        [SqlName("id", PrimaryKey: true)]
        public int     Id { get; private set; }

        [SqlName("mem_code")]
        public int     MemCode { get; private set; }

        [SqlName("comp_code")]
        public string     CompCode { get; private set; }

        [SqlName("server")]
        public string     Server { get; private set; }

        [SqlName("cmd_line")]
        public string     CmdLine { get; private set; }

        /// <summary>
        /// One of four nullable times; TMemCreate, TMinCutoff and TStart always take a value.
        /// </summary>
        [SqlName("t_reparse")]
        public DateTime?     TReparse { get; private set; }

        [SqlName("t_mem_create")]
        public DateTime     TMemCreate { get; private set; }

        [SqlName("t_ledger_un_from")]
        public DateTime?     TLedgerUnFrom { get; private set; }

        [SqlName("t_ledger_pro_to")]
        public DateTime?     TLedgerProTo { get; private set; }

        [SqlName("t_inf_un_from")]
        public DateTime?     TInfUnFrom { get; private set; }

        [SqlName("t_min_cutoff")]
        public DateTime     TMinCutoff { get; private set; }

        [SqlName("t_start")]
        public DateTime     TStart { get; private set; }


		#region Constructors & Inialisers

        /// <summary>
        /// Server and CmdLine are not parameters: they come from Environment.MachineName and
        /// Environment.CommandLine when the object is built, so the row describes the process that
        /// constructed it. The argument dLedgerProTo feeds TLedgerProTo.
        /// </summary>
        public WaciStartupCall( int memCode, string compCode, DateTime? tReparse, 
                DateTime  tMemCreate, DateTime? tLedgerUnFrom, DateTime? dLedgerProTo, DateTime? tInfUnFrom, 
                DateTime tMinCutoff, DateTime tStart)
        {
            this.MemCode = memCode;
            this.CompCode = compCode;
            this.Server = Environment.MachineName;
            this.CmdLine = Environment.CommandLine;
            this.TReparse = tReparse;       // can be null
            this.TMemCreate = tMemCreate;
            this.TLedgerUnFrom = tLedgerUnFrom;
            this.TLedgerProTo = dLedgerProTo;
            this.TInfUnFrom = tInfUnFrom;
            this.TMinCutoff = tMinCutoff;
            this.TStart = tStart;
        }

        #endregion  // Constructors & Inialisers


        #region ORM Tools

        /// <summary>
        /// Id stays 0 until this runs; afterwards it holds LastInsertID narrowed to int by the
        /// cast.
        /// </summary>
        public void Insert( ISql sqlMain )
        {
            string query = SqlAtt.GetInsertQuery(this, false);
            sqlMain.ExecNon(query);
            Id = (int)sqlMain.LastInsertID;
        }

        #endregion // ORM Tools

    }
}
