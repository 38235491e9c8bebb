/*
 * Reads rows of the tg_mem_state_audit table into immutable objects, each recording one insert,
 * update or delete of a member's state. SelectList builds the SELECT, reads each row by column
 * position and passes the raw values to the private constructor, and Select narrows that to one
 * id. Enum columns are stored as text, so each pairs an attribute-mapped string property with a
 * typed enum property, converting through the enum Description attributes.
 */
using MySqlConnector;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace VelvoVex.Core.DAO.Objects
{
    [SqlName("tg_mem_state_audit", ReadOnly: true)]
    public class TgMemStateAudit
    {
        #region properties
        [SqlName("id", PrimaryKey: true)]
        public ulong Id { get; private set; }

        [SqlName("t", ReadOnly: true)]
        public DateTime T { get; private set; }

        [SqlName("dml")]
        public string? _dml { get => Dml.GetEnumDescription(); set => Dml = (TgMemStateAudit.EDml)EnumExtension.Parse(typeof(TgMemStateAudit.EDml), value); }
        public EDml Dml { get; private set; }

        [SqlName("mem_code")]
        public int MemCode { get; private set; }

        [SqlName("comp_code")]
        public string? CompCode { get; private set; }

        [SqlName("tacho_mode")]
        public string? _tachoMode { get => TachoMode?.GetEnumDescription(); set { if (value == null) TachoMode = null; else TachoMode = (ETachoMode?)EnumExtension.Parse(typeof(ETachoMode), value); } }
        public ETachoMode? TachoMode { get; private set; }

        [SqlName("wtd_state")]
        public string? _wtdState { get => WtdState?.GetEnumDescription(); set { if (value == null) WtdState = null; else WtdState = (EWtdState?)EnumExtension.Parse(typeof(EWtdState), value); } }
        public EWtdState? WtdState { get; private set; }

        [SqlName("on_duty")]
        public bool OnDuty { get; private set; }

        [SqlName("source")]
        public string? _source { get => Source.GetEnumDescription(); set => Source = (EVTSource)EnumExtension.Parse(typeof(EVTSource), value); }
        public EVTSource Source { get; private set; }

        [SqlName("t_last_data")]
        public DateTime? TLastData { get; private set; }
        #endregion

        public enum EDml
        {
            [Description("insert")]
            insert,
            [Description("update")]
            update,
            [Description("delete")]
            delete,
        }

        [DebuggerStepThrough]
        public override string ToString()
        {
            // The audit timestamp T is not included in this text.
            return $"[TgMemStateAudit Id='{Id}' Dml='{Dml}' MemCode='{MemCode}' CompCode='{CompCode}' TachoMode='{TachoMode}' WtdState='{WtdState}' OnDuty='{OnDuty}' Source='{Source}' TLastData='{TLastData.MyDt()}' ]";
        }

        /// <summary>
        /// Enum values arrive as strings and are assigned through the underscore properties so that
        /// their setters do the parsing.
        /// </summary>
        private TgMemStateAudit(ulong id, DateTime t, string dml, int memCode, string? compCode, string? tachoMode, string? wtdState, bool onDuty, string source, DateTime? tLastData)
        {
            Id = id;
            T = t;
            _dml = dml;
            MemCode = memCode;
            CompCode = compCode;
            _tachoMode = tachoMode;
            _wtdState = wtdState;
            OnDuty = onDuty;
            _source = source;
            TLastData = tLastData;
        }

        #region SQL standard functions
        public static TgMemStateAudit? Select(ISql sqlPar, int id)
        {
            // The int id is formatted straight into the filter, e.g. 42 gives "id = 42".
            string where = $"id = {id}";
            List<TgMemStateAudit> _lst = SelectList(sqlPar, where);
            // No match gives null; if several rows came back, the first is returned.
            if (_lst.Count == 0)
                return null;

            return _lst[0];
        }

        public static List<TgMemStateAudit> SelectList(ISql sqlPar, string? where = null)
        {
            List<TgMemStateAudit> _lst = new List<TgMemStateAudit>();

            string SQL = "SELECT id, t, dml, mem_code, comp_code, tacho_mode, wtd_state, on_duty, source, t_last_data FROM tg_mem_state_audit";
            // A null or empty filter reads every row; any other text is appended as given after
            // WHERE.
            if (!string.IsNullOrEmpty(where)!)
                SQL += " WHERE " + where;

            int idx = 0;
            using (IRtMySqlDataReader reader = sqlPar.Exec(SQL))
            {
                while (reader.Read())
                {
                    // The index restarts for each row and must follow the SELECT column order,
                    // since every value is read by position.
                    idx = 0;
                    TgMemStateAudit _public = new TgMemStateAudit(reader.GetUInt64(idx++), reader.GetDateTime(idx++), reader.GetString(idx++), reader.GetInt32(idx++), reader.GetStringN(idx++), reader.GetStringN(idx++), reader.GetStringN(idx++), reader.GetBoolean(idx++), reader.GetString(idx++), reader.GetDateTimeN(idx++));
                    _lst.Add(_public);
                }
            }
            return _lst;
        }
        #endregion
    }
}
