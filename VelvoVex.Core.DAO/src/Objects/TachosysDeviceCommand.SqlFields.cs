/*
 * Holds the SQL text for the tachosys_device_command table: the backtick-quoted, table-qualified
 * column names, the SELECT prefix shared by the query methods, and the quoted table name.
 */
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects {
    public partial class TachosysDeviceCommand {

        /// <summary>
        /// Each name carries the table prefix, so it stays unambiguous when callers use it in WHERE
        /// text for SelectList_WithJoin, where other tables may have columns with the same name.
        /// </summary>
        public static class SqlFieldNames {
            public static string RecId { get { return "`tachosys_device_command`.`rec_id`"; } }
            public static string SerialNumber { get { return "`tachosys_device_command`.`serial_number`"; } }
            public static string Command { get { return "`tachosys_device_command`.`command`"; } }
            public static string CommandName { get { return "`tachosys_device_command`.`command_name`"; } }
            public static string Hidden { get { return "`tachosys_device_command`.`hidden`"; } }
            public static string Response { get { return "`tachosys_device_command`.`response`"; } }
            public static string TResponse { get { return "`tachosys_device_command`.`t_response`"; } }
            public static string TSend { get { return "`tachosys_device_command`.`t_send`"; } }
            public static string Created { get { return "`tachosys_device_command`.`created`"; } }
            public static string Updated { get { return "`tachosys_device_command`.`updated`"; } }
        }

        /// <summary>
        /// PopRec reads columns by ordinal in exactly this order, 0 for rec_id through 9 for
        /// updated, so adding or reordering a column here means changing PopRec too. The text ends
        /// at FROM; callers append JOIN and WHERE clauses.
        /// </summary>
        private const string SelectFieldList = "SELECT `tachosys_device_command`.`rec_id`, `tachosys_device_command`.`serial_number`, `tachosys_device_command`.`command`, `tachosys_device_command`.`command_name`, `tachosys_device_command`.`hidden`, `tachosys_device_command`.`response`, `tachosys_device_command`.`t_response`, `tachosys_device_command`.`t_send`, `tachosys_device_command`.`created`, `tachosys_device_command`.`updated` FROM `tachosys_device_command`";

        public static string SqlTableName {
            get {
                return "`tachosys_device_command`";
            }
        }
    }
}
