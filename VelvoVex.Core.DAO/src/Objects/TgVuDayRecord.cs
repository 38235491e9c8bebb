/*
 * Maps rows of tg_vu_day_record to objects and back: SelectList reads stored rows into instances
 * through the private constructor, while callers create new records with the public constructor
 * and persist them with Insert or Update. RecordWriteState tracks whether an instance still has to
 * be written. It starts as require_insert for objects built in code and becomes clean after
 * loading, inserting or updating. LockState is the value code works with, and _lockState is its
 * text form for the lock_state column. CompareTo sorts records by vehicle, then by T.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("tg_vu_day_record", false, true, false, false, false)]
public class TgVuDayRecord : IComparable<TgVuDayRecord>
{
	/// <summary>
	/// The lock_state column holds text, and _lockState converts between that text and these
	/// members.
	/// </summary>
	public enum ELockState
	{
		[Description("unknown")]
		unknown = 0,
		[Description("locked")]
		locked = 1,
		[Description("visible")]
		visible = 2
	}

	[SqlName("rec_id", false, true, true, false, false)]
	public int RecId
	{
		get;
		private set;
	}

	[SqlName("veh_rtid", true, true, false, false, false)]
	public int VehRtid
	{
		get;
		private set;
	}

	[SqlName("t", true, true, false, false, false)]
	public DateTime T
	{
		get;
		private set;
	}

	[SqlName("odo", false, true, false, false, false)]
	public int? Odo
	{
		get;
		set;
	}

	[SqlName("tg_card_img", false, true, false, false, false)]
	public long? TgCardImg
	{
		get;
		set;
	}

	[SqlName("chargeable_and_visible", false, true, false, false, false)]
	public bool ChargeableAndVisible
	{
		get;
		set;
	}

	[SqlName("odo_delta", false, true, false, false, false)]
	public int? OdoDelta
	{
		get;
		set;
	}

	[SqlName("act_count_visible", false, true, false, false, false)]
	public int? ActCountVisible
	{
		get;
		set;
	}

	/// <summary>
	/// Column-facing text view of LockState: reading it renders the current enum value, and writing
	/// it parses the text and replaces LockState, so the two cannot disagree. The private
	/// constructor loads the database string through this setter.
	/// </summary>
	[SqlName("lock_state", false, true, false, false, false)]
	public string _lockState
	{
		get
		{
			return LockState.GetEnumDescription();
		}
		set
		{
			LockState = (ELockState)(object)EnumExtension.Parse(typeof(ELockState), value);
		}
	}

	public ELockState LockState
	{
		get;
		set;
	}

	[SqlName("generation", false, true, false, false, false)]
	public int Generation
	{
		get;
		set;
	}

	[SqlName("created", false, true, false, true, false)]
	public DateTime Created
	{
		get;
		private set;
	}

	/// <summary>
	/// Has no SqlName attribute, unlike the column properties. It is require_insert after the
	/// public constructor and clean after loading, Insert or Update.
	/// </summary>
	public ERecordWriteState RecordWriteState
	{
		get;
		set;
	}

	public override string ToString()
	{
		// Slots 9 and 10 start as null and are filled just below with the write state and the
		// generation, to match the {9} and {10} placeholders.
		object[] obj = new object[11]
		{
			RecId,
			VehRtid,
			T.MyDt(),
			Odo,
			TgCardImg,
			ChargeableAndVisible,
			OdoDelta,
			ActCountVisible,
			LockState,
			null,
			null
		};
		ERecordWriteState recordWriteState = RecordWriteState;
		obj[9] = recordWriteState;
		obj[10] = Generation;
		return string.Format("[TgVuDayRecord RecId='{0}' VehRtid='{1}' T='{2}' Odo='{3}' TgCardImg='{4}' ChargeableAndVisible='{5}' OdoDelta='{6}' ActCountVisible='{7}' LockState='{8}' WriteState='{9}' Generation='{10}']", obj);
	}

	/// <summary>
	/// Builds a record that is not yet stored: RecId and Created keep their defaults, and Insert
	/// later fills RecId from the generated key.
	/// </summary>
	public TgVuDayRecord(int vehRtid, DateTime t, int? odo, long? tgCardImg, bool chargeableAndVisible, int? odoDelta, int? actCountVisible, ELockState lockState, int generation)
	{
		VehRtid = vehRtid;
		T = t;
		Odo = odo;
		TgCardImg = tgCardImg;
		ChargeableAndVisible = chargeableAndVisible;
		OdoDelta = odoDelta;
		ActCountVisible = actCountVisible;
		LockState = lockState;
		RecordWriteState = ERecordWriteState.require_insert;
		Generation = generation;
	}

	/// <summary>
	/// Called only by SelectList, with parameters in SELECT column order. The state is clean
	/// because the values came straight from the table.
	/// </summary>
	private TgVuDayRecord(int recId, int vehRtid, DateTime t, int? odo, long? tgCardImg, bool chargeableAndVisible, int? odoDelta, int? actCountVisible, string lockState, int generation, DateTime created)
	{
		RecId = recId;
		VehRtid = vehRtid;
		T = t;
		Odo = odo;
		TgCardImg = tgCardImg;
		ChargeableAndVisible = chargeableAndVisible;
		OdoDelta = odoDelta;
		ActCountVisible = actCountVisible;
		_lockState = lockState;
		Generation = generation;
		Created = created;
		RecordWriteState = ERecordWriteState.clean;
	}

	public string Update(ISql sql)
	{
		string updateQuery = SqlAtt.GetUpdateQuery(this);
		sql.ExecNon(updateQuery);
		// Marked clean only after ExecNon returns, so if the statement throws, the object keeps
		// its earlier state.
		RecordWriteState = ERecordWriteState.clean;
		return updateQuery;
	}

	public string Insert(ISql sql)
	{
		// RecId is read from the connection's LastInsertID right after ExecNon, so no other insert
		// may run on the same ISql in between.
		string insertQuery = SqlAtt.GetInsertQuery(this, true);
		sql.ExecNon(insertQuery);
		RecId = (int)sql.LastInsertID;
		RecordWriteState = ERecordWriteState.clean;
		return insertQuery;
	}

	public static TgVuDayRecord Select(ISql sql, int recId, int vehRtid, DateTime t)
	{
		// Requires all three of rec_id, veh_rtid and t to match. Returns null when no row matches
		// and otherwise the first row.
		string where = "rec_id = " + sql.Esc(recId) + " AND veh_rtid = " + sql.Esc(vehRtid) + " AND t = " + sql.Esc(t);
		List<TgVuDayRecord> list = SelectList(sql, where);
		if (list.Count == 0)
		{
			return null;
		}
		return list[0];
	}

	public static List<TgVuDayRecord> SelectList(ISql sql, string where = null)
	{
		List<TgVuDayRecord> list = new List<TgVuDayRecord>();
		string text = "SELECT rec_id, veh_rtid, t, odo, tg_card_img, chargeable_and_visible, odo_delta, act_count_visible, lock_state, generation, created FROM tg_vu_day_record";
		if (!string.IsNullOrEmpty(where))
		{
			text = text + " WHERE " + where;
		}
		int num = 0;
		using IRtMySqlDataReader rtMySqlDataReader = sql.Exec(text);
		while (rtMySqlDataReader.Read())
		{
			num = 0;
			// Columns are read by position, so this call order must stay in step with the SELECT
			// list and the private constructor's parameters. num restarts at 0 for each row.
			TgVuDayRecord item = new TgVuDayRecord(rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetDateTime(num++), rtMySqlDataReader.GetInt32N(num++), rtMySqlDataReader.GetInt64N(num++), rtMySqlDataReader.GetBoolean(num++), rtMySqlDataReader.GetInt32N(num++), rtMySqlDataReader.GetInt32N(num++), rtMySqlDataReader.GetString(num++), rtMySqlDataReader.GetInt32(num++), rtMySqlDataReader.GetDateTime(num++));
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Orders by VehRtid first and then by T. other must not be null, because its properties are
	/// read directly.
	/// </summary>
	public int CompareTo(TgVuDayRecord other)
	{
		if (VehRtid != other.VehRtid)
		{
			return VehRtid.CompareTo(other.VehRtid);
		}
		return T.CompareTo(other.T);
	}
}
