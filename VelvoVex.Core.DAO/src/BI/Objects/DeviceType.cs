/*
 * Maps a serial number to a device type by its leading digits. The lookup is built lazily from
 * each EDeviceType member's byte value written as a decimal string, and three device types also
 * map to stream devices.
 */
using VelvoVex.Core.DAO.Objects;
using VelvoVex.Data.DataClients.Interface;
using System;
using System.Collections.Generic;

namespace VelvoVex.Core.DAO.BI.Objects
{
    public static class DeviceType
	{
		private static readonly Dictionary<string, EDeviceType> _ht = new Dictionary<string, EDeviceType>();

		public static EDeviceType Get(string serialNumber)
		{
			lock (_ht)
			{
				if (_ht.Count==0)
				{
					Populate();
				}
				// A two-character prefix is tried before a one-character one, so for "12345" the
				// key "12" is checked and then "1". A one-character serial matches nothing and
				// gives digiUnknown, and a two-character serial is only checked by its first
				// character.
				if (serialNumber.Length>2)
				{
					string n2 = serialNumber.Substring(0, 2);
					if (_ht.ContainsKey(n2))
					{
						return _ht[n2];
					}
				}
				if (serialNumber.Length>1)
				{
					string n1 = serialNumber.Substring(0, 1);
					if (_ht.ContainsKey(n1))
					{
						return _ht[n1];
					}
				}
			}
			return EDeviceType.digiUnknown;
		}

		private static void Populate()
		{
			foreach (EDeviceType item in Enum.GetValues(typeof(EDeviceType)))
			{
				_ht.Add(((byte)item).ToString(), item);
			}
		}

		public static EFlStreamDevice? GetStreamDevice(EDeviceType deviceType)
		{
			switch (deviceType)
			{
				case EDeviceType.digiDl:
					return EFlStreamDevice.digidl;
				case EDeviceType.digiDlEx:
					return EFlStreamDevice.digidlex;
				case EDeviceType.digiPostPro:
					return EFlStreamDevice.digipost;
			}
			return null;
		}
	}
}
