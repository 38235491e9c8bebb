using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// A row of fl_geofence, as FlGeofenceCache reads it by rec_id.
    /// </summary>
    [SqlName("fl_geofence")]
    public class FlGeofence
    {
        [SqlName("rec_id", PrimaryKey: true)]
        public int RecId { get; private set; }

        /// <summary>
        /// Null when no row has this rec_id.
        /// </summary>
        public static FlGeofence Select(ISql sql, int recId)
        {
            var item = new FlGeofence();
            using IRtMySqlCommand cmd = sql.GetCommand("SELECT rec_id FROM fl_geofence WHERE rec_id = @recId");
            cmd.Parameters.AddWithValue("@recId", recId);
            using (IRtMySqlDataReader r = sql.Exec(cmd))
                return SqlAtt.PopulateSingle(item, r) ? item : null;
        }
    }
}
