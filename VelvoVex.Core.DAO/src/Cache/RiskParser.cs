using System;
using System.Linq;
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients;
using VelvoVex.Data.DataClients.Interface;

namespace VelvoVex.Core.DAO.Cache
{
    //Risk calculators derive from this class.
    public abstract class RiskParser
    {
        /// <summary>
        /// Fixed at construction.
        /// </summary>
        public RkProfile Profile { get; private set; }

        //A unique text identifier.
        public abstract string Name { get; }

        //A unique number.
        public abstract int RiskTypeId { get; }

        //Who made this program
        public abstract string Author { get; }

        //A human readable version number for this calculator
        public abstract string Version { get; }

        /// <summary>
        /// Creates a new ledger object for this item.
        /// </summary>
        /// <param name="memCode"></param>
        /// <returns></returns>
        public abstract ILedgerByType[] GetNewAdditionLedger(ISql sqlMain, ISql sqlPar, int memCode);

        /// <summary>
        /// Creates a new ledger object for this item.
        /// </summary>
        /// <param name="memCode"></param>
        /// <returns></returns>
        public abstract ILedgerCancelled[] GetNewCancelledLedger(ISql sqlMain, ISql sqlPar, int memCode);

        /// <summary>
        /// Use the constructor to load in the RkProfileItem to this RiskParser
        /// </summary>
        /// <param name="profile"></param>
        public RiskParser(RkProfile profile) {
            // ToString reads Profile.Id, so it throws if profile was null.
            Profile = profile;
        }

        public override string ToString() {
            return string.Format("[RiskParser profile='{0}' name='{1}' type='{2}' author='{3}' version='{4}' ]", Profile.Id, this.Name, this.RiskTypeId, this.Author, this.Version);
        }
    }
}
