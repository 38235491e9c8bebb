namespace VelvoVex.Core.DAO.Objects
{
    /// <summary>
    /// A member is on a stage line that the stage table does not hold.
    /// </summary>
    public class MemberOnBadStageException : Exception
    {
        public MemberOnBadStageException(string message) : base(message) { }
    }

    /// <summary>
    /// A company has no stage tables.
    /// </summary>
    public class NoStageTableException : Exception
    {
        public NoStageTableException(string format, params object[] args) : base(string.Format(format, args)) { }
    }
}
