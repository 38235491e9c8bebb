/*
 * Adds nested enums and a static bulk insert to the partial FlState class. Each enum member has an
 * explicit number and a Description attribute, and the Description text sometimes differs from the
 * member name, as with oneTime and "one_time". BulkInsert turns a sequence of FlState objects into
 * one or more multi-row INSERT statements and runs each through ISql.ExecNon. The header and row
 * text come from SqlAtt, and batches are split so that a buffered statement does not grow far past
 * SqlAtt.maxPacketSize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;

using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    public partial class FlState : IDbCrud
    {
        #region Inner Types

        /// <summary>
        /// The numbers are set explicitly, so reordering members does not change the stored values.
        /// Keep the Description texts distinct within an enum, because they are a second way to
        /// name each member.
        /// </summary>
        public enum EBatteryType
        {
            [Description("none")]
            none = 0,
            [Description("rechargable")]
            rechargable = 1,
            [Description("one_time")]
            oneTime = 2
        }

        public enum ECnfAutoRequest
        {
            [Description("no")]
            no = 0,
            [Description("yes_new")]
            yesNew = 1,
            [Description("yes_done")]
            yesDone = 2
        }

        public enum EEntityType
        {
            [Description("driven")]
            driven = 0,
            [Description("trailer")]
            trailer = 1,
            [Description("member")]
            member = 2
        }

        public enum EMdGpsArielFault
        {
            [Description("good")]
            good = 0,
            [Description("short")]
            @short = 1,
            [Description("open")]
            open = 2
        }

        public enum EMdTFrom
        {
            [Description("gps")]
            gps = 0,
            [Description("server")]
            server = 1
        }

        /// <summary>
        /// EMsCard1Mode and EMsCard2Mode have the same members and numbers but are different types.
        /// Moving a value from one to the other needs an explicit cast, and the same applies to the
        /// Null and TimeState pairs below.
        /// </summary>
        public enum EMsCard1Mode
        {
            [Description("w")]
            w = 0,
            [Description("r")]
            r = 1,
            [Description("d")]
            d = 2,
            [Description("a")]
            a = 3
        }

        public enum EMsCard1Null
        {
            [Description("not_null")]
            notNull = 0,
            [Description("unsupported_device")]
            unsupportedDevice = 1,
            [Description("no_k_line")]
            noKLine = 2,
            [Description("card_not_inserted")]
            cardNotInserted = 3,
            [Description("driver_unknown")]
            driverUnknown = 4
        }

        public enum EMsCard2Mode
        {
            [Description("w")]
            w = 0,
            [Description("r")]
            r = 1,
            [Description("d")]
            d = 2,
            [Description("a")]
            a = 3
        }

        public enum EMsCard2Null
        {
            [Description("not_null")]
            notNull = 0,
            [Description("unsupported_device")]
            unsupportedDevice = 1,
            [Description("no_k_line")]
            noKLine = 2,
            [Description("card_not_inserted")]
            cardNotInserted = 3,
            [Description("driver_unknown")]
            driverUnknown = 4
        }

        /// <summary>
        /// The numbers rise from 0 to 6 in declaration order, so numeric comparisons between
        /// members follow the order listed here.
        /// </summary>
        public enum EMsTimeState1
        {
            [Description("normal")]
            Statenormal = 0,
            [Description("15m_before_430h")]
            State15mBefore430h = 1,
            [Description("430h")]
            State430h = 2,
            [Description("15m_before_900h")]
            State15mBefore900h = 3,
            [Description("900h")]
            State900h = 4,
            [Description("15m_before_xxxh")]
            State15mBeforeXxxh = 5,
            [Description("xxxh")]
            Statexxxh = 6
        }

        public enum EMsTimeState2
        {
            [Description("normal")]
            Statenormal = 0,
            [Description("15m_before_430h")]
            State15mBefore430h = 1,
            [Description("430h")]
            State430h = 2,
            [Description("15m_before_900h")]
            State15mBefore900h = 3,
            [Description("900h")]
            State900h = 4,
            [Description("15m_before_xxxh")]
            State15mBeforeXxxh = 5,
            [Description("xxxh")]
            Statexxxh = 6
        }

        public enum EMtMessageType
        {
            [Description("T")]
            T = 0,
            [Description("U")]
            U = 1
        }

        public enum EMtSource
        {
            [Description("sdi1")]
            sdi1 = 0,
            [Description("sdi2")]
            sdi2 = 1,
            [Description("fc01")]
            fc01 = 2
        }

        public enum EMwCurrentMode
        {
            [Description("rest")]
            rest = 0,
            [Description("poa")]
            poa = 1,
            [Description("work")]
            work = 2,
            [Description("drive")]
            drive = 3
        }

        public enum ETagStatePending
        {
            [Description("trip")]
            trip = 0,
            [Description("timeout")]
            timeout = 1,
            [Description("next_valid")]
            nextValid = 2,
            [Description("not")]
            not = 3
        }

        public enum ETagStatePendingTrip
        {
            [Description("wait_primed")]
            waitPrimed = 0,
            [Description("wait_next")]
            waitNext = 1,
            [Description("found_trip")]
            foundTrip = 2,
            [Description("not")]
            not = 3
        }
        #endregion

        #region bulk_insert
        /// <summary>
        /// Writes all items using as few INSERT statements as the size limit allows.
        /// includePrimaryKey and insertOption are passed unchanged to SqlAtt for every header and
        /// row, so every batch has the same column list and verb.
        /// </summary>
        public static void BulkInsert(ISql sql, IEnumerable<FlState> items, bool includePrimaryKey = true, SqlAtt.EInsertOption insertOption = SqlAtt.EInsertOption.insert)
        {
            // A null or empty sequence returns before anything is sent to sql. Count() walks the
            // sequence once here, and the foreach below walks it again.
            if (items == null || items.Count() == 0)
            {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (var item in items)
            {
                // An empty buffer marks the start of a batch, so the first item after each flush
                // writes a new INSERT header. Every later item in the same batch only adds a comma
                // separator before its row.
                if (sb.Length == 0)
                {
                    sb.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey, insertOption));
                }
                else
                {
                    sb.Append(", ");
                }
                sb.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                // The size check runs after a row is appended, so a batch can pass the threshold
                // by up to one row. For example, with a limit L and rows of 600 characters, the
                // flush happens on the first row that takes the length past L - 1024.
                if (sb.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sql.ExecNon(sb);
                    // Clearing the buffer is what makes the next item start a new header. Without
                    // it, later rows would be joined onto a statement that has already been
                    // executed.
                    sb.Length = 0;
                }
            }
            // This sends the rows added since the last flush. It is skipped when the final row
            // happened to trigger a flush inside the loop.
            if (sb.Length > 0)
            {
                sql.ExecNon(sb);
            }
        }
        #endregion
    }
}
