/*
 * Byte-backed fingerprint outcomes 0 to 3; Matched is the default zero value.
 */
namespace VelvoVex.Core.DAO
{
	public enum EDpp2FingerprintState : byte
	{
		Matched = 0,
		Unavailable = 1,
		Failed = 2,
		NewFingerprint = 3,
	}
}
