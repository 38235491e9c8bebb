/*
 * Keeps table and column names as constants, so query text can be built without repeating string
 * literals. Tables and columns sit in separate classes. A column name used by several tables, such
 * as id, created or t, appears only once.
 */
namespace VelvoVex.Core.DAO.Objects;

/// <summary>
/// Table and column names used in query text, each constant equal to its name.
/// </summary>
public static class SQL_TABLE
{
    /// <summary>
    /// These are const, so their values are copied into calling assemblies when those are compiled.
    /// A changed value takes effect only in code rebuilt against it.
    /// </summary>
    public const string inttel_device = "inttel_device";
    public const string inttel_event = "inttel_event";
    public const string inttel_last_view = "inttel_last_view";
    public const string inttel_user = "inttel_user";
}

/// <summary>
/// Each value must match the database column exactly, so odd spellings stay as they are. Changing a
/// value changes the column named in every query that uses it.
/// </summary>
public static class SQL_COLUMN
{
    public const string area = "area";
    public const string created = "created";
    public const string descript = "descript";
    public const string details = "details";
    public const string furloghed_at_employment_finish = "furloghed_at_employment_finish";
    public const string mem_code = "mem_code";
    public const string start_date = "start_date";
    public const string start_date_presentation = "start_date_presentation";
    public const string t = "t";
    public const string wtd_worker = "wtd_worker";
    public const string api_pass = "api_pass";
    public const string api_user = "api_user";
    public const string description = "description";
    public const string driver_name = "driver_name";
    public const string error = "error";
    public const string error_time = "error_time";
    public const string event_state = "event_state";
    public const string fw_build = "fw_build";
    public const string fw_version = "fw_version";
    public const string gps = "gps";
    public const string gptxt_counter = "gptxt_counter";
    public const string home_depot = "home_depot";
    public const string iccid = "iccid";
    /// <summary>
    /// None of the table or column values here is in ReservedWords, so IsReserved returns false for
    /// each of them.
    /// </summary>
    public const string id = "id";
    public const string in_error = "in_error";
    public const string insurer = "insurer";
    public const string inttel_id = "inttel_id";
    public const string kl30 = "kl30";
    public const string last_connected = "last_connected";
    public const string last_error = "last_error";
    public const string last_run = "last_run";
    public const string last_veh_sync = "last_veh_sync";
    public const string max_data_id = "max_data_id";
    public const string max_instance_id = "max_instance_id";
    public const string run_count_fail = "run_count_fail";
    public const string run_count_success = "run_count_success";
    public const string sdcard = "sdcard";
    public const string sdcard_cluster_size = "sdcard_cluster_size";
    public const string sdcard_label = "sdcard_label";
    public const string sdcard_serial = "sdcard_serial";
    public const string serial = "serial";
    public const string state = "state";
    public const string temperature = "temperature";
    public const string type = "type";
    public const string vbat = "vbat";
    public const string vehicle_type = "vehicle_type";
    public const string zone = "zone";
}
