/*
 * Reads and updates rows of the member table for waci scoring. It can list a company's active
 * members, fetch one member and fill in a missing stage table from the company default, assign a
 * default stage in bulk, and write back level and points. Each WaciMember is a snapshot of code,
 * stage table, creation date, company and site, and only StageTableId can change after
 * construction.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using System;
using System.Collections.Generic;
using System.Text;


namespace VelvoVex.Core.DAO.Objects
{
    public class WaciMember
    {
        public int MemCode { get; private set; }
        public int StageTableId { get; set; }
        public DateTime CreationDate { get; private set; }
        public string CompCode { get; private set; }
        public int SiteNo { get; private set; }

        public WaciMember(
            int memCode,
            int stageTableId,
            DateTime creationDate,
            string compCode,
            int siteNo)
        {
            MemCode = memCode;
            StageTableId = stageTableId;
            CreationDate = creationDate;
            CompCode = compCode;
            SiteNo = siteNo;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[Member code='{0}' stageTable='{1}' comp='{2}' site='{3}' created='{4}' ]", MemCode, StageTableId, CompCode, SiteNo, CreationDate.MyDate());
        }

        /// <summary>
        /// Each nullable value passes through Esc before it is concatenated, and the row is chosen
        /// by this member's MemCode. The waciStege value is written to the waci_level column.
        /// </summary>
        public void UpdateMetrics(ISql sqlMain, decimal? waciStege, decimal? waciPointsLevel, decimal? waciPointsGross)
        {
            string sql = "UPDATE member SET waci_level = " + sqlMain.Esc(waciStege) + ", waci_points_level = " + sqlMain.Esc(waciPointsLevel) + ", waci_points_gross = " + sqlMain.Esc(waciPointsGross) + " WHERE mem_code = " + MemCode.ToString();

            sqlMain.ExecNon(sql);
        }

        public static List<WaciMember> GetMembersOnCompany(
            ISql sqlMain,
            string compCode,
            int? limit = null)
        {
            if(compCode == null)
            {
                throw new Exception("compCode is NULL");
            }

            // Returns only members that join to a wtd_worker row, are not deleted, have no finish
            // date and have a stage table set. Because rows are ordered by mem_code, a limit of 10
            // keeps the ten lowest codes.
            string sql = "SELECT member.mem_code, waci_stage_table, member.creation_date, member.site_no FROM member JOIN wtd_worker ON wtd_worker.mem_code = member.mem_code WHERE comp_code = " + sqlMain.Esc(compCode) + " AND deleted = FALSE AND finish_date IS NULL AND waci_stage_table IS NOT NULL ORDER BY mem_code";

            if(limit != null)
            {
                sql += " LIMIT " + limit.Value.ToString();
            }

            using (IRtMySqlDataReader re = sqlMain.Exec(sql))
            {
                List<WaciMember> l = new List<WaciMember>();

                while (re.Read())
                {
                    // The company code comes from the argument, not from the result set. Reader
                    // columns 0 to 3 map to code, stage table, creation date and site.
                    WaciMember m = new WaciMember(re.GetInt32(0), re.GetInt32(1), re.GetDateTime(2), compCode, re.GetInt32(3));
                    l.Add(m);
                }

                return l;
            }
        }

        public static WaciMember GetSingle(ISql sqlMain, int memCode, Log.LogDelegate log = null)
        {
            // Records that the stored stage was NULL or 0, so the default lookup can run after the
            // reader is closed.
            bool stageWasNull = false;
            WaciMember m = null;
            string compCode = "";

            string sql = "SELECT mem_code, waci_stage_table, creation_date, comp_code, site_no FROM member WHERE mem_code = " + sqlMain.Esc(memCode) + " AND deleted = FALSE";

            using (IRtMySqlDataReader re = sqlMain.Exec(sql))
            {
                if(re.Read() == false)
                {
                    return null;
                }

                int? stage = re.GetInt32N(1);
                compCode = re.GetString(3);

                // A NULL or 0 stage is treated as unset and held as 0 for now. For example, a
                // member stored with 0 is returned with the company's new_member_default_stage,
                // and that value is also written back to the member row.
                if(stage == null || stage == 0)
                {
                    if(log != null)
                    {
                        log("** Member has no waci_stage_table, set to default **");
                    }

                    stageWasNull = true;
                    stage = 0;
                }

                m = new WaciMember(re.GetInt32(0), stage.Value, re.GetDateTime(2), compCode, re.GetInt32(4));
            }
                
            // Runs after the using block has disposed the reader, so no reader is open while the
            // settings query and the member update run on the same ISql.
            if(stageWasNull)
            {
                sql = "SELECT new_member_default_stage FROM waci_company_settings WHERE comp_code = " + sqlMain.Esc(compCode);

                m.StageTableId = sqlMain.ExecScInt(sql);

                sql = "UPDATE member SET waci_stage_table = " + m.StageTableId + " WHERE mem_code = " + memCode;

                sqlMain.ExecNon(sql);

                if(log != null)
                {
                    log("** Stage set to: {0} **", m.StageTableId);
                }
            }

            return m;
        }

        public static void SetAllNewDriversToDefault(ISql sqlMain, string compCode, int? defaultStage, Log.LogDelegate log = null)
        {
            // A null default is logged when a log delegate is given and is otherwise ignored, so
            // no member is changed.
            if(defaultStage == null)
            {
                if(log != null)
                {
                    log("Error, request to set default stage on all members of '{0}' to NULL.  Ignored.", compCode);
                }

                return;
            }

            // Changes only rows whose waci_stage_table is NULL. Setting last_update to itself
            // stops MySQL from applying an automatic on-update timestamp, if the column has one.
            string sql = "UPDATE member SET waci_stage_table = " + defaultStage.Value.ToString() + ", last_update = last_update WHERE comp_code = " + sqlMain.Esc(compCode) + " AND deleted = FALSE AND waci_stage_table IS NULL";

            sqlMain.ExecNon(sql);
        }
    }
}
