/*
 * Holds rows of rt_config as objects whose properties only the constructor can set. Insert and
 * Update turn them into SQL through SqlAtt, and Select finds one row by comp_code, level_key,
 * level_value and item_key by building a where clause for SelectList. SelectList runs a plain
 * SELECT and builds one RtConfig per row from the columns in query order.
 */
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rt_config")]
    public class RtConfig
    {
        [SqlName("comp_code", true)]
        public string CompCode { get; private set; }

        [SqlName("level_key", true)]
        public string LevelKey { get; private set; }

        [SqlName("level_value", true)]
        public string LevelValue { get; private set; }

        [SqlName("item_key", true)]
        public string ItemKey { get; private set; }

        [SqlName("item_value")]
        public string ItemValue { get; private set; }

        public override string ToString()
        {
            return $"[RtConfig CompCode='{CompCode}' LevelKey='{LevelKey}' LevelValue='{LevelValue}' ItemKey='{ItemKey}' ItemValue='{ItemValue}' ]";
        }

        public RtConfig(string compCode
            , string levelKey
            , string levelValue
            , string itemKey
            , string itemValue)
        {
            CompCode = compCode;
            LevelKey = levelKey;
            LevelValue = levelValue;
            ItemKey = itemKey;
            ItemValue = itemValue;
        }

        public string Update(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.None)
        {
            // No generated key is read back, so the object is unchanged after the insert.
            var query = SqlAtt.GetInsertQuery(this, false, insertOption);
            sql.ExecNon(query);

            return query;
        }

        public static RtConfig? Select(VelvoVex.Data.DataClients.Interface.ISql sql
            , string compCode
            , string levelKey
            , string levelValue
            , string itemKey)
        {
            // Each value goes through sql.Esc before it is joined in; the columns are unqualified
            // because SelectList queries rt_config alone.
            var where = "comp_code = " + sql.Esc(compCode)
            + " AND level_key = " + sql.Esc(levelKey)
            + " AND level_value = " + sql.Esc(levelValue)
            + " AND item_key = " + sql.Esc(itemKey);

                            var result = SelectList(sql, where);
            // If several rows match, the first one read is returned; none gives null.
            if (result.Count == 0) return null;
            return result[0];
        }

        public static List<RtConfig> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql
            , string? where = null)
        {
            var result = new List<RtConfig>();

            var query = $"SELECT comp_code, level_key, level_value, item_key, item_value FROM rt_config" ;
            // where is appended verbatim, so values in it must already be escaped; null or empty
            // returns the whole table.
            if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}"; 
            
            var idx = 0;
            using (var results = sql.Exec(query))
            {
                while (results.Read())
                {
                    // Resetting idx for each row keeps the ordinals 0 to 4 in step with the SELECT
                    // list, since the constructor arguments are evaluated left to right.
                    idx = 0;
                    var rec = new RtConfig(results.GetString(idx++)
                        , results.GetString(idx++)
                        , results.GetString(idx++)
                        , results.GetString(idx++)
                        , results.GetStringN(idx++)
                    );

                    result.Add(rec);
                }
            }

            return result;
        }
    }
}
