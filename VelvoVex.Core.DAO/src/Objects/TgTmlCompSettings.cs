/*
 * Maps one company's source switches to tg_tml_comp_settings, with comp_code as the primary key
 * and one bool column per source flag.
 */
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_tml_comp_settings")]
    public partial class TgTmlCompSettings
    {
        /// <summary>
        /// Private setter: outside code fixes the company only when the object is created through
        /// Select or Factory.
        /// </summary>
        [SqlName("comp_code", PrimaryKey: true)]
        public string CompCode { get; private set; }

        [SqlName("source_falcon")]
        public bool SourceFalcon { get; set; }

        [SqlName("source_falcon_dds")]
        public bool SourceFalconDds { get; set; }

        [SqlName("source_digidl")]
        public bool SourceDigiDL { get; set; }

        [SqlName("source_digidl_dds")]
        public bool SourceDigiDLDds { get; set; }

        public override string ToString()
        {
            return string.Format("[TgTmlCompSerrings comp='{0}' falcon='{1}' digiDL='{2}' ]", this.CompCode, this.SourceFalcon, this.SourceDigiDL);
        }
    }
}
