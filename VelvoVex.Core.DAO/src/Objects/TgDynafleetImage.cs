/*
 * Maps rows of tg_dynafleet_image to TgDynafleetImage objects, relying on SqlAtt to build the
 * column list and select text and to fill an object from a reader. Rows can be looked up by id or
 * by account and file name. DoesFileExist checks that same pair without loading the row. Insert
 * stores the database-assigned id back on the object.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_dynafleet_image")]
    public class TgDynafleetImage
    {
        [SqlName("id")]
        public int Id { get; private set; }

        [SqlName("account_id")]
        public int AccountId { get; set; }

        [SqlName("file_t")]
        public DateTime FileT { get; set; }

        [SqlName("file_name")]
        public string? FileName { get; set; }

        [SqlName("file_size")]
        public int FileSize { get; set; }

        [SqlName("name")]
        public string? Name { get; set; }

        [SqlName("code")]
        public string? Code { get; set; }

        [SqlName("tgm_id")]
        public int? TgmId { get; set; }

        /// <summary>
        /// Stores State as its enum name and parses it back with Enum.Parse, which throws if the
        /// column holds a name that ETgDynafleetImageState does not define.
        /// </summary>
        [SqlName("state")]
        public string _state { get { return State.ToString(); } set { State = (ETgDynafleetImageState)Enum.Parse(typeof(ETgDynafleetImageState), value); } }
        public ETgDynafleetImageState State { get; set; }

        [SqlName("created", ReadOnly: true)]
        public DateTime Created { get; private set; }

        [SqlName("updated", ReadOnly: true)]
        public DateTime Updates { get; private set; }

        /// <summary>
        /// Builds an object for a new row, with Id left at 0 until Insert sets it from
        /// LastInsertID.
        /// </summary>
        public TgDynafleetImage(int accountId, DateTime fileT, string fileName, int fileSize, string name, string code, int? tgmId, ETgDynafleetImageState state)
        {
            AccountId = accountId;
            FileT = fileT;
            FileName = fileName;
            FileSize = fileSize;
            Name = name;
            Code = code;
            TgmId = tgmId;
            State = state;
        }

        /// <summary>
        /// Select starts from an object holding only this id and passes it to SqlAtt.GetSelectQuery
        /// to get the query text.
        /// </summary>
        private TgDynafleetImage(int id)
        {
            Id = id;
        }

        private TgDynafleetImage()
        {

        }

        public void Insert(ISql sqlMain)
        {
            string query = SqlAtt.GetInsertQuery(this, false, SqlAtt.EInsertOption.Normal);
            sqlMain.ExecNon(query);
            this.Id = (int)sqlMain.LastInsertID;
        }

        public void Update(ISql sqlMain)
        {
            string query = SqlAtt.GetUpdateQuery(this);
            sqlMain.ExecNon(query);
        }

        public override string ToString()
        {
            return string.Format("[TgDynafleetImage id='{0}' fileName='{1}' state='{2}' ]", Id, FileName, State);
        }

        public static TgDynafleetImage? Select(ISql sqlMain, int id)
        {
            TgDynafleetImage item = new TgDynafleetImage(id);
            string query = SqlAtt.GetSelectQuery(item);
            using (var reader = sqlMain.Exec(query))
            {
                // PopulateSingle reports whether a row was read into item. On false, the partly
                // built object is dropped and null is returned.
                if (SqlAtt.PopulateSingle(item, reader))
                    return item;
                return null;
            }
        }

        public static TgDynafleetImage? Select(ISql sqlMain, int accountId, string fileName)
        {
            TgDynafleetImage item = new TgDynafleetImage();
            // The file name goes through Esc before it is added to the text, while accountId is an
            // int appended directly.
            string query = "SELECT " + SqlAtt.GetSelectFields(item, true) + " FROM tg_dynafleet_image WHERE account_id = " + accountId + " AND file_name = " + sqlMain.Esc(fileName);
            using (var reader = sqlMain.Exec(query))
            {
                if (SqlAtt.PopulateSingle(item, reader))
                    return item;
                return null;
            }
        }

        public static bool DoesFileExist(ISql sqlMain, int accountId, string fileName)
        {
            string query = "SELECT id FROM tg_dynafleet_image WHERE account_id = " + accountId + " AND file_name = " + sqlMain.Esc(fileName);
            using (var reader = sqlMain.Exec(query))
            {
                // Returns true as soon as one matching row exists, without reading any column
                // value.
                return reader.Read();
            }
        }

    }
}
