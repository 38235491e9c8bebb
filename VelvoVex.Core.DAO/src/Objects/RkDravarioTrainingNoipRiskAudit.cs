/*
 * Reads rows of rk_dravario_training_noip_risk_audit. Each row holds the noip risk columns plus
 * its own id, a created time, a dml value and a risk_id. Every setter is private and the class's
 * own queries are SELECTs, so its code only reads. SelectList turns each result row into an object
 * through the private constructor, and Select returns the row with a given id, or null. The dml
 * and status columns go through string properties that convert to and from the EDml and
 * ENoipStatus enums.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace VelvoVex.Core.DAO.Objects
{

    [SqlName("rk_dravario_training_noip_risk_audit", true, true)]
    public class RkDravarioTrainingNoipRiskAudit
    {
        [SqlName("id", true, true, false)]
        public int                      Id                      {get; private set;}

        [SqlName("created", true, false)]
        public DateTime                 Created                 {get; private set;}

        /// <summary>
        /// Column form of Dml: the getter gives the EDml description text and the setter parses
        /// stored text back into the enum.
        /// </summary>
        [SqlName("dml", true)]
        public string                   _dml
        {
            get => Dml.GetEnumDescription();
            set {
                Dml = value.Parse<EDml>();
            }
        }

        /// <summary>
        /// Not mapped itself; stored only through _dml.
        /// </summary>
        public EDml Dml { get; private set; }

        [SqlName("risk_id", true)]
        public int                      RiskId                  {get; private set;}

        [SqlName("profile_id", true)]
        public int                      ProfileId               {get; private set;}

        [SqlName("status", true)]
        public string                   _status
        {
            get => Status.GetEnumDescription();
            set {
                Status = value.Parse<ENoipStatus>();
            }
        }

        public ENoipStatus                      Status       {get; private set;}

        [SqlName("offence", true)]
        public string                   Offence                 {get; private set;}

        [SqlName("official_outcome", true)]
        public string                   OfficialOutcome         {get; private set;}

        [SqlName("defined", true)]
        public bool                     Defined                 {get; private set;}

        [SqlName("tally", true)]
        public int                      Tally                   {get; private set;}

        [SqlName("risk_score", true)]
        public decimal?                 RiskScore               {get; private set;}

        [SqlName("risk_illegal", true)]
        public bool?                    RiskIllegal             {get; private set;}

        [SqlName("risk_lifetime", true)]
        public string?                  RiskLifetime            {get; private set;}



        /// <summary>
        /// Each value's Description text is its own name, so a dml column holding 'update' reads
        /// back through _dml as EDml.update.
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


        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return $"[RkDravarioTrainingNoipRiskAudit Id='{Id}' Dml='{Dml}' RiskId='{RiskId}' ProfileId='{ProfileId}' Status='{Status}' Offence='{Offence}' OfficialOutcome='{OfficialOutcome}' Defined='{Defined}' Tally='{Tally}' RiskScore='{RiskScore}' RiskIllegal='{RiskIllegal}' RiskLifetime='{RiskLifetime}' ]";
        }


        /// <summary>
        /// Called only by SelectList; dml and status pass through their string setters, so they are
        /// parsed into the enums.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        RkDravarioTrainingNoipRiskAudit
        (
            int         id,
            DateTime    created,
            string      dml,
            int         riskId,
            int         profileId,
            string      status,
            string      offence,
            string      officialOutcome,
            bool        defined,
            int         tally,
            decimal?    riskScore,
            bool?       riskIllegal,
            string?     riskLifetime
        )
        {
            Id = id;
            Created = created;
            _dml = dml;
            RiskId = riskId;
            ProfileId = profileId;
            _status = status;
            Offence = offence;
            OfficialOutcome = officialOutcome;
            Defined = defined;
            Tally = tally;
            RiskScore = riskScore;
            RiskIllegal = riskIllegal;
            RiskLifetime = riskLifetime;
        }


        //! \brief Select by id.
        [System.Diagnostics.DebuggerStepThrough]
        public static RkDravarioTrainingNoipRiskAudit? Select(ISql sql, int id)
        {
            string where    = "id = " + sql.Esc(id);

            List<RkDravarioTrainingNoipRiskAudit> noipRiskAudits = SelectList(sql, where);
            
            if( noipRiskAudits.Count == 0 )
                return null;

            return noipRiskAudits[0];
        }


        [System.Diagnostics.DebuggerStepThrough]
        public static List<RkDravarioTrainingNoipRiskAudit> SelectList(ISql sql, string ? where = null)
        {
            List<RkDravarioTrainingNoipRiskAudit > trainerNoipRiskAudits   = new List<RkDravarioTrainingNoipRiskAudit >();

            // Here created is second, unlike in the risk table's SELECT, to match this
            // constructor's parameter order, since rows are read by position.
            string query = "SELECT id, created, dml, risk_id, profile_id, status, offence, official_outcome, defined, tally, risk_score, risk_illegal, risk_lifetime FROM rk_dravario_training_noip_risk_audit";

            if( ! string.IsNullOrEmpty(where) )
                query += " WHERE " + where;

            int i = 0;

            using( var dr = sql.Exec(query) )
            {
                while( dr.Read() )
                {
                    // Reset for each row so reading starts again at column 0.
                    i = 0;

                    // Thirteen positional reads; only the last three use the N readers for
                    // nullable columns.
                    RkDravarioTrainingNoipRiskAudit dravarioTrainerNoipRiskAudit = new RkDravarioTrainingNoipRiskAudit
                    (
                        dr.GetInt32(i++),
                        dr.GetDateTime(i++),
                        dr.GetString(i++),
                        dr.GetInt32(i++),
                        dr.GetInt32(i++),
                        dr.GetString(i++),
                        dr.GetString(i++),
                        dr.GetString(i++),
                        dr.GetBoolean(i++),
                        dr.GetInt32(i++),
                        dr.GetDecimalN(i++),
                        dr.GetBooleanN(i++),
                        dr.GetStringN(i++)
                    );
    
                    trainerNoipRiskAudits.Add(dravarioTrainerNoipRiskAudit);
                }
            }

            return trainerNoipRiskAudits;
        }
    }

}
