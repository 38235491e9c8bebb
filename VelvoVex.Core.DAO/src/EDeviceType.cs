namespace VelvoVex.Core.DAO
{
	/// <summary>
	/// Byte-backed device codes with explicit, non-sequential values; digiUnknown takes 0xFF, the
	/// largest byte, and digi172 (0xAC) sits before digiDL_B (0x1F).
	/// </summary>
	public enum EDeviceType : byte
	{
		dataForwarding = 0x00,
		digiFobPro = 0x04,
		digiVu = 0x05,
		digiPostPro = 0x06,
		digiDl = 0x08,
		digiCard = 0x0B,
		digiBlu = 0x0C,
		digiFob = 0x0F,
		digiDlEx = 0x12,
		digiVu4 = 0x13,
		digiFobPro2 = 0x14,
		digiDli = 0x15,
		digiPostPro2 = 0x1A,
		digi172 = 0xAC,
		digiDL_B = 0x1F,
		digiUnknown = 0xFF,
	}
}
