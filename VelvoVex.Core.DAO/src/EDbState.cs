/*
 * Connection and replication states numbered implicitly 0 to 4; Descriptions use snake_case text,
 * so no_connection is the text for noConnection.
 */
using System.ComponentModel;

namespace VelvoVex.Core.DAO
{
    public enum EDbState
    {
        [Description("untested")]
        untested,
        [Description("no_connection")]
        noConnection,
        [Description("no_replication")]
        noReplication,
        [Description("valid_replication")]
        validReplication,
        [Description("exception")]
        exception
    }
}
