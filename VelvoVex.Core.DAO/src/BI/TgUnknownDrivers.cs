/*
 * Collects driver names keyed by short card number, tidying the names when an entry is created. It
 * writes them to two databases and skips the write wherever the stored names already match.
 */
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.Lib;
using VelvoVex.Foundation.BaseException;
using System;
using System.Collections.Generic;
using System.Text;

namespace VelvoVex.Core.DAO.BI
{
	public class TgUnknownDrivers
	{
		public TgUnknownDrivers(string cardNoShort, string cName, string sName)
		{
			CardNoShort = cardNoShort;
			CName = GetNiceName(cName);
			SName = GetNiceName(sName);
		}

		public override string ToString()
		{
			return string.Format("[TgUnknownDrivers Card='{0}' CName='{1}' SName='{2}']", CardNoShort, CName, SName);
		}

		// Make it read nicely!
		public static string GetNiceName(string name)
		{
			// Trims, drops '?' and control characters, uppercases the first kept character and
			// each one after a space, and lowercases the rest. For example, " jOHN?  smith "
			// becomes "John  Smith" with both inner spaces kept.
			string res = string.Empty;
			bool upper = true;

			string t = name.Trim();
			for (int i = 0; i < t.Length; i++)
			{
				char c = t[i];

				if (c != '?' && c >= ' ')
				{
					if (upper)
					{
						res += c.ToString().ToUpper();
						upper = false;
					}
					else
					{
						res += c.ToString().ToLower();
					}
					if (c.ToString() == " ")
					{
						upper = true;
					}
				}
			}
			return res;
		}
		public string CardNoShort { get; private set; }
		public string CName { get; set; }
		public string SName { get; set; }
	}

	public class TgUnknownDriversCollection
	{
		public void Add(string cardNoShort, string cName, string sName)
		{
			// An existing entry keeps its object and takes the names as passed. Only a new entry
			// goes through the constructor's GetNiceName.
			if (_driverItems.ContainsKey(cardNoShort))
			{
				TgUnknownDrivers m = _driverItems[cardNoShort];
				m.CName = cName;
				m.SName = sName;
			}
			else
			{
				_driverItems.Add(cardNoShort, new TgUnknownDrivers(cardNoShort, cName, sName));
			}
		}
		public void Add(TgUnknownDrivers driver)
		{
			if (_driverItems.ContainsKey(driver.CardNoShort))
			{
				_driverItems.Remove(driver.CardNoShort);
			}
			_driverItems.Add(driver.CardNoShort, driver);
		}

		public void Insert(ISql sqlMain, ISql sqlPar)
		{
			try
			{
				// Each driver is written to sqlMain and then to sqlPar. The first exception ends
				// the loop and is recorded, not thrown, and earlier writes stay in place.
				foreach (TgUnknownDrivers driver in _driverItems.Values)
				{
					Insert_int(sqlMain, driver);
					Insert_int(sqlPar, driver);
				}
			}
			catch (Exception ex)
			{
				RTException.AddException(ex);
			}
		}

		private void Insert_int(ISql sql, TgUnknownDrivers driver)
		{
			// Check identical already:
			string q =
				"SELECT c_name, s_name " +
				"FROM tg_unknown_drivers " +
				"WHERE card_no_short = " + SqlBase.esc(driver.CardNoShort);
			using (var r = sql.Exec(q))
			{
				if (r.Read())
				{
					// When both names match exactly there is nothing to write. Otherwise REPLACE
					// overwrites or creates the row for this card number.
					if (r.GetString(0) == driver.CName && r.GetString(1) == driver.SName)
					{
						return;
					}
				}
			}
			q =
				"REPLACE INTO tg_unknown_drivers (card_no_short, c_name, s_name) " +
				"VALUES (" +
				SqlBase.esc(driver.CardNoShort) + "," +
				SqlBase.esc(driver.CName) + "," +
				SqlBase.esc(driver.SName) + ")";
			sql.ExecNon(q);
		}
		// Key: short card number
		private readonly Dictionary<string, TgUnknownDrivers> _driverItems = new Dictionary<string, TgUnknownDrivers>();
	}
}
