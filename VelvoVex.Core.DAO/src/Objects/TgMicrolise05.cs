/*
 * Holds a row that the caller fills in completely, RecId included, and writes it with one INSERT.
 * No generated key is read back, so RecId stays as the constructor set it.
 */
using System.Diagnostics;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The bytes of a tg_microlise upload kept in the dbms05 blob store, keyed by the main row's
    /// rec_id.
    /// </summary>
    [SqlName("tg_microlise_05")]
    public class TgMicrolise05
    {
        [SqlName("rec_id", PrimaryKey: true)]
        public ulong RecId { get; private set; }

        [SqlName("terminal_id")]
        public string TerminalId { get; set; }

        [SqlName("comp_code")]
        public string CompCode { get; set; }

        [SqlName("card_data")]
        public byte[] CardData { get; set; }

        /// <summary>
        /// Stored as given alongside CardData. The constructor does not derive it from
        /// cardData.Length.
        /// </summary>
        [SqlName("card_data_size")]
        public int CardDataSize { get; set; }

        public TgMicrolise05(ulong recId, string terminalId, string compCode, byte[] cardData, int cardDataSize)
        {
            RecId = recId;
            TerminalId = terminalId;
            CompCode = compCode;
            CardData = cardData;
            CardDataSize = cardDataSize;
        }

        public override string ToString()
        {
            // Prints only the size and leaves the card bytes out of the text.
            return $"[TgMicrolise05 RecId='{RecId}' TerminalId='{TerminalId}' CompCode='{CompCode}' CardDataSize='{CardDataSize}' ]";
        }

        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this method instead of into it.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this);
            sql.ExecNon(query);
            return query;
        }
    }
}
