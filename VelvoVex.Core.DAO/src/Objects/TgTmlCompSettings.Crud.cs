/*
 * Adds persistence to TgTmlCompSettings, keyed by company code. Select builds an instance holding
 * only the key, lets SqlAtt derive the SELECT from it and fill the remaining fields from the
 * reader, and returns null when no row comes back. Factory makes a new unsaved instance.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    // partial class defining methods
    public partial class TgTmlCompSettings
    {
        private TgTmlCompSettings(string compCode)
        {
            this.CompCode = compCode;
        }

        public void Insert(ISql sqlMain)
        {
            // perform the insert exactly; not only subset
            string query = SqlAtt.GetInsertQuery(this, includePrimaryKey: true, insertOption: SqlAtt.EInsertOption.Regular);
            sqlMain.ExecNon(query);
        }

        public void Update(ISql sqlMain)
        {
            // update is always a complete object
            string query = SqlAtt.GetUpdateQuery(this);
            sqlMain.ExecNon(query);
        }

        /// <summary>
        /// PopulateSingle's result decides between returning the filled instance and falling
        /// through to null.
        /// </summary>
        public static TgTmlCompSettings Select(ISql sqlMain, string compCode)
        {
            // prepare empty instance
            TgTmlCompSettings result = new TgTmlCompSettings(compCode);

            // select
            string query = SqlAtt.GetSelectQuery(result);
            using (IRtMySqlDataReader reader = sqlMain.Exec(query))
                if (SqlAtt.PopulateSingle(result, reader))
                    return result;

            return null;
        }

        /// <summary>
        /// The bool flags keep their default of false until set, so an Insert straight after
        /// Factory stores every source switched off.
        /// </summary>
        public static TgTmlCompSettings Factory(string compCode)
        {
            return new TgTmlCompSettings(compCode);
        }

        private static int ABS(int i)
        {
            if (i >= 0)
                return i;
            else
                return -i;
        }
    }
}
