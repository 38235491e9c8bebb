namespace VelvoVex.Core.DAO.Objects
{
    // Enum columns of dcrs3_profile_manual_cleardown (success, platform, log_type), stored as
    // their Description text; no line of the code names a value of them.
    public enum ESuccess { }
    public enum EPlatform { }
    public enum ELogType { }
}
