namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// The saved state of a drivers' hours run that the ferry/train parse reads and writes: the
    /// ferry flag, when the current ferry interruption began, its gross rest in minutes and how
    /// many interruptions it has had.
    /// </summary>
    public interface IDhStateDocument
    {
        EFerryFlag Main_FerryFlag { get; set; }
        DateTime? Main_FerryCurrentStart { get; set; }
        int Main_FerryGrossTime { get; set; }
        int Main_FerryFlagCount { get; set; }
    }
}
