/*
 * Maps rows of tg_rd2_auth, pairing a terminal with a card and tracking a download State. A new
 * object starts as pending with no control option. Insert writes it and takes the
 * database-assigned Id. Select and Update rely wholly on SqlAtt to build the SQL and fill the
 * object from the attributes, not on hand-written column lists.
 */
using System;
using Newtonsoft.Json;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("tg_rd2_auth", false, true, false, false, false)]
    public class TgRd2Auth
    {
        #region Database Properties

        [SqlNameAttribute("id", true, true, false, false, false)]
        public int Id { get; private set; }

        [SqlNameAttribute("terminal_id")]
        public string TerminalId { get; private set; }

        [SqlNameAttribute("auth_comp_card")]
        public int AuthCompCard { get; private set; }

        [SqlNameAttribute("control_option")]
        public byte? ControlOption { get; set; }

        [SqlNameAttribute("state")]
        public string _state
        {
            get { return State.ToString(); }
            // State is stored by enum name. Enum.Parse is case-sensitive and throws
            // ArgumentException if the stored text is not an ERd2DownloadState name.
            set { State = (ERd2DownloadState)Enum.Parse(typeof(ERd2DownloadState), value); }
        }
        public ERd2DownloadState State { get; set; }

        [SqlNameAttribute("created", false, true, false, true)]
        public System.DateTime Created { get; private set; }

        [SqlNameAttribute("updated", false, true, false, true)]
        public System.DateTime Updated { get; private set; }

        #endregion Database Properties

        public override string ToString()
        {
            return string.Format("[TgRdAuth id='{0}' term='{1}' card='{2}' opt='{3}' state='{4}' >",
                                    Id, TerminalId, AuthCompCard, ControlOption == null ? "null" : ControlOption.Value.ToString(), State);
        }

        /// <summary>
        /// Id stays 0 until Insert sets it from the database.
        /// </summary>
        public TgRd2Auth(string terminalId, int authCompCard)
        {
            TerminalId = terminalId;
            AuthCompCard = authCompCard;
            ControlOption = null;
            State = ERd2DownloadState.pending;
        }

        /// <summary>
        /// Sets only Id, giving Select a key for SqlAtt to build its query from.
        /// </summary>
        private TgRd2Auth(int id)
        {
            Id = id;
        }

        public void Update(ISql sqlMain)
        {
            string sql = SqlAtt.GetUpdateQuery(this);
            sqlMain.ExecNon(sql);
        }

        public void Insert(ISql sqlMain)
        {
            string sql = SqlAtt.GetInsertQuery(this, false);
            sqlMain.ExecNon(sql);
            // The new Id is read from sqlMain.LastInsertID right after the insert and cast to int.
            // The insert and this read must stay in this order.
            Id = (int)sqlMain.LastInsertID;
        }

        public static TgRd2Auth Select(ISql sqlMain, int id)
        {
            TgRd2Auth item = new TgRd2Auth(id);
            // The SELECT is derived from the attributes and the Id set above.
            string sql = SqlAtt.GetSelectQuery(item);
            using (IRtMySqlDataReader r = sqlMain.Exec(sql))
            {
                // PopulateSingle fills the rest of the properties from the reader; if it reports
                // false, the half-built item is dropped and null is returned.
                if (SqlAtt.PopulateSingle(item, r))
                    return item;
                return null;
            }
        }

    }
}
