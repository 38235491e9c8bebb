/*
 * Represents rows of er_kpi_levels that are looked up by EInfrType, with four decimal values and
 * created and updated times. The table stores the enum as its description text. _infrType is the
 * column-mapped property that converts between that text and InfrType, both for the reading
 * constructor and for SqlAtt. SelectList runs the query and builds each object by ordinal. Select
 * narrows it to one type and returns the first match. The table has no id, so Insert reads nothing
 * back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("er_kpi_levels", false, true, false, false, false)]
    public class ErKpiLevels
    {
        [SqlName("infr_type", false, true, false, false, false)]
        public string _infrType
        {
            // Turns the enum into the text stored in infr_type, which is the value SqlAtt writes.
            get { return InfrType.GetEnumDescription(); }
            // Parses column text back into InfrType. The reading constructor relies on this when
            // it assigns the raw column string.
            set { InfrType = (EInfrType)EnumExtension.Parse(typeof(EInfrType), value); }
        }
        ///<summary>
        ///DB has values: Speed,Driver Duty,Shortest Rest Break
        ///</summary>
        public EInfrType InfrType { get; private set; }

        [SqlName("kpi", false, true, false, false, false)]
        public decimal Kpi { get; private set; }

        [SqlName("t1", false, true, false, false, false)]
        public decimal T1 { get; private set; }

        [SqlName("t2", false, true, false, false, false)]
        public decimal T2 { get; private set; }

        [SqlName("t3", false, true, false, false, false)]
        public decimal T3 { get; private set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        [DebuggerStepThrough()]
        public override string ToString()
        {
            return string.Format("[ErKpiLevels InfrType='{0}' Kpi='{1}' T1='{2}' T2='{3}' T3='{4}' ]", this.InfrType, this.Kpi, this.T1, this.T2, this.T3);
        }

        /// <summary>
        /// Constructur for AMB selects - e.g. no created / updated values...
        /// </summary>
        public ErKpiLevels()
        {
        }

        /// <summary>
        /// Assigns through _infrType so the text read from the database goes through the enum
        /// parse.
        /// </summary>
        public ErKpiLevels(string infrType, decimal kpi, decimal t1, decimal t2, decimal t3, DateTime created, DateTime updated)
        {
            this._infrType = infrType;
            this.Kpi = kpi;
            this.T1 = t1;
            this.T2 = t2;
            this.T3 = t3;
            this.Created = created;
            this.Updated = updated;
        }

        public string Update(ISql sql)
        {
            // SqlAtt builds the UPDATE from the attributed properties. The generated text is
            // executed and then returned.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            // Executes the generated INSERT and returns it. Nothing is read back, since the class
            // has no id property.
            string sqlQuery = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Default);

            sql.ExecNon(sqlQuery);
            return sqlQuery;
        }

        ///<summary>
        ///Gets a single record from the database
        ///null if not found
        ///</summary>
        public static ErKpiLevels Select(ISql sql, EInfrType type)
        {
            // Matches on the enum's description, the same text the column stores. Select returns
            // the first matching row, or null when none exist.
            string where = "infr_type = '" + type.GetEnumDescription() + "'";
            List<ErKpiLevels> list = SelectList(sql, where);
            if (list.Count == 0)
            {
                return null;
            }
            return list[0];
        }

        ///<summary>
        ///Selects all records from the database (if any)
        ///</summary>
        public static List<ErKpiLevels> SelectList(ISql sql, string where = null)
        {
            List<ErKpiLevels> list = new List<ErKpiLevels>();
            string query = "SELECT infr_type, kpi, t1, t2, t3, created, updated FROM er_kpi_levels";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            //read from database...
            int i = 0;
            using (IRtMySqlDataReader dr = sql.Exec(query))
            {
                while (dr.Read())
                {
                    i = 0;
                    // i is reset for every row. C# evaluates arguments left to right, so the i++
                    // reads take ordinals 0 to 6 in SELECT order: infr_type, kpi, t1, t2, t3,
                    // created, updated.
                    ErKpiLevels rec = new ErKpiLevels(dr.GetString(i++), dr.GetDecimal(i++), dr.GetDecimal(i++), dr.GetDecimal(i++), dr.GetDecimal(i++), dr.GetDateTime(i++), dr.GetDateTime(i++));
                    list.Add(rec);
                }
            }

            return list;
        }
    }
    
}
