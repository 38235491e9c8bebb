/*
 * Looks up a member's employment type and default agency and returns them in a
 * MemberEmploymentType. GetCurrentEmploymentType reads the member's wtd_worker row.
 * GetEmploymentType first looks for a tg_duty_agency_source entry starting on a given date, and
 * calls GetCurrentEmploymentType when none exists. Both can return null when the member has no
 * employee_type.
 */
using System;
using VelvoVex.Core.DAO.EmploymentMap;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;

namespace VelvoVex.Core.DAO.Objects
{
    public static class MemberEmployment
    {
        /// <summary>
        /// This method is used to get the current employment type Direct/Agency for a member
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <returns></returns>
        public static MemberEmploymentType GetCurrentEmploymentType(ISql sqlPar, int memCode)
        {
            // A null or empty result means no type is stored, and the method then returns null.
            // For example, memCode 42 runs "... WHERE mem_code = 42".
            string eType = sqlPar.ExecScString("SELECT employee_type FROM wtd_worker WHERE mem_code = " + memCode.ToString());
            MemberEmploymentType resEmpType = null;
           
            if(!string.IsNullOrEmpty(eType))
            {
                resEmpType = new MemberEmploymentType();
                resEmpType.EmpType = eType;

                // Only the exact lowercase text "agency" triggers the second query. Every other
                // type gets DefaultAgency 0.
                if(eType == "agency")
                {
                    using (IRtMySqlDataReader mysqlDr = sqlPar.Exec("SELECT agency_default FROM wtd_worker WHERE mem_code = " + memCode.ToString()))
                    {
                        mysqlDr.Read();

                        // A NULL agency_default is stored as 0, so 0 means no default agency in
                        // either branch.
                        if(mysqlDr.IsDBNull(0))
                            resEmpType.DefaultAgency = 0;
                        else
                            resEmpType.DefaultAgency = mysqlDr.GetInt32(0);
                    }

                    
                }
                else
                    resEmpType.DefaultAgency = 0;
            }

            return resEmpType;
        }

        /// <summary>
        /// This method is used to get an employment type at a given date
        /// </summary>
        /// <param name="sqlPar"></param>
        /// <param name="memCode"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static MemberEmploymentType GetEmploymentType(ISql sqlPar, int memCode, DateTime t)
        {
            // This matches only rows whose t_start equals the date of t, formatted by MyDate and
            // escaped by SqlBase.esc. Any time of day in t has no effect on the match.
            string sql = "SELECT t_start, agency FROM tg_duty_agency_source WHERE mem_code = " + memCode.ToString() + " AND t_start = " + SqlBase.esc(t.MyDate() );
            bool bNoMatch = false;

            MemberEmploymentType res = new MemberEmploymentType();
            

            using(IRtMySqlDataReader mysqlDr = sqlPar.Exec(sql))
            {
                // Only the first matching row is read. A match marks the member as agency for that
                // date whatever wtd_worker holds, and T is set only on this path.
                if(mysqlDr.Read())
                {
                    res.EmpType = "agency";
                    res.T = mysqlDr.GetDateTime(0);
                    res.DefaultAgency = mysqlDr.IsDBNull(1) ? 0 : mysqlDr.GetInt32(1);
                }
                else
                    bNoMatch = true;
            }
            

            if(bNoMatch)
            {
                // The prepared object is discarded, so the result can be null when wtd_worker has
                // no type for the member, and T is then left unset.
                res = GetCurrentEmploymentType(sqlPar, memCode);
            }

            return res;
        }
    }
}
