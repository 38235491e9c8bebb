/*
 * Maps rows of the media_cache_hash table to objects and back. Reads go through SelectList, which
 * runs one SELECT with an optional WHERE fragment and builds each object through the private full
 * constructor. Select narrows that to a single id. Update and Insert have SqlAtt build the
 * statement from the object, run it on the given ISql and return its text. BulkInsert joins many
 * rows into multi-row INSERT statements and sends each one once it nears the packet limit.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static VelvoVex.Data.DataClients.MySqlConnector.SqlAtt;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("media_cache_hash", false, true, false, false, false)]
    public class MediaCacheHash : IDbCrud
    {

        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("media_md5", false, true, false, false, false)]
        public string MediaMd5 { get; set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        [SqlName("update_count", false, true, false, false, false)]
        public int UpdateCount { get; set; }


        public override string ToString()
        {
            return $"[MediaCacheHash Id='{Id}' MediaMd5='{MediaMd5}' UpdateCount='{UpdateCount}' ]";
        }

        public string ToString_PrimaryKey()
        {
            return $"[PK Id='{Id}' ]";
        }

        // denne constructor skal bruges når den skal instantieres før indsættelse

        public MediaCacheHash(int id, string mediaMd5, int updateCount)
        {
            // Created and Updated stay at DateTime.MinValue here; only objects read back through
            // SelectList carry the stored timestamps.
            Id = id;
            MediaMd5 = mediaMd5;
            UpdateCount = updateCount;
        }



        // denne constructor her er kun til intern brug inde i en constructor/factory 
        private MediaCacheHash(int id, string mediaMd5, DateTime created, DateTime updated, int updateCount)
        {
            // Being private, this is reached only from SelectList, so every object read from the
            // table has all five columns filled.
            Id = id;
            MediaMd5 = mediaMd5;
            Created = created;
            Updated = updated;
            UpdateCount = updateCount;
        }


        public string Update(ISql sql)
        {
            // The query text is returned after it has run, so the caller gets exactly what was
            // sent.
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public string Insert(ISql sql)
        {
            return Insert(sql, EInsertOption.normal);
        }

        public string Insert(ISql sql, EInsertOption insertOption)
        {
            string query = SqlAtt.GetInsertQuery(this, true, insertOption);
            sql.ExecNon(query);
            return query;
        }


        public static MediaCacheHash? Select(ISql sql, int id)
        {
            // Select yields the first row matching the id, or null when SelectList finds none.
            string where = $"id = " + sql.Esc(id);
            List<MediaCacheHash> l = SelectList(sql, where);
            if (l.Count == 0)
                return null;
            else
                return l[0];
        }

        public static List<MediaCacheHash> SelectList(ISql sql, string? where = null)
        {
            List<MediaCacheHash> list = new();

            // The column order here fixes the reader indexes below: id 0, media_md5 1, created 2,
            // updated 3, update_count 4.
            string query = "SELECT id, media_md5, created, updated, update_count FROM media_cache_hash";
            // A null or empty where reads the whole table; any other text is appended unchanged
            // after WHERE.
            if (!string.IsNullOrEmpty(where))
                query = $"{query} WHERE {where}";
            int i = 0;
            using (IRtMySqlDataReader rdr = sql.Exec(query))
            {
                while (rdr.Read())
                {
                    // i is reset for each row, and the arguments are evaluated left to right, so
                    // the i++ calls walk columns 0 to 4 in order.
                    i = 0;
                    MediaCacheHash media_cache_hash = new MediaCacheHash(rdr.GetInt32(i++), rdr.GetString(i++), rdr.GetDateTime(i++), rdr.GetDateTime(i++), rdr.GetInt32(i++));
                    list.Add(media_cache_hash);
                }
            }
            return list;
        }

        public static void BulkInsert(ISql sql,
         IEnumerable<MediaCacheHash> items,
         bool includePrimaryKey = true,
         SqlAtt.EInsertOption insertOption = EInsertOption.normal)
        {
            // Null or empty input sends nothing. Count() may enumerate the sequence once before
            // the loop enumerates it again.
            if (items == null || items.Count() == 0)
                return;

            StringBuilder builder = new();

            foreach (MediaCacheHash item in items)
            {


                // An empty builder marks the start of a new statement, which opens with the
                // header; each later row is joined with ", ".
                if (builder.Length == 0)
                {
                    builder.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    builder.Append(", ");
                }
                builder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));

                // Sends off the statement when it nears 1 MB, header and all
                if (builder.Length > SqlAtt.maxPacketSize - 1024)
                {
                    // Clearing the builder makes the next item start a fresh statement with its
                    // own header. The check runs after a row is appended, so the last row may
                    // carry a statement past the threshold.
                    sql.ExecNon(builder);
                    builder.Length = 0;
                }
            }

            // Whatever is left below the threshold goes out here. The builder is empty only when
            // the last item triggered a send.
            if (builder.Length > 0)
            {
                sql.ExecNon(builder);
            }
        }
    }

}
