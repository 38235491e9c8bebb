/*
 * Converts wtd method names to byte codes and back. Several aliases share one code, and Int2String
 * returns a single name for each code. Values outside the tables are logged through LogUnhandled
 * and mapped to a fallback.
 */
using VelvoVex.Foundation.BaseException;
using System;

namespace VelvoVex.Core.DAO.Objects;

public static class WtdMethod
{
    /// <summary>
    /// Both "0" and the empty string map to 98, and any other unlisted text is logged and gives 99.
    /// </summary>
    public static byte String2Int(string method) => method switch
    {
        "mobile" => 0,
        "pda" => 1,
        "rrclock" => 2,
        "manual" => 3,
        "unknown" => 4,
        "soft" => 5,
        "cablink" => 6,
        "csv" => 7,
        "dotnet" => 8,
        "tacho" => 9,
        "tmgw" => 10,
        "net_cal" => 11,
        "dotnet_cal" => 11,
        "web_worker" => 12,
        "web_wrkr" => 12,
        "web_edit" => 13,
        "web_edit_day" => 13,
        "vt" => 14,
        "dc_man" => 15,
        "dc_auto" => 16,
        "web_fleet" => 17,
        "0" => 98,
        "" => 98,
        _ => LogUnhandled(method, (byte)99),
    };
    /// <summary>
    /// Aliases do not round-trip, so "dotnet_cal" becomes 11 and returns as "net_cal". Codes 99 and
    /// 4 both give "unknown".
    /// </summary>
    public static string Int2String(byte method) => method switch
    {
        0 => "mobile",
        1 => "pda",
        2 => "rrclock",
        3 => "manual",
        4 => "unknown",
        5 => "soft",
        6 => "cablink",
        7 => "csv",
        8 => "dotnet",
        9 => "tacho",
        10 => "tmgw",
        11 => "net_cal",
        12 => "web_wrkr",
        13 => "web_edit",
        14 => "vt",
        15 => "dc_man",
        16 => "dc_auto",
        17 => "web_fleet",
        98 => "",
        99 => "unknown",
        _ => LogUnhandled(method, "unknown")
    };

    /// <summary>
    /// Records the value with the current stack trace, then returns the supplied fallback.
    /// </summary>
    private static TResult LogUnhandled<TResult>(object value, TResult returnVal)
    {
        RTException.AddException("Unhandled wtd_new_times.method = '" + value + "'", Environment.StackTrace);
        return returnVal;
    }
}
