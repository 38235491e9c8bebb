/*
 * Holds rows of rt_config_dict, one per item_key, as objects whose properties are set only through
 * constructors. Callers build new entries with the public constructor, which leaves Updated unset,
 * while SelectList uses the private one to fill every column from query results. Insert and Update
 * turn the object into SQL through SqlAtt, and Select wraps SelectList with an escaped item_key
 * condition.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("rt_config_dict")]
    public class RtConfigDict
    {
        [SqlName("item_key", true, true)]
        public string ItemKey { get; private set; }

        [SqlName("pub_desc")]
        public string PubDesc { get; private set; }

        [SqlName("dotnet_type")]
        public string DotnetType { get; private set; }

        [SqlName("user_editable")]
        public bool UserEditable { get; private set; }

        [SqlName("created")]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true)]
        public DateTime Updated { get; private set; }

        public override string ToString()
        {
            return $"[RtConfigDict ItemKey='{ItemKey}' PubDesc='{PubDesc}' DotnetType='{DotnetType}' UserEditable='{UserEditable}' Created='{Created.MyDt()}' ]";
        }

        /// <summary>
        /// Updated is not a parameter and stays at the default DateTime value.
        /// </summary>
        public RtConfigDict(string itemKey
            , string pubDesc
            , string dotnetType
            , bool userEditable
            , DateTime created)
        {
            ItemKey = itemKey;
            PubDesc = pubDesc;
            DotnetType = dotnetType;
            UserEditable = userEditable;
            Created = created;
        }

        /// <summary>
        /// Used only by SelectList, so records read from the table carry the stored updated time.
        /// </summary>
        private RtConfigDict(string itemKey
            , string pubDesc
            , string dotnetType
            , bool userEditable
            , DateTime created
            , DateTime updated)
        {
            ItemKey = itemKey;
            PubDesc = pubDesc;
            DotnetType = dotnetType;
            UserEditable = userEditable;
            Created = created;
            Updated = updated;
        }

        public string Update(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            var query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(VelvoVex.Data.DataClients.Interface.ISql sql)
        {
            // Only the None insert option is used; callers cannot pass another here.
            var query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.None);
            sql.ExecNon(query);

            return query;
        }

        public static RtConfigDict? Select(VelvoVex.Data.DataClients.Interface.ISql sql
            , string itemKey)
        {
            // The key is escaped through sql.Esc; if several rows match, the first one read is
            // returned, and none gives null.
            var where = "item_key = " + sql.Esc(itemKey);

                            var result = SelectList(sql, where);
            if (result.Count == 0) return null;
            return result[0];
        }

        public static List<RtConfigDict> SelectList(VelvoVex.Data.DataClients.Interface.ISql sql
            , string? where = null)
        {
            var result = new List<RtConfigDict>();

            var query = $"SELECT item_key, pub_desc, dotnet_type, user_editable, created, updated FROM rt_config_dict" ;
            // where is appended verbatim and must already be escaped; null or empty reads the
            // whole table.
            if (!string.IsNullOrEmpty(where)) query += $" WHERE {where}"; 
            
            var idx = 0;
            using (var results = sql.Exec(query))
            {
                while (results.Read())
                {
                    // idx restarts at 0 for each row, so the six reads map to item_key, pub_desc,
                    // dotnet_type, user_editable, created and updated in SELECT order.
                    idx = 0;
                    var rec = new RtConfigDict(results.GetString(idx++)
                        , results.GetString(idx++)
                        , results.GetString(idx++)
                        , results.GetBoolean(idx++)
                        , results.GetDateTime(idx++)
                        , results.GetDateTime(idx++)
                    );

                    result.Add(rec);
                }
            }

            return result;
        }
    }
}
