using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using VelvoVex.Core.DAO.BusinessIntelligence;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// Table rd_state
    /// </summary>
    [SqlName("rd_state", false, true, false, false, false)]
    public class RdState
    {
        [SqlName("terminal_id", true, true, false, false, false)]
        public string TerminalId { get; private set; }
        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }
        [SqlName("veh_code", false, true, false, false, false)]
        public string VehCode { get; private set; }

        /// <summary>
        /// rd_system is stored by enum member name. Enum.Parse throws ArgumentException for text
        /// that matches no ERDSystem member.
        /// </summary>
        [SqlName("rd_system", false, true, false, false, false)]
        public string _rdSystem { get { return RDSystem.ToString(); } private set { RDSystem = (ERDSystem)Enum.Parse(typeof(ERDSystem), value); } }

        public ERDSystem RDSystem { get; private set; }
        [SqlName("last_rd_comp_card", false, true, false, false, false)]
        public string LastRdCompCard { get; private set; }
        [SqlName("last_auth_t", false, true, false, false, false)]
        public DateTime? LastAuthT { get; set; }
        [SqlName("last_upload_t", false, true, false, false, false)]
        public DateTime? LastUploadT { get; set; }
        [SqlName("no_comp_card", false, true, false, false, false)]
        public bool? NoCompCard { get; private set; }

        #region Attributes
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="terminalId">PRIMARY KEY - NOT NULL. The terminal who identifies itself.</param>
        public RdState(string terminalId)
        {
            // Key-only template: the other fields stay null and RDSystem stays at the enum's
            // default member.
            TerminalId = terminalId;
        }
        public RdState(string terminalId, string compCode, string vehCode, ERDSystem rdSystem, string lastrdCompCard, DateTime? lastAuthT, DateTime? lastUploadT, bool? noCompCard)
        {
            TerminalId = terminalId;
            CompCode = compCode;
            VehCode = vehCode;
            RDSystem = rdSystem;
            LastRdCompCard = lastrdCompCard;
            LastAuthT = lastAuthT;
            LastUploadT = lastUploadT;
            NoCompCard = noCompCard;
        }
        /// <summary>
        /// Override ToString method
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // LastUploadT is not part of this text.
            return $"[RdState term='{TerminalId}' comp='{CompCode}' veh='{VehCode}' system='{RDSystem}' lastCompCard='{(LastRdCompCard == null ? "null" : LastRdCompCard)}' lastAuth='{(!LastAuthT.HasValue ? "null" : LastAuthT.MyDt())}' noCompCard='{(!NoCompCard.HasValue ? "null" : NoCompCard.ToString())}' ]";
        }
        #endregion

        /// <summary>
        /// Update existing rd_state with new values
        /// </summary>
        public void Update()
        {
			// Each convenience overload opens its own NDB connection and disposes it when the call
			// ends.
			using (ISql sqlNdb = SqlConnections.OpenNdb())
			{
				Update(sqlNdb);
			}
        }
        public void Update(ISql sqlNdb)
        {
            // The update is built from the SqlName attributes, with terminal_id as the key.
            string query = SqlAtt.GetUpdateQuery(this);
            sqlNdb.ExecNon(query);
        }


        /// <summary>
        /// Gets a list of all terminals in 'no comp card',i.e. currently lacking a valid comp card
        /// </summary>
        /// <returns></returns>
        public static List<RdState> GetNoCompCard()
        {
			using (ISql sqlNdb = SqlConnections.OpenNdb())
			{
				return GetNoCompCard(sqlNdb);
			}
        }
        private static List<RdState> GetNoCompCard(ISql sqlNdb)
        {
            // no_comp_card is at ordinal 6 and last_upload_t at 7. GetItems reads them in that
            // order.
            string query = "SELECT terminal_id, comp_code, veh_code, rd_system, last_rd_comp_card, last_auth_t, no_comp_card, last_upload_t " +
                "FROM rd_state WHERE no_comp_card = TRUE";
            return GetItems(sqlNdb, query);
        }
        public static RdState Get(string compCode, string vehCode)
        {
			using (ISql sqlNdb = SqlConnections.OpenNdb())
			{
				return Get(sqlNdb, compCode, vehCode);
			}
        }
        public static RdState Get(ISql sqlNdb, string compCode, string vehCode)
        {
            // If several terminals share the company and vehicle pair, only the first row read is
            // returned, and the order is unspecified.
            string query = "SELECT terminal_id, comp_code, veh_code, rd_system, last_rd_comp_card, last_auth_t, no_comp_card, last_upload_t " +
                "FROM rd_state WHERE comp_code = " + sqlNdb.Esc(compCode) + " AND veh_code = " + sqlNdb.Esc(vehCode);

            using (IRtMySqlDataReader r = sqlNdb.Exec(query))
            {
                if (r.Read())
                {
                    // Ordinal 7 is passed as lastUploadT and 6 as noCompCard to match the select
                    // list. last_rd_comp_card may be NULL.
                    return new RdState(r.GetString(0), r.GetString(1), r.GetString(2), (ERDSystem)Enum.Parse(typeof(ERDSystem), r.GetString(3)), r.IsDBNull(4) ? null : r.GetString(4), r.GetDateTimeN(5), r.GetDateTimeN(7), r.GetBooleanN(6));
                }
            }
            return null;
        }

		public static RdState Get(string terminalId)
		{
			using (ISql sqlNdb = SqlConnections.OpenNdb())
			{
				return Get(sqlNdb, terminalId);
			}
		}
		public static RdState Get(ISql sql, string terminalId)
        {
            // Only TerminalId is set on the template used to build the SELECT.
            RdState t = new RdState(terminalId);
            string query = SqlAtt.GetSelectQuery(t);

            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                if (SqlAtt.PopulateSingle(t, dr))
                {
                    return t;
                }
                return null;
            }
        }
        private static List<RdState> GetItems(ISql sqlNdb, string query)
        {
            List<RdState> list = new List<RdState>();
            using (IRtMySqlDataReader r = sqlNdb.Exec(query))
            {
                while (r.Read())
                {
                    RdState rec = new RdState(r.GetString(0), r.GetString(1), r.GetString(2), (ERDSystem)Enum.Parse(typeof(ERDSystem), r.GetString(3)), r.IsDBNull(4) ? null : r.GetString(4), r.GetDateTimeN(5), r.GetDateTimeN(7), r.GetBooleanN(6));
                    list.Add(rec);
                }
            }
            return list;
        }

        /// <summary>
        /// Writes the mode switch algorithm for the given vehicle
        /// </summary>
        /// <param name="veh">Vehicle</param>
        /// <param name="algo">Mode switch algorithm with its activation time and source</param>
        public static void SetModeSwitchAlgorithm(TgVehicle veh,  ModeAlgorithm algo)
        {
            using (ISql ndb = VelvoVex.Data.DataClients.MySqlConnector.SqlConnections.OpenNdb())
            {
                WriteModeSwitchAlgorithm(ndb, veh, algo);
            }
        }
        /// <summary>
        /// Writes the mode switch algorithm for the given vehicle
        /// </summary>
        /// <param name="sqlNdb">Database Connection to the NDB</param>
        /// <param name="veh">Vehicle</param>
        /// <param name="algo">Mode switch algorithm with its activation time and source</param>
        public static void WriteModeSwitchAlgorithm(ISql sqlNdb, TgVehicle veh, ModeAlgorithm algo)
        {
            // Algorithm and source are written by enum member name, which is the form the
            // Enum.Parse calls in GetModeSwitchAlgorithm expect. Every row for the company and
            // vehicle pair is changed. If no row exists, nothing changes.
            string query = "UPDATE rd_state SET mode_switch_algorithm = '" + algo.Algorithm.ToString() + "', " +
                "mode_stitch_algorithm_activation_t = " + sqlNdb.Esc(algo.ActivationT) + ", " +
                "mode_stitch_algorithm_activation_source = '" + algo.ActivationSource.ToString() + "' " +
                "WHERE comp_code = " + sqlNdb.Esc(veh.CompCode) + " AND veh_code = " + sqlNdb.Esc(veh.VehCode);
            sqlNdb.ExecNon(query);
        }


        /// <summary>
        /// Called by the QP system to read the current ACTIVE mode_switch_algorithm for a given Company/Vehicle 
        /// </summary>
        /// <param name="veh">Vehicle</param>
        public static ModeAlgorithm GetModeSwitchAlgorithm(TgVehicle veh)
        {
            using (ISql ndb = VelvoVex.Data.DataClients.MySqlConnector.SqlConnections.OpenNdb())
            {
                return GetModeSwitchAlgorithm(ndb, veh);
            }
        }
        /// <summary>
        /// Called by the QP system to read the current ACTIVE mode_switch_algorithm for a given Company/Vehicle 
        /// </summary>
        /// <param name="sqlNdb">Database Connection to the NDB</param>
        /// <param name="veh">Vehicle</param>
        public static ModeAlgorithm GetModeSwitchAlgorithm(ISql sqlNdb, TgVehicle veh)
        {

            // Returns null when there is no row, when the algorithm is unknown, or when the
            // activation time is NULL.
            string query = "SELECT mode_switch_algorithm, mode_stitch_algorithm_activation_t, mode_stitch_algorithm_activation_source " +
                "FROM rd_state WHERE comp_code = " + sqlNdb.Esc(veh.CompCode) + " AND veh_code = " + sqlNdb.Esc(veh.VehCode);

            using (IRtMySqlDataReader dr = sqlNdb.Exec(query))
            {
                if(!dr.Read())
                {
                    return null;
                }
                EModeAlgorithm alg = (EModeAlgorithm)Enum.Parse(typeof(EModeAlgorithm), dr.GetString(0));
                // unknown counts as no active algorithm.
                if (alg == EModeAlgorithm.unknown)
                {
                    return null;
                }
                DateTime? t = dr.GetDateTimeN(1);
                if(!t.HasValue)
                {
                    return null;
                }
                return new ModeAlgorithm(alg, t.Value, (EModeAlgorithmSource)Enum.Parse(typeof(EModeAlgorithmSource), dr.GetString(2)));
            }
        }

        #region Helper functions for rd_state - do not choose archives.

        // Terminal ids known to exist
        private static HashSet<string> _htExists = new HashSet<string>();

        /// <summary>
        /// Ensure a Terminal Id exists, update comp reference as applicable
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="compCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="rdSystem"></param>
        public static void EnsureExists(string terminalId, string compCode, string vehCode, ERDSystem rdSystem)
        {
            using (ISql sqlNdb = SqlConnections.OpenNdb())
            {
                // The first call for a terminal in this process runs only INSERT IGNORE, which
                // leaves an already existing row as it is. Company, vehicle and system are
                // rewritten from the second call on.
                if (!_htExists.Contains(terminalId))
                {
                    CreateBasicRecord(sqlNdb, terminalId, compCode, vehCode, rdSystem);
                    // The id is marked only after the insert returns, so a throwing insert leaves
                    // it unmarked and the next call tries again.
                    _htExists.Add(terminalId);
                    return;
                }
                UpdateBasicRecord(sqlNdb, terminalId, compCode, vehCode, rdSystem);
            }
        }

        private static void UpdateBasicRecord(ISql sql, string terminalId, string compCode, string vehCode, ERDSystem rdSystem)
        {
            // Schema-qualified as ndb.rd_state, so this does not depend on the connection's
            // default database.
            string q = $"UPDATE ndb.rd_state SET comp_code = {sql.Esc(compCode)}, veh_code = {sql.Esc(vehCode)}, rd_system = '{rdSystem.ToString()}' WHERE terminal_id = {sql.Esc(terminalId)}";
            sql.ExecNon(q);
        }

        /// <summary>
        /// Create a basic record for terminal id
        /// </summary>
        /// <param name="sqlNdb"></param>
        /// <param name="terminalId"></param>
        /// <param name="compCode"></param>
        /// <param name="vehCode"></param>
        /// <param name="rdSystem"></param>
        private static void CreateBasicRecord(ISql sqlNdb, string terminalId, string compCode, string vehCode, ERDSystem rdSystem)
        {
            string q = $"INSERT IGNORE INTO ndb.rd_state (terminal_id, comp_code, veh_code, rd_system) VALUES ({sqlNdb.Esc(terminalId)},{sqlNdb.Esc(compCode)},{sqlNdb.Esc(vehCode)},'{rdSystem.ToString()}')";
            sqlNdb.ExecNon(q);
        }

        /// <summary>
        /// Switch a terminal to 'no comp card'
        /// </summary>
        /// <param name="terminalId"></param>
        public static void SetNoCompCard(string terminalId)
        {
            using (ISql sqlNdb = SqlConnections.OpenNdb())
            {
                SetNoCompCard(sqlNdb, terminalId);
            }
        }
        /// <summary>
        /// Switch a terminal to 'no comp card'
        /// </summary>
        /// <param name="sqlNdb"></param>
        /// <param name="terminalId"></param>
        public static void SetNoCompCard(ISql sqlNdb, string terminalId)
        {
            // Clearing the card together with setting no_comp_card = TRUE puts the terminal into
            // the set that GetNoCompCard returns.
            string q = $"UPDATE ndb.rd_state SET last_rd_comp_card = NULL, no_comp_card = TRUE WHERE terminal_id = {sqlNdb.Esc(terminalId)}";
            sqlNdb.ExecNon(q);
        }

        public static void SetValidCompCard(string terminalId, string compCard)
        {
            using (ISql sqlNdb = SqlConnections.OpenNdb())
            {
                SetValidCompCard(sqlNdb, terminalId, compCard);
            }
        }
        /// <summary>
        /// Switch a terminal to 'valid comp card'
        /// </summary>
        /// <param name="sqlNdb"></param>
        /// <param name="terminalId"></param>
        /// <param name="compCard"></param>
        public static void SetValidCompCard(ISql sqlNdb, string terminalId, string compCard)
        {
            // Stores the card and clears the flag in one statement, so the two columns never
            // disagree.
            string q = $"UPDATE ndb.rd_state SET last_rd_comp_card = {sqlNdb.Esc(compCard)}, no_comp_card = FALSE WHERE terminal_id = {sqlNdb.Esc(terminalId)}";
            sqlNdb.ExecNon(q);
        }

        /// <summary>
        /// Set the last mode switch time
        /// </summary>
        /// <param name="terminalId"></param>
        /// <param name="t"></param>
        public static void SetLastModeSwitch(string terminalId, DateTime t)
        {
            using (ISql sqlNdb = SqlConnections.OpenNdb())
            {
                SetLastModeSwitch(sqlNdb, terminalId, t);
            }
        }
        /// <summary>
        /// Set the last mode switch time
        /// </summary>
        /// <param name="sqlNdb"></param>
        /// <param name="terminalId"></param>
        /// <param name="t"></param>
        public static void SetLastModeSwitch(ISql sqlNdb, string terminalId, DateTime t)
        {
            // last_mode_t only moves forward. For example, with 10:05 stored, t = 10:00 changes
            // nothing. An equal time also changes nothing.
            string q = $"UPDATE ndb.rd_state SET last_mode_t = {sqlNdb.Esc(t)} WHERE terminal_id = {sqlNdb.Esc(terminalId)} AND (last_mode_t IS NULL OR last_mode_t < {sqlNdb.Esc(t)})";
            sqlNdb.ExecNon(q);
        }

        /// <summary>
        /// Erases all known records in the database.
        /// </summary>
        public static void DeleteAll()
        {
            using (ISql sqlNdb = SqlConnections.OpenNdb())
            {
                // _htExists is cleared afterwards, so the next EnsureExists call for any
                // terminal inserts its record again.
                sqlNdb.ExecNon("DELETE FROM ndb.rd_state");
                _htExists.Clear();
            }
        }

        #endregion
    }
}
