/*
 * Packs a site number together with a logic code and a source code into one integer, and unpacks
 * it again.
 */
using System;
using System.Security.Claims;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.BusinessIntelligence
{
    public class SiteEn
    {
        public ELogic logic;
        public ESource source;
        public int siteAct;
        public int siteEn;

        public SiteEn(ELogic logic, ESource source, int siteAct)
        {
            if (siteAct > 0xFFFF)
            {
                throw new Exception("Site too large: " + $"0x{siteAct:X04}" + ", max value = 0xFFFF");
            }

            this.logic = logic;
            this.source = source;
            this.siteAct = siteAct;

            // Bits 0–15 hold siteAct, bits 16–19 hold source, and bits 20 upward hold logic; for
            // example, logic 1, source 2 and site 0x0ABC give 0x120ABC. Decoding reads four bits
            // for each code, so the round trip holds only when logic and source are each 15 or
            // less.
            this.siteEn = ((byte)this.logic << 20) + ((byte)this.source << 16) + siteAct;
        }

        /// <summary>
                ///  Used by mvc controller
                /// </summary>
        public SiteEn(int siteEn)
        {
            this.siteEn = siteEn;
            this.siteAct = siteEn & 0xFFFF;
            this.source = (ESource)((byte)(siteEn >> 16) & 0xF);
            this.logic = (ELogic)((byte)(siteEn >> 20) & 0xF);
        }

        public override string ToString()
        {
            return $"<SiteEn siteEn=\"0x{siteEn:X06}\" logic=\"{logic}\" source=\"{source}\" siteAct=\"{siteAct}\" />";
        }
    }
}
