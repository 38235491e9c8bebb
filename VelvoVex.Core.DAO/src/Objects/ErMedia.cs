/*
 * Maps rows of er_media, each holding a company code, a media type stored as its description text,
 * and a binary payload. New objects are written by Insert through a parameterized command, so the
 * byte array travels as a parameter, and Insert then reads back Id. Reads go through SelectList,
 * which builds objects through the private constructor. Select is a single-id wrapper around
 * SelectList. Update is generated by SqlAtt from the attributed properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    ///<summary>
    /// / Object used for tbl 'er_media'
    /// </summary>
    ///<remarks>
    /// / Object used for tbl 'er_media'
    /// </remarks>
    [SqlName("er_media", false, true, false, false, false)]
    public class ErMedia
    {
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string CompCode { get; private set; }

        [SqlName("media_type", false, true, false, false, false)]
        public string _mediaType
        {
            // Gives the description text stored in media_type. Insert sends this string.
            get { return MediaType.GetEnumDescription(); }
            // Parses stored text back into MediaType. The reading constructor relies on this.
            set { MediaType = (EMediaType)EnumExtension.Parse(typeof(EMediaType), value); }
        }
        ///<summary>
        ///DB has values: Tacho,Harbour CCT,CCT
        ///</summary>
        public EMediaType MediaType { get; set; }

        [SqlName("media_data", false, true, false, false, false)]
        public byte[] MediaData { get; set; }

        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; private set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        [DebuggerStepThrough()]
        public override string ToString()
        {
            return string.Format("[ErMedia Id='{0}' CompCode='{1}' MediaType='{2}' ]", this.Id, this.CompCode, this.MediaType);
        }

        /// <summary>
        ///Constructor for new records
        ///</summary>
        public ErMedia(string compCode, EMediaType mediaType, byte[] mediaData)
        {
            // Id stays 0 and Created and Updated stay default until the object is inserted or read
            // back.
            this.CompCode = compCode;
            this.MediaType = mediaType;
            this.MediaData = mediaData;
        }

        ///<summary>
        ///Constructor for populating from result set
        ///</summary>
        private ErMedia(int id, string compCode, string mediaType, byte[] mediaData, DateTime created, DateTime updated)
        {
            this.Id = id;
            this.CompCode = compCode;
            // Goes through _mediaType so the column text is parsed into MediaType.
            this._mediaType = mediaType;
            this.MediaData = mediaData;
            this.Created = created;
            this.Updated = updated;
        }

        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(query);
            return query;
        }

        public void Insert(ISql sqlBlob)
        {
            // id, created and updated are not listed. Only Id is read back afterwards, so Created
            // and Updated stay at their defaults on this object.
            string query = "INSERT INTO er_media (comp_code, media_type, media_data) VALUES (?compCode, ?mediaType, ?mediaData)";
            IRtMySqlCommand cmd = sqlBlob.GetCommand(query);
            cmd.Parameters.AddWithValue("?compCode", this.CompCode);
            // Sends the description text, the same form the reader parses back.
            cmd.Parameters.AddWithValue("?mediaType", this._mediaType);
            cmd.Parameters.AddWithValue("?mediaData", this.MediaData);
            cmd.ExecuteNonQuery();
            // Read from the same ISql that created the command, right after it executes.
            this.Id = (int)sqlBlob.LastInsertID;
        }

        public static ErMedia Select(ISql sql, int id)
        {
            // Formats the integer id directly into the where text, then returns the first match or
            // null.
            string where = "id = " + id.ToString();
            List<ErMedia> list = SelectList(sql, where);
            if (list.Count == 0)
            {
                return null;
            }
            return list[0];
        }

        public static List<ErMedia> SelectList(ISql sql, string where = null)
        {
            List<ErMedia> list = new List<ErMedia>();
            string query = "SELECT id, comp_code, media_type, media_data, created, updated FROM er_media";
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
                    // i is reset per row. Left-to-right argument evaluation gives ordinals 0 to 5
                    // in SELECT order, and GetBlob reads media_data.
                    ErMedia rec = new ErMedia(dr.GetInt32(i++), dr.GetString(i++), dr.GetString(i++), dr.GetBlob(i++), dr.GetDateTime(i++), dr.GetDateTime(i++));
                    list.Add(rec);
                }
            }

            return list;
        }
    }
}
