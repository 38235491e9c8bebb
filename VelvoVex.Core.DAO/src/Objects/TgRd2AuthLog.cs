/*
 * Writes rows to tg_rd2_auth_log for a given auth id, recording time, optional control option,
 * source and destination hosts, a payload and its type. Each public helper only prepares the
 * payload text and then calls Log. Comments and errors are format strings, exceptions use their
 * full ToString text, and raw bytes become hex. Log builds the INSERT by string concatenation and
 * runs it at once.
 */
using System;
using System.Collections.Concurrent;
using VelvoVex.Data.DataClients.Interface;
using Newtonsoft.Json;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlNameAttribute("tg_rd2_auth_log", false, true, false, false, false)]
    public class TgRd2AuthLog
    {
        #region Public Methods

        public static void LogComment(ISql sqlMain, System.DateTime t, int authId, byte? controlOption, ERd2LogHost source, ERd2LogHost dest, string format, params object[] args)
        {
            // string.Format throws FormatException if the format refers to more arguments than
            // args supplies.
            string payload = string.Format(format, args);
            Log(sqlMain, t, authId, controlOption, source, dest, payload, ERd2LogPayloadType.comment);
        }

        public static void LogError(ISql sqlMain, System.DateTime t, int authId, byte? controlOption, ERd2LogHost source, ERd2LogHost dest, string format, params object[] args)
        {
            string payload = string.Format(format, args);
            Log(sqlMain, t, authId, controlOption, source, dest, payload, ERd2LogPayloadType.error);
        }

        public static void LogError(ISql sqlMain, System.DateTime t, int authId, byte? controlOption, ERd2LogHost source, ERd2LogHost dest, Exception ex)
        {
            // Exception.ToString includes the type, the message and the stack trace, so the whole
            // text is logged as the payload.
            string payload = ex.ToString();
            Log(sqlMain, t, authId, controlOption, source, dest, payload, ERd2LogPayloadType.error);
        }

        public static void LogPayload(ISql sqlMain, System.DateTime t, int authId, byte? controlOption, ERd2LogHost source, ERd2LogHost dest, byte[] payload)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each byte becomes two uppercase hex digits with single spaces between them, so
            // {0x0A, 0xFF} logs as "0A FF". An empty array logs an empty string.
            foreach (byte item in payload)
            {
                if (sb.Length != 0)
                    sb.Append(" ");
                sb.AppendFormat("{0:X2}", item);
            }
            Log(sqlMain, t, authId, controlOption, source, dest, sb.ToString(), ERd2LogPayloadType.data);
        }

        public static void Log(ISql sqlMain, System.DateTime t, int authId, byte? controlOption, ERd2LogHost source, ERd2LogHost dest, string payload, ERd2LogPayloadType type)
        {
            // The time is formatted with milliseconds so that entries written within the same
            // second keep their order.
            string timeStr = t.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string sql = "INSERT INTO tg_rd2_auth_log (t, auth_id, control_option, source, dest, payload, payload_type) VALUES " +
                            "('" + timeStr + "'," + authId + "," + sqlMain.Esc(controlOption) + ",'" + source + "','" + dest + "'," + sqlMain.Esc(payload) + ",'" + type + "')";
            sqlMain.ExecNon(sql);
        }

        #endregion Public Methods
    }

}
