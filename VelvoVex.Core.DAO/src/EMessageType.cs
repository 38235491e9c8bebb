/*
 * Byte-backed message types with explicit values 0 to 4.
 */
namespace VelvoVex.Core.DAO
{
	public enum EMessageType : byte
	{
		AckIn = 0,
		Response = 1,
		RequestServerDateTimeIn = 2,
		RequestServerUpTimeIn = 3,
		RequestServerCurrentConnections = 4,
	}
}
