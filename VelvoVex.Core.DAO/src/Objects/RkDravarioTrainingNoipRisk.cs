/*
 * Maps one row of rk_dravario_training_noip_risk to an object and reads and writes it. SqlName
 * attributes tie properties to columns, and SqlAtt builds the insert and update statements from
 * them. The Status enum reaches the database only through the _status string property. The public
 * constructor makes a new row for Insert, which then fills Id; SelectList uses the private
 * constructor to rebuild rows read back, and both Select overloads return the first row SelectList
 * finds, or null.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{

    [SqlName("rk_dravario_training_noip_risk", true, true)]
    public class RkDravarioTrainingNoipRisk
    {
        [SqlName("id", true, true, false)]
        public int                      Id                      {get; private set;}

        [SqlName("profile_id", true)]
        public int                      ProfileId               {get; set;}

        /// <summary>
        /// Column form of Status: the getter gives the enum's GetEnumDescription text and the
        /// setter parses stored text back into ENoipStatus.
        /// </summary>
        [SqlName("status", true)]
        public string                   _status
        {
            get => Status.GetEnumDescription();
            set {
                Status = value.Parse<ENoipStatus>();
            }
        }

        /// <summary>
        /// Has no SqlName, so it is not mapped itself and is stored only through _status.
        /// </summary>
        public ENoipStatus              Status  {get; set;}

        [SqlName("offence", true)]
        public string                   Offence                 {get; set;}

        [SqlName("official_outcome", true)]
        public string                   OfficialOutcome         {get; set;}

        [SqlName("defined", true)]
        public bool                     Defined                 {get; set;}

        [SqlName("tally", true)]
        public int                      Tally                   {get; set;}

        [SqlName("risk_score", true)]
        public decimal?                 RiskScore               {get; set;}

        [SqlName("risk_illegal", true)]
        public bool?                    RiskIllegal             {get; set;}

        [SqlName("risk_lifetime", true)]
        public string?                  RiskLifetime            {get; set;}

        /// <summary>
        /// Created and Updated are set only when a row is read back; an object from the public
        /// constructor keeps their defaults, since Insert fills only Id.
        /// </summary>
        [SqlName("created", true, false)]
        public DateTime                 Created                 {get; private set;}

        [SqlName("updated", true, false)]
        public DateTime                 Updated                 {get; private set;}

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkDravarioTrainingNoipRisk Id='{Id}' ProfileId='{ProfileId}' Status='{Status}' Offence='{Offence}' OfficialOutcome='{OfficialOutcome}' Defined='{Defined}' Tally='{Tally}' RiskScore='{RiskScore}' RiskIllegal='{RiskIllegal}' RiskLifetime='{RiskLifetime}' ]";
        }

        /// <summary>
        /// Builds a row not yet stored; Id, Created and Updated stay at their defaults.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public RkDravarioTrainingNoipRisk
        (
            int             profileId,
            ENoipStatus     status,
            string          offence,
            string          officialOutcome,
            bool            defined,
            int             tally,
            decimal?        riskScore,
            bool?           riskIllegal,
            string?         riskLifetime
        )
        {
            ProfileId = profileId;
            Status = status;
            Offence = offence;
            OfficialOutcome = officialOutcome;
            Defined = defined;
            Tally = tally;
            RiskScore = riskScore;
            RiskIllegal = riskIllegal;
            RiskLifetime = riskLifetime;
        }


        /// <summary>
        /// Called only by SelectList; status arrives as text and goes through the _status setter,
        /// which parses it into Status.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        RkDravarioTrainingNoipRisk
        (
            int             id,
            int             profileId,
            string          status,
            string          offence,
            string          officialOutcome,
            bool            defined,
            int             tally,
            decimal?        riskScore,
            bool?           riskIllegal,
            string?         riskLifetime,
            DateTime        created,
            DateTime        updated
        )
        {
            Id = id;
            ProfileId = profileId;
            _status = status;
            Offence = offence;
            OfficialOutcome = officialOutcome;
            Defined = defined;
            Tally = tally;
            RiskScore = riskScore;
            RiskIllegal = riskIllegal;
            RiskLifetime = riskLifetime;
            Created = created;
            Updated = updated;
        }


        /// <summary>
        /// Runs the statement SqlAtt builds from the mapped properties and returns its text.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Update( ISql sql )
        {
            string query = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(query);
            return query;
        }


        /// <summary>
        /// After the insert, Id takes the connection's LastInsertID cast to int; the statement text
        /// is returned.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public string Insert( ISql sql )
        {
            string query = SqlAtt.GetInsertQuery(this);

            sql.ExecNon(query);

            Id  = (int)sql.LastInsertID;
            return query;
        }


        //! \brief Select by id.
        [System.Diagnostics.DebuggerStepThrough]
        public static RkDravarioTrainingNoipRisk? Select(ISql sql, int id)
        {
            string where    = "id = " + sql.Esc(id);

            List<RkDravarioTrainingNoipRisk> noipRisks = SelectList(sql, where);
            
            if( noipRisks.Count == 0 )
                return null;

            return noipRisks[0];
        }


        //! \brief Select by a noip
        public static RkDravarioTrainingNoipRisk? Select(ISql sql, int profileId, ENoipStatus status, string offence, string officialOutcome)
        {
            string where    = $"profile_id = {profileId} AND status = {sql.Esc(status.GetEnumDescription())} AND offence = {sql.Esc(offence)} AND official_outcome = {sql.Esc(officialOutcome)}";

            List<RkDravarioTrainingNoipRisk> noipRisks = SelectList(sql, where);
            
            if( noipRisks.Count == 0 )
                return null;

            return noipRisks[0];
        }


        [System.Diagnostics.DebuggerStepThrough]
        public static List<RkDravarioTrainingNoipRisk> SelectList(ISql sql, string ? where = null)
        {
            List<RkDravarioTrainingNoipRisk > trainerNoipRisks   = new List<RkDravarioTrainingNoipRisk >();

            // The column order here must match the private constructor's parameter order, because
            // each row is read by position with i counting up from 0.
            string query = "SELECT id, profile_id, status, offence, official_outcome, defined, tally, risk_score, risk_illegal, risk_lifetime, created, updated FROM rk_dravario_training_noip_risk";

            if( ! string.IsNullOrEmpty(where) )
                query += " WHERE " + where;

            int i = 0;

            using( var dr = sql.Exec(query) )
            {
                while( dr.Read() )
                {
                    // Reset for each row so every row starts reading at column 0.
                    i = 0;

                    // Twelve positional reads; the N readers take the nullable risk_score,
                    // risk_illegal and risk_lifetime columns, and the rest expect non-null values.
                    RkDravarioTrainingNoipRisk dravarioTrainerNoipRisk = new RkDravarioTrainingNoipRisk
                    (
                        dr.GetInt32(i++),
                        dr.GetInt32(i++),
                        dr.GetString(i++),
                        dr.GetString(i++),
                        dr.GetString(i++),
                        dr.GetBoolean(i++),
                        dr.GetInt32(i++),
                        dr.GetDecimalN(i++),
                        dr.GetBooleanN(i++),
                        dr.GetStringN(i++),
                        dr.GetDateTime(i++),
                        dr.GetDateTime(i++)
                    );
    
                    trainerNoipRisks.Add(dravarioTrainerNoipRisk);
                }
            }

            return trainerNoipRisks;
        }
    }

}
