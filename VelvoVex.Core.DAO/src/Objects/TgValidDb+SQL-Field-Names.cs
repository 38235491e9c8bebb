/*
 * Supplies each tg_valid_db column name fully qualified and backtick-quoted, for composing the
 * where text passed to SelectList. Qualifying by table keeps the names unambiguous when the join
 * overload brings other tables into the same query.
 */
namespace VelvoVex.Core.DAO.Objects
{
    public partial class TgValidDb
    {
        public static class SqlFieldNames
        {
            public static string DbHost => $"`tg_valid_db`.`db_host`";
            public static string DbName => $"`tg_valid_db`.`db_name`";
            public static string Server => $"`tg_valid_db`.`server`";
            public static string ServerSec => $"`tg_valid_db`.`server_sec`";
            public static string Weight => $"`tg_valid_db`.`weight`";
            public static string PublicServer => $"`tg_valid_db`.`public_server`";
            public static string IsLive => $"`tg_valid_db`.`is_live`";
            public static string ShowInStats => $"`tg_valid_db`.`show_in_stats`";
            public static string DbGroup => $"`tg_valid_db`.`db_group`";
            public static string SingleCompCode => $"`tg_valid_db`.`single_comp_code`";
        }
    }
}
