/*
 * Maps rows of the media_cache table onto MediaCache objects holding the record's metadata, with
 * the stored media itself reduced to its length. The only constructor is private and is called
 * only by SelectList, so every instance here starts from a loaded row; callers then change the
 * public setters and write back with Update or Insert. Select narrows SelectList to one id.
 * ProvSystem is exposed as an enum and stored as its Description text through the _provSystem
 * companion property. SelectList's column list adds LENGTH(media), which has no matching SqlName
 * property and so is never written back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{

    [SqlName("media_cache", false, true, false, false, false)]
    public class MediaCache
    {

        /// <summary>
        /// Id is read from the row and is replaced by the generated value after Insert.
        /// </summary>
        [SqlName("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlName("extension", false, true, false, false, false)]
        public string Extension { get; private set; }

        [SqlName("comp_code", false, true, false, false, false)]
        public string? CompCode { get; private set; }

        [SqlName("read_tally_gross", false, true, false, false, false)]
        public int ReadTallyGross { get; private set; }

        [SqlName("read_tally_week", false, true, false, false, false)]
        public int ReadTallyWeek { get; private set; }

        /// <summary>
        /// Each member's Description is the text stored in prov_system. For example,
        /// intelligentTelematics is written and read as "intelligent_telematics".
        /// </summary>
        public enum EProvSystem { 
            [Description("test")] test, 
            [Description("intelligent_telematics")] intelligentTelematics,
        }
        /// <summary>
        /// The getter gives SqlAtt the Description text, and the setter parses stored text back
        /// into ProvSystem.
        /// </summary>
        [SqlName("prov_system", false, true, false, false, false)]
        public string _provSystem { get { return ProvSystem.GetEnumDescription(); } set { ProvSystem = (EProvSystem)EnumExtension.Parse(typeof(EProvSystem), value); } }
        public EProvSystem ProvSystem { get; private set; }

        [SqlName("archived", false, true, false, false, false)]
        public bool Archived { get; set; }

        [SqlName("media_format", false, true, false, false, false)]
        public string MediaFormat { get; private set; }

        [SqlName("converted", false, true, false, false, false)]
        public bool Converted { get; set; }

        /// <summary>
        /// Permanent is mapped to the column named permenent, and that same name is used in
        /// SelectList.
        /// </summary>
        [SqlName("permenent", false, true, false, false, false)]
        public bool Permanent { get; set; }

        [SqlName("prov_ref", false, true, false, false, false)]
        public int? ProvRef { get; set; }

        /// <summary>
        /// Created has a public setter, unlike Updated, so callers can change it before an Update
        /// or Insert.
        /// </summary>
        [SqlName("created", false, true, false, true, false)]
        public DateTime Created { get; set; }

        [SqlName("updated", false, true, false, true, false)]
        public DateTime Updated { get; private set; }

        /// <summary>
        /// LengthMedia carries no SqlName attribute, so SqlAtt never writes it. It is filled only
        /// from LENGTH(media) in SelectList and read as a 64-bit value.
        /// </summary>
        public long LengthMedia { get; private set; }

        public override string ToString()
        {
            // Created and Updated are left out of this text, while LengthMedia is included.
            return String.Format("[MediaCache Id='{0}' Extension='{1}' CompCode='{2}' ReadTallyGross='{3}' ReadTallyWeek='{4}' ProvSystem='{5}' Archived='{6}' MediaFormat='{7}' Converted='{8}' Permanent='{9}' ProvRef='{10}' LengthMedia='{11}' ]", Id, Extension, CompCode, ReadTallyGross, ReadTallyWeek, ProvSystem, Archived, MediaFormat, Converted, Permanent, ProvRef, LengthMedia);
        }

        /// <summary>
        /// Construct a new item using all fields
        /// </summary>
        private MediaCache(int id, string extension, string? compCode, int readTallyGross, int readTallyWeek, string provSystem, bool archived, string mediaFormat, bool converted, bool permanent, int? provRef, DateTime created, DateTime updated, long lengthMedia)
        {
            this.Id = id;
            this.Extension = extension;
            this.CompCode = compCode;
            this.ReadTallyGross = readTallyGross;
            this.ReadTallyWeek = readTallyWeek;
            // Assigning through _provSystem parses the stored text into the ProvSystem enum.
            this._provSystem = provSystem;
            this.Archived = archived;
            this.MediaFormat = mediaFormat;
            this.Converted = converted;
            this.Permanent = permanent;
            this.ProvRef = provRef;
            this.Created = created;
            this.Updated = updated;
            this.LengthMedia = lengthMedia;
        }

        /// <summary>
        /// Update this event in the DB
        /// Sql.ExecNon
        /// </summary>
        public string Update(ISql sql)
        {
            // Builds the UPDATE from the SqlName properties through SqlAtt and returns the
            // executed text.
            String sqlStr = SqlAtt.GetUpdateQuery(this);
            sql.ExecNon(sqlStr);
            return sqlStr;
        }

        /// <summary>
        /// Insert a new event in the DB using a default insert mode of INSERT
        /// Sets the Id field.
        /// Sql.ExecNon
        /// </summary>
        public string Insert(ISql sql)
        {
            // includePrimaryKey false leaves id out, so the database assigns a new one, which is
            // then read from LastInsertID and replaces Id.
            String sqlStr = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.INSERT);
            sql.ExecNon(sqlStr);
            this.Id = (int) sql.LastInsertID;
            return sqlStr;
        }

        /// <summary>
        /// Select an object by its primary key from the database
        /// </summary>
        static public MediaCache Select(ISql sql, int id)
        {
            // The int is joined straight into the WHERE text. The method returns null on no match
            // and only the first row otherwise.
            string where = "id = " + id;
            List<MediaCache> listMediaCache = SelectList(sql, where);
            return (listMediaCache.Count == 0) ? null : listMediaCache[0];
        }

        /// <summary>
        /// Select a list of objects matching a where clause from the database
        /// </summary>
        static public List<MediaCache> SelectList(ISql sql, string? where=null)
        {
            List<MediaCache> items = new List<MediaCache>();
            var sqlSb = new StringBuilder();
            // LENGTH(media) is selected as the last column instead of the media itself, so the
            // stored content is never loaded into this object. The order must match the private
            // constructor's parameters.
            sqlSb.Append("SELECT id, extension, comp_code, read_tally_gross, read_tally_week, prov_system, archived, media_format, converted, permenent, prov_ref, created, updated, LENGTH(media) FROM media_cache");
            if (!String.IsNullOrEmpty(where))
            {
                sqlSb.Append(" WHERE ");
                sqlSb.Append(where);
            }

            int idx = 0;
            using (var reader = sql.Exec(sqlSb.ToString()))
            {
                while (reader.Read())
                {
                    // idx restarts for each row. Ordinal 5 is prov_system, read as text and parsed
                    // by the constructor, ordinal 10 is prov_ref, read with GetInt32N, and ordinal
                    // 13 is the media length, read with GetInt64.
                    idx = 0;
                    MediaCache item = new MediaCache(
                        reader.GetInt32(idx++)
                        ,reader.GetString(idx++)
                        ,reader.GetStringN(idx++)
                        ,reader.GetInt32(idx++)
                        ,reader.GetInt32(idx++)
                        ,reader.GetString(idx++)
                        ,reader.GetBoolean(idx++)
                        ,reader.GetString(idx++)
                        ,reader.GetBoolean(idx++)
                        ,reader.GetBoolean(idx++)
                        ,reader.GetInt32N(idx++)
                        ,reader.GetDateTime(idx++)
                        ,reader.GetDateTime(idx++)
                        ,reader.GetInt64(idx++)
                    );
                    items.Add(item);
                }
            }
            return items;
        }


    }
}
