/*
 * Byte-backed activity codes with explicit, non-contiguous hex values; no member is zero, so
 * default(EActSeconds) matches no named member.
 */
namespace VelvoVex.Core.DAO
{
    public enum EActSeconds : byte
    {
        FerryTrain = 0x2,
        Infringe = 0x3,
        Note = 0x4,
        TimeRelatedState = 0x5,
        StartShift = 0x6,
        EndVeh = 0xC,
        BeginVeh = 0x12,
        BeginDuty = 0x16,
        EndDuty = 0x1A,
        OOSBegin = 0x20,
        OOSEnd = 0x21,
        DutyTM = 0x24,
        EndShift = 0x2A,
        Normal = 0x2D,
        DriverManual = 0x37
    }
}
