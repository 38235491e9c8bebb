/*
 * Maps rows of the waci_stage_infringe_audit table to objects and back. SelectList builds a SELECT
 * over a fixed column list, appends an optional caller-supplied WHERE text, and passes each row by
 * position into the nine-argument constructor; Select narrows this to one id. The dml and source
 * columns exist as text only through the _dml and _source properties, which convert to and from
 * the EDml and ESource enums. Insert and Update hand the whole object to SqlAtt to build the
 * statement, and Insert then copies the database's last insert id into Id.
 */
using System.ComponentModel;

using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.MySqlConnector;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("waci_stage_infringe_audit")]
    public class WaciStageInfringeAudit
    {

        [SqlName("id", PrimaryKey: true)]
        public int     Id { get; private set; }

        [SqlName("t")]
        public DateTime     T { get; private set; }

        /// <summary>
        /// The getter turns Dml into its description text and the setter parses text back into
        /// EDml; the full constructor assigns its dml argument through this setter.
        /// </summary>
        [SqlName("dml")]
        public string _dml
        {
            get
            {
                return Dml.GetEnumDescription();
            }
            set
            {
                Dml = (EDml)EnumExtension.Parse(typeof(EDml), value);
            }
        }
        /// <summary>
        /// Not nullable, so an instance from the parameterless or id-only constructor holds
        /// default(EDml), which is insert, the first member.
        /// </summary>
        public   EDml Dml { get; private set; }

        public enum EDml
        {
            [Description("insert")] insert,
            [Description("update")] update,
            [Description("delete")] delete,
        }


        [SqlName("stage_id")]
        public int     StageId { get; private set; }

        [SqlName("code")]
        public string     Code { get; private set; }

        [SqlName("points")]
        public decimal     Points { get; private set; }

        [SqlName("in_use")]
        public bool     InUse { get; private set; }

        /// <summary>
        /// Unlike _dml, null passes through in both directions: null text leaves Source null, and a
        /// null Source gives null text instead of calling GetEnumDescription.
        /// </summary>
        [SqlName("source")]
        public string _source {
            get
            {
	            return Source == null ? null : ((ESource)Source).GetEnumDescription();
            }
            set
            {
                Source = value == null ? null : (ESource?)EnumExtension.Parse(typeof(ESource), value);
            }
        }
        public ESource? Source { get; private set; }

        /// <summary>
        /// Only driverHours has a Description that differs from its member name (driver_hours);
        /// ToString prints the member name, not this text.
        /// </summary>
        public enum ESource
        {
            [Description("wtd")          ] wtd,
            [Description("driver_hours") ] driverHours,
            [Description("chart")        ] chart,
            [Description("manual")       ] manual
        }


        [SqlName("mysql_user")]
        public string     MysqlUser { get; private set; }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            // T is left out of the text, and a null Source prints as empty.
            return $"[WaciStageInfringeAudit Id='{Id}' Dml='{Dml}' StageId='{StageId}' " +
                   $"Code='{Code}' Points='{Points}' InUse='{InUse}' Source='{Source}' " +
                   $"MysqlUser='{MysqlUser}' ]";
        }


		#region Constructors & Inialisers


        public WaciStageInfringeAudit() { }

        /// <summary>
        /// Sets only the key; every other property keeps its default.
        /// </summary>
        public WaciStageInfringeAudit(int id)
        {
            this.Id = id;
        }


        /// <summary>
        /// Parameter order is the column order of the SELECT in SelectList, which calls this
        /// positionally; dml and source go through _dml and _source, so the text becomes enums
        /// here.
        /// </summary>
        public WaciStageInfringeAudit( int     id,     DateTime     t,     string     dml,     int     stageId,     string     code, 
                        decimal     points,     bool     inUse,     string     source,     string     mysqlUser)
        {
            this.Id = id;
            this.T = t;
            this._dml = dml;
            this.StageId = stageId;
            this.Code = code;
            this.Points = points;
            this.InUse = inUse;
            this._source = source;
            this.MysqlUser = mysqlUser;
        }


        #endregion  // Constructors & Inialisers


        #region ORM Tools


        /// <summary>
        /// Builds the UPDATE text from this object's mapped properties, runs it without reading any
        /// result and returns the executed text.
        /// </summary>
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }


        /// <summary>
        /// After executing, reads LastInsertID from the same ISql and narrows it to int, so Id
        /// holds the generated key only once this returns.
        /// </summary>
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this, false);
            sql.ExecNon(query);
            Id = (int)sql.LastInsertID;
            return query;
        }


        /// <summary>
        /// Wraps SelectList with the where text "id = N"; for id 7 the query ends "WHERE id = 7".
        /// No rows gives null, and if several rows match only the first is returned.
        /// </summary>
        public static WaciStageInfringeAudit Select(ISql sql, int id)
        {
            string query = "id = " + id.ToString();
            List<WaciStageInfringeAudit> list = SelectList(sql, query);
            if (list.Count == 0)
            {
                return null;
            }

            return list[0];
        }


        /// <summary>
        /// where is raw SQL text appended after WHERE; null or empty selects every row, and no
        /// match yields an empty list rather than null.
        /// </summary>
        public static List<WaciStageInfringeAudit> SelectList(ISql sql, string where=null)
        {
            var returnValue = new List<WaciStageInfringeAudit>();


            string query = "SELECT id, t, dml, stage_id, code, points, in_use, source, "+
                          "mysql_user FROM waci_stage_infringe_audit";

            if (!String.IsNullOrEmpty(where))
                query += " WHERE " + where;

            // The using block disposes the reader even if building an object from a row throws.
            using (var reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    // Restarts at column 0 for each row; every index++ moves one column on, so the
                    // reader calls must stay in SELECT order.
                    int index = 0;
                    // source and mysql_user are read with GetStringN, all other columns with the
                    // non-N readers.
                    var obj = new WaciStageInfringeAudit(    reader.GetInt32(index++),    reader.GetDateTime(index++),    reader.GetString(index++),    reader.GetInt32(index++),    reader.GetString(index++),
                        reader.GetDecimal(index++),    reader.GetBoolean(index++),    reader.GetStringN(index++),reader.GetStringN(index++)  );
                    returnValue.Add(obj);
                }
            }

            return returnValue;
        }

        #endregion // ORM Tools

    }
}
