/*
 * Reads the tg_vu_equipment_type lookup table, where each byte code maps to a description and an
 * optional card type. It can also write a batch of entries back as chunked multi-row INSERTs.
 * Instances are created only inside SelectList, through the private constructor. The nullable
 * card_type_enum text is mirrored into CardTypeEnum.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects;

[SqlName("tg_vu_equipment_type", false, true, false, false, false)]
public class TgVuEquipmentType
{
	[SqlName("code", true, true, false, false, false)]
	public byte Code
	{
		get;
		private set;
	}

	[SqlName("descript", false, true, false, false, false)]
	public string Descript
	{
		get;
		private set;
	}

	/// <summary>
	/// A null column value maps to a null CardTypeEnum and back, and any other text is parsed into
	/// ECardType.
	/// </summary>
	[SqlName("card_type_enum", false, true, false, false, false)]
	public string _cardTypeEnum
	{
		get
		{
			if (!CardTypeEnum.HasValue)
			{
				return null;
			}
			return CardTypeEnum.Value.GetEnumDescription();
		}
		set
		{
			if (value == null)
			{
				CardTypeEnum = null;
			}
			else
			{
				CardTypeEnum = (ECardType)(object)EnumExtension.Parse(typeof(ECardType), value);
			}
		}
	}

	public ECardType? CardTypeEnum
	{
		get;
		private set;
	}

	public override string ToString()
	{
		return $"[TgVuEquipmentType Code='{Code}' Descript='{Descript}' CardTypeEnum='{CardTypeEnum}' ]";
	}

	private TgVuEquipmentType(byte code, string descript, string cardTypeEnum)
	{
		Code = code;
		Descript = descript;
		_cardTypeEnum = cardTypeEnum;
	}

	public static TgVuEquipmentType Select(ISql sql, byte code)
	{
		// code is a byte, so it is appended as a plain number.
		string where = "code = " + code;
		List<TgVuEquipmentType> list = SelectList(sql, where);
		if (list.Count == 0)
		{
			return null;
		}
		return list[0];
	}

	public static List<TgVuEquipmentType> SelectList(ISql sql, string where = null)
	{
		List<TgVuEquipmentType> list = new List<TgVuEquipmentType>();
		string text = "SELECT code, descript, card_type_enum FROM tg_vu_equipment_type";
		if (!string.IsNullOrEmpty(where))
		{
			text = text + " WHERE " + where;
		}
		int num = 0;
		using IRtMySqlDataReader rtMySqlDataReader = sql.Exec(text);
		while (rtMySqlDataReader.Read())
		{
			num = 0;
			// The card type is read with the N variant, matching the null handling in
			// _cardTypeEnum.
			TgVuEquipmentType item = new TgVuEquipmentType(rtMySqlDataReader.GetByte(num++), rtMySqlDataReader.GetString(num++), rtMySqlDataReader.GetStringN(num++));
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Builds one INSERT from the first item's header and appends each item as a row, separating
	/// rows with commas. Once the text passes 1047552 characters, it is executed and cleared, so
	/// the next item opens a fresh INSERT, and whatever remains is sent at the end. An empty
	/// sequence sends nothing. Because Count() enumerates items once before the loop, items must be
	/// safe to enumerate twice.
	/// </summary>
	public static void BulkInsert(ISql sqlPar, IEnumerable<TgVuEquipmentType> items, bool includePrimaryKey = true)
	{
		if (items.Count() == 0)
		{
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		foreach (TgVuEquipmentType item in items)
		{
			if (stringBuilder.Length == 0)
			{
				stringBuilder.Append(SqlAtt.GetInsertHeader(item, includePrimaryKey));
			}
			else
			{
				stringBuilder.Append(", ");
			}
			stringBuilder.Append(SqlAtt.GetInsertRow(item, includePrimaryKey));
			if (stringBuilder.Length > 1047552)
			{
				sqlPar.ExecNon(stringBuilder);
				stringBuilder.Length = 0;
			}
		}
		if (stringBuilder.Length > 0)
		{
			sqlPar.ExecNon(stringBuilder);
		}
	}
}
