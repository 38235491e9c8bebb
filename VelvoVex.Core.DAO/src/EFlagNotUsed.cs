/*
 * Bit flags, each a distinct power of two, so reasons combine with bitwise OR; Used is zero,
 * meaning no flag is set.
 */
using System;

namespace VelvoVex.Core.DAO
{
	[Flags]
	public enum EFlagNotUsed : uint
	{
		Used = 0,
		TypeInUseFalse = 1,
		ItemInUseFalse = 2,
		TypeNotOnProfile = 4,
		ItemNotOnProfile = 8,
		DataExpired = 16,
		NoEmploymentMap = 32,
		Cancelled = 64,
		LedgerEntryNullified = 128,
		Contested = 256,
		SourcePassedDoNotUse = 512,
		CreatedBeforeProfileStart = 1024,
		NotApplicable = 2048,
		RelaxedReg = 4096,
		ExternalItemErrors = 8192,
	}
}
