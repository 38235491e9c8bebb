/*
 * Maps rows of the dcrs3_ledger_inf table to objects and back. Each mapped property carries a
 * SqlName column; enum columns are stored as text through string-typed shadow properties, and flag
 * enums are stored as raw uint bits. Reads go through SelectList, which fills the private
 * constructor in SELECT column order; Select narrows that to one id. Writes use queries built by
 * SqlAtt from the current property values: Insert and Update for one row, and BulkInsert for many
 * rows in packet-sized batches. CompareTo orders rows by ProfileId, MemCode, TInf and then
 * InfCode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The class-level SqlName gives the table name used by the SqlAtt query builders. Row reads do
    /// not use the attributes: SelectList's SELECT list and the private constructor's parameters
    /// must stay in the same order.
    /// </summary>
    [SqlName("dcrs3_ledger_inf")]
    public class Dcrs3LedgerInf : IDbCrud, IComparable<Dcrs3LedgerInf>
    {
        /// <summary>
        /// Id stays 0 on objects built with the public constructor until Insert sets it from the
        /// generated key.
        /// </summary>
        [SqlName("id", true)]
        public int Id { get; private set; }

        [SqlName("profile_id")]
        public int ProfileId { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("t_inf")]
        public DateTime TInf { get; private set; }

        /// <summary>
        /// Formats only the four key fields. TInf goes through MyDt here instead of the default
        /// DateTime formatting.
        /// </summary>
        public string ToString_PrimaryKey()
        {
            return string.Format("[PK Id='{0}' ProfileId='{1}' MemCode='{2}' TInf='{3}']",
                                 this.Id, this.ProfileId, this.MemCode, this.TInf.MyDt());
        }

        /// <summary>
        /// Shadow of ActionPolicy that carries the column mapping. The getter writes the enum's
        /// description text and the setter parses text back. A round trip works only if
        /// EnumExtension.Parse accepts the text that GetEnumDescription produces.
        /// </summary>
        [SqlName("action_policy")]
        public string _actionPolicy
        {
            get
            {
                return ActionPolicy.GetEnumDescription();
            }
            set
            {
                this.ActionPolicy = (EDcrs3ActionPolicy)EnumExtension.Parse(typeof(EDcrs3ActionPolicy), value);
            }
        }

        /// <summary>
        /// Typed view of the action_policy column. Unlike InfType, it is publicly settable, so it
        /// can change before an Update.
        /// </summary>
        public EDcrs3ActionPolicy ActionPolicy { get; set; }

        /// <summary>
        /// Same text mapping as _actionPolicy. The column is read with GetString, so a NULL value
        /// is not expected here.
        /// </summary>
        [SqlName("inf_type")]
        public string _infType
        {
            get
            {
                return InfType.GetEnumDescription();
            }
            set
            {
                this.InfType = (EInfringType)EnumExtension.Parse(typeof(EInfringType), value);
            }
        }

        public EInfringType InfType { get; private set; }

        [SqlName("inf_id")]
        public int? InfId { get; private set; }

        [SqlName("inf_code")]
        public string InfCode { get; private set; }

        [SqlName("inf_audit_id")]
        public int? InfAuditId { get; set; }

        /// <summary>
        /// For this nullable enum, null passes through both directions without calling Parse or
        /// GetEnumDescription, so a NULL column becomes a null InfUnforeseen instead of a parse.
        /// </summary>
        [SqlName("inf_unforeseen")]
        public string _infUnforeseen
        {
            get
            {
                if (InfUnforeseen == null)
                    return null;
                return InfUnforeseen.GetEnumDescription();
            }
            set
            {
                if (value == null)
                {
                    this.InfUnforeseen = null;
                    return;
                }

                this.InfUnforeseen = (EUnforeseen)EnumExtension.Parse(typeof(EUnforeseen), value);
            }
        }

        public EUnforeseen? InfUnforeseen { get; private set; }

        [SqlName("inf_unforeseen_id")]
        public int? InfUnforeseenId { get; private set; }

        [SqlName("inf_gfp_band")]
        public int? InfGfpBand { get; private set; }

        [SqlName("inf_points_inf")]
        public decimal? InfPointsInf { get; set; }

        [SqlName("inf_points_gfp")]
        public decimal? InfPointsGfp { get; set; }

        [SqlName("inf_points_use")]
        public decimal? InfPointsUse { get; set; }

        [SqlName("inf_points_written_off")]
        public decimal? InfPointsWrittenOff { get; set; }

        [SqlName("user_edit_id")]
        public int? UserEditId { get; set; }

        /// <summary>
        /// Same null-passing text mapping as _infUnforeseen, applied to the nullable UserAction.
        /// </summary>
        [SqlName("user_action")]
        public string _userAction
        {
            get
            {
                if (UserAction == null)
                    return null;
                return UserAction.GetEnumDescription();
            }
            set
            {
                if (value == null)
                {
                    this.UserAction = null;
                    return;
                }

                this.UserAction = (EUserAction)EnumExtension.Parse(typeof(EUserAction), value);
            }
        }

        public EUserAction? UserAction { get; set; }

        [SqlName("user_set_points")]
        public decimal? UserSetPoints { get; set; }

        [SqlName("user_add_points")]
        public decimal? UserAddPoints { get; set; }

        [SqlName("user_change_level")]
        public decimal? UserChangeLevel { get; set; }

        /// <summary>
        /// Stores the flag set as raw bits. Both casts are unchecked, so any bit pattern, including
        /// bits that no defined member names, survives a read and write unchanged.
        /// </summary>
        [SqlName("flags_not_used")]
        public uint _flagsNotUsed
        {
            get
            {
                return (uint)this.FlagsNotUsed;
            }
            set
            {
                this.FlagsNotUsed = (EFlagsNotUsed)value;
            }
        }

        public EFlagsNotUsed FlagsNotUsed { get; set; }

        /// <summary>
        /// Same raw-bits mapping as _flagsNotUsed, for the flags_is_used column.
        /// </summary>
        [SqlName("flags_is_used")]
        public uint _flagsIsUsed
        {
            get
            {
                return (uint)this.FlagsIsUsed;
            }
            set
            {
                this.FlagsIsUsed = (EFlagsIsUsed)value;
            }
        }

        public EFlagsIsUsed FlagsIsUsed { get; set; }

        /// <summary>
        /// Same raw-bits mapping, for flags_info. This column is last in the SELECT list and last
        /// in the private constructor.
        /// </summary>
        [SqlName("flags_info")]
        public uint _flagsInfo
        {
            get
            {
                return (uint)this.FlagsInfo;
            }
            set
            {
                this.FlagsInfo = (EFlagsInfo)value;
            }
        }

        public EFlagsInfo FlagsInfo { get; set; }

        /// <summary>
        /// This column is non-nullable, like action_policy. Every value read from it goes through
        /// Parse, with no null branch.
        /// </summary>
        [SqlName("used_in_level_change")]
        public string _usedInLevelChange
        {
            get
            {
                return UsedInLevelChange.GetEnumDescription();
            }
            set
            {
                this.UsedInLevelChange = (EUsedInLevelChange)EnumExtension.Parse(typeof(EUsedInLevelChange), value);
            }
        }

        public EUsedInLevelChange UsedInLevelChange { get; set; }

        /// <summary>
        /// Unlike the other point columns, this one is a plain decimal and is read with GetDecimal,
        /// so a row cannot carry a NULL here.
        /// </summary>
        [SqlName("inf_points_pending")]
        public decimal InfPointsPending { get; set; }

        [SqlName("inf_site")]
        public int InfSite { get; private set; }

        [SqlName("ignore_by_ledger_edit")]
        public int? IgnoreByLedgerEdit { get; set; }

        [SqlName("level_target")]
        public decimal? LevelTarget { get; set; }

        [SqlName("level_locked_procedure_item_audit_ids")]
        public string LevelLockedProcedureItemAuditIds { get; set; }

        /// <summary>
        /// Set only by the private constructor, that is, when a row is read or cloned. New objects
        /// keep default(DateTime), and Insert does not refresh it.
        /// </summary>
        [SqlName("created", false, true, false, true)]
        public DateTime Created { get; private set; }

        /// <summary>
        /// Lists every mapped field except Created. Placeholders 0 to 29 follow the argument order,
        /// and FlagsInfo is last at index 29.
        /// </summary>
        [DebuggerStepThrough]
        public override string ToString()
        {
            return string.Format("[Dcrs3LedgerInf Id='{0}' ProfileId='{1}' MemCode='{2}' TInf='{3}' ActionPolicy='{4}' InfType='{5}' InfId='{6}' InfCode='{7}' InfAuditId='{8}' InfUnforeseen='{9}' InfUnforeseenId='{10}' InfGfpBand='{11}' InfPointsInf='{12}' InfPointsGfp='{13}' InfPointsUse='{14}' InfPointsWrittenOff='{15}' UserEditId='{16}' UserAction='{17}' UserSetPoints='{18}' UserAddPoints='{19}' UserChangeLevel='{20}' FlagsNotUsed='{21}' FlagsIsUsed='{22}' UsedInLevelChange='{23}' InfPointsPending='{24}' InfSite='{25}' IgnoreByLedgerEdit='{26}' LevelTarget='{27}' LevelLockedProcedureItemAuditIds='{28}' FlagsInfo='{29}']",
                                 this.Id, this.ProfileId, this.MemCode, this.TInf.MyDt(), this.ActionPolicy, this.InfType, this.InfId, this.InfCode, this.InfAuditId, this.InfUnforeseen, this.InfUnforeseenId, this.InfGfpBand, this.InfPointsInf, this.InfPointsGfp, this.InfPointsUse, this.InfPointsWrittenOff, this.UserEditId, this.UserAction, this.UserSetPoints, this.UserAddPoints, this.UserChangeLevel, this.FlagsNotUsed, this.FlagsIsUsed, this.UsedInLevelChange, this.InfPointsPending, this.InfSite, this.IgnoreByLedgerEdit, this.LevelTarget, this.LevelLockedProcedureItemAuditIds, this.FlagsInfo);
        }

        /// <summary>
        /// Copies through the private constructor using the string and uint shadow forms. Enum
        /// values therefore make the description/Parse round trip again. Id and Created are copied,
        /// so the clone refers to the same row.
        /// </summary>
        public Dcrs3LedgerInf Clone()
        {
            return new Dcrs3LedgerInf(this.Id, this.ProfileId, this.MemCode, this.TInf, this._actionPolicy, this._infType, this.InfId, this.InfCode, this.InfAuditId, this._infUnforeseen, this.InfUnforeseenId, this.InfGfpBand, this.InfPointsInf, this.InfPointsGfp, this.InfPointsUse, this.InfPointsWrittenOff, this.UserEditId, this._userAction, this.UserSetPoints, this.UserAddPoints, this.UserChangeLevel, this._flagsNotUsed, this._flagsIsUsed, this._usedInLevelChange, this.InfPointsPending, this.InfSite, this.IgnoreByLedgerEdit, this.LevelTarget, this.LevelLockedProcedureItemAuditIds, this.Created, this._flagsInfo);
        }

        /// <summary>
        /// Builds a new, unsaved row from typed values. Id and Created are left at their defaults
        /// for Insert or the database to fill.
        /// </summary>
        [DebuggerStepThrough]
        public Dcrs3LedgerInf(int profileId, int memCode, DateTime tInf, EDcrs3ActionPolicy actionPolicy, EInfringType infType, int? infId, string infCode, int? infAuditId, EUnforeseen? infUnforeseen, int? infUnforeseenId, int? infGfpBand, decimal? infPointsInf, decimal? infPointsGfp, decimal? infPointsUse, decimal? infPointsWrittenOff, int? userEditId, EUserAction? userAction, decimal? userSetPoints, decimal? userAddPoints, decimal? userChangeLevel, EFlagsNotUsed flagsNotUsed, EFlagsIsUsed flagsIsUsed, EUsedInLevelChange usedInLevelChange, decimal infPointsPending, int infSite, int? ignoreByLedgerEdit, decimal? levelTarget, string levelLockedProcedureItemAuditIds, EFlagsInfo flagsInfo)
        {
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.TInf = tInf;
            this.ActionPolicy = actionPolicy;
            this.InfType = infType;
            this.InfId = infId;
            this.InfCode = infCode;
            this.InfAuditId = infAuditId;
            this.InfUnforeseen = infUnforeseen;
            this.InfUnforeseenId = infUnforeseenId;
            this.InfGfpBand = infGfpBand;
            this.InfPointsInf = infPointsInf;
            this.InfPointsGfp = infPointsGfp;
            this.InfPointsUse = infPointsUse;
            this.InfPointsWrittenOff = infPointsWrittenOff;
            this.UserEditId = userEditId;
            this.UserAction = userAction;
            this.UserSetPoints = userSetPoints;
            this.UserAddPoints = userAddPoints;
            this.UserChangeLevel = userChangeLevel;
            this.FlagsNotUsed = flagsNotUsed;
            this.FlagsIsUsed = flagsIsUsed;
            this.UsedInLevelChange = usedInLevelChange;
            this.InfPointsPending = infPointsPending;
            this.InfSite = infSite;
            this.IgnoreByLedgerEdit = ignoreByLedgerEdit;
            this.LevelTarget = levelTarget;
            this.LevelLockedProcedureItemAuditIds = levelLockedProcedureItemAuditIds;
            this.FlagsInfo = flagsInfo;
        }

        /// <summary>
        /// Takes values in column form (enum text and flag uints) and assigns them through the
        /// shadow properties, which do the conversion. The parameter order matches the SELECT list
        /// in SelectList.
        /// </summary>
        [DebuggerStepThrough]
        private Dcrs3LedgerInf(int id, int profileId, int memCode, DateTime tInf, string actionPolicy, string infType, int? infId, string infCode, int? infAuditId, string infUnforeseen, int? infUnforeseenId, int? infGfpBand, decimal? infPointsInf, decimal? infPointsGfp, decimal? infPointsUse, decimal? infPointsWrittenOff, int? userEditId, string userAction, decimal? userSetPoints, decimal? userAddPoints, decimal? userChangeLevel, uint flagsNotUsed, uint flagsIsUsed, string usedInLevelChange, decimal infPointsPending, int infSite, int? ignoreByLedgerEdit, decimal? levelTarget, string levelLockedProcedureItemAuditIds, DateTime created, uint flagsInfo)
        {
            this.Id = id;
            this.ProfileId = profileId;
            this.MemCode = memCode;
            this.TInf = tInf;
            this._actionPolicy = actionPolicy;
            this._infType = infType;
            this.InfId = infId;
            this.InfCode = infCode;
            this.InfAuditId = infAuditId;
            this._infUnforeseen = infUnforeseen;
            this.InfUnforeseenId = infUnforeseenId;
            this.InfGfpBand = infGfpBand;
            this.InfPointsInf = infPointsInf;
            this.InfPointsGfp = infPointsGfp;
            this.InfPointsUse = infPointsUse;
            this.InfPointsWrittenOff = infPointsWrittenOff;
            this.UserEditId = userEditId;
            this._userAction = userAction;
            this.UserSetPoints = userSetPoints;
            this.UserAddPoints = userAddPoints;
            this.UserChangeLevel = userChangeLevel;
            this._flagsNotUsed = flagsNotUsed;
            this._flagsIsUsed = flagsIsUsed;
            this._usedInLevelChange = usedInLevelChange;
            this.InfPointsPending = infPointsPending;
            this.InfSite = infSite;
            this.IgnoreByLedgerEdit = ignoreByLedgerEdit;
            this.LevelTarget = levelTarget;
            this.LevelLockedProcedureItemAuditIds = levelLockedProcedureItemAuditIds;
            this.Created = created;
            this._flagsInfo = flagsInfo;
        }

        /// <summary>
        /// Builds the UPDATE from the current property values, runs it on the given connection, and
        /// returns the SQL text that was executed.
        /// </summary>
        [DebuggerStepThrough]
        public string Update(ISql sql)
        {
            string query = SqlAtt.GetUpdateQuery(this);

            sql.ExecNon(query);
            return query;
        }

        /// <summary>
        /// Runs the INSERT and then returns its SQL text.
        /// </summary>
        [DebuggerStepThrough]
        public string Insert(ISql sql)
        {
            string query = SqlAtt.GetInsertQuery(this);

            sql.ExecNon(query);

            // Reads LastInsertID from the same ISql right after the insert, so no other insert may
            // run on that connection in between. The value is narrowed to int.
            this.Id = (int)sql.LastInsertID;
            return query;
        }

        /// <summary>
        /// Escapes the id through sql.Esc before building the filter. Returns the first matching
        /// row, or null when no row matches.
        /// </summary>
        [DebuggerStepThrough]
        public static Dcrs3LedgerInf Select(ISql sql, int id)
        {
            string where = "id = " + sql.Esc(id);

            List<Dcrs3LedgerInf> l = SelectList(sql, where);
            if (l.Count == 0)
            {
                return null;
            }
            else
            {
                return l[0];
            }
        }

        /// <summary>
        /// The where text is appended verbatim after WHERE, so callers must escape any values they
        /// put in it, as Select does. A null or empty filter returns every row in the table.
        /// </summary>
        [DebuggerStepThrough]
        public static List<Dcrs3LedgerInf> SelectList(ISql sql, string where = null)
        {
            List<Dcrs3LedgerInf> retVal = new List<Dcrs3LedgerInf>();

            string query = "SELECT id, profile_id, mem_code, t_inf, action_policy, inf_type, inf_id, inf_code, inf_audit_id, inf_unforeseen, inf_unforeseen_id, inf_gfp_band, inf_points_inf, inf_points_gfp, inf_points_use, inf_points_written_off, user_edit_id, user_action, user_set_points, user_add_points, user_change_level, flags_not_used, flags_is_used, used_in_level_change, inf_points_pending, inf_site, ignore_by_ledger_edit, level_target, level_locked_procedure_item_audit_ids, created, flags_info FROM dcrs3_ledger_inf";
            if (!string.IsNullOrEmpty(where))
            {
                query += " WHERE " + where;
            }

            // Reset at the start of each row and incremented once per read, so each reader call
            // takes the next SELECT column. For example, id is 0, t_inf is 3, created is 29 and
            // flags_info is 30. A new column must be added at the same position in the SELECT, in
            // this call chain and in the private constructor.
            int ordinal = 0;

            using (IRtMySqlDataReader reader = sql.Exec(query))
            {
                while (reader.Read())
                {
                    ordinal = 0;
                    // The N-suffixed getters are used for nullable columns. The plain getters are
                    // used where the constructor parameter is non-nullable or a NULL is not
                    // expected.
                    Dcrs3LedgerInf item = new Dcrs3LedgerInf(reader.GetInt32(ordinal++)
                                                             , reader.GetInt32(ordinal++)
                                                             , reader.GetInt32(ordinal++)
                                                             , reader.GetDateTime(ordinal++)
                    , reader.GetString(ordinal++)
                    , reader.GetString(ordinal++)
                    , reader.GetInt32N(ordinal++)
                    , reader.GetStringN(ordinal++)
                    , reader.GetInt32N(ordinal++)
                    , reader.GetStringN(ordinal++)
                    , reader.GetInt32N(ordinal++)
                    , reader.GetInt32N(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetInt32N(ordinal++)
                    , reader.GetStringN(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetUInt32(ordinal++)
                    , reader.GetUInt32(ordinal++)
                    , reader.GetString(ordinal++)
                    , reader.GetDecimal(ordinal++)
                    , reader.GetInt32(ordinal++)
                    , reader.GetInt32N(ordinal++)
                    , reader.GetDecimalN(ordinal++)
                    , reader.GetString(ordinal++)
                    , reader.GetDateTime(ordinal++)
                    , reader.GetUInt32(ordinal++)
                    );
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Compares by ProfileId, then MemCode, then TInf, then InfCode. Id is not compared, so
        /// distinct rows that share these four values compare as equal. For example, (5, 2, …)
        /// sorts before (5, 3, …) on MemCode alone. other must be non-null, because its ProfileId
        /// is read immediately.
        /// </summary>
        public int CompareTo(Dcrs3LedgerInf other)
        {
            int retVal = this.ProfileId.CompareTo(other.ProfileId);
            if (retVal != 0)
                return retVal;
            retVal = this.MemCode.CompareTo(other.MemCode);
            if (retVal != 0)
                return retVal;
            retVal = this.TInf.CompareTo(other.TInf);
            if (retVal != 0)
                return retVal;
            // string.Compare sorts a null InfCode before any non-null one and uses the current
            // culture.
            retVal = string.Compare(this.InfCode, other.InfCode);
            if (retVal != 0)
                return retVal;
            return retVal;
        }

        /// <summary>
        /// An empty sequence returns without touching the database. Ids of inserted rows are not
        /// read back, unlike in Insert. includePrimaryKey is passed to both the header and the row
        /// builders.
        /// </summary>
        [DebuggerStepThrough]
        public static void BulkInsert(ISql sqlPar, IEnumerable<Dcrs3LedgerInf> items, bool includePrimaryKey = false)
        {
            // Count() enumerates items once before the main loop, so a lazily produced sequence is
            // evaluated twice.
            if (items.Count() == 0)
                return;

            StringBuilder sql = new StringBuilder();
                        foreach (var itemEn in items)
            {
                Dcrs3LedgerInf item = itemEn as Dcrs3LedgerInf;
                // An empty buffer means a new statement is starting, either the first item or the
                // first one after a flush, so the INSERT header is written before the row.
                // Otherwise a comma joins the row to the previous values.
                if (sql.Length == 0)
                {
                    sql.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
                }
                else
                {
                    sql.Append(", ");
                }

                sql.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
                                // The size check runs after each row is appended, so a batch can
                                // pass maxPacketSize minus 1024 by up to one row's length. The
                                // 1024 margin absorbs that overshoot.
                                if (sql.Length > SqlAtt.maxPacketSize - 1024)
                {
                    sqlPar.ExecNon(sql);
                    // Clearing the buffer makes the next item see Length 0 and start a fresh
                    // header.
                    sql.Length = 0;
                }
            }

            // Flushes the rows left over after the last full batch. It is skipped when the final
            // row triggered a flush inside the loop.
            if (sql.Length > 0)
            {
                sqlPar.ExecNon(sql);
            }
        }
    }
}
