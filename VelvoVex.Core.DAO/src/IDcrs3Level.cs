namespace VelvoVex.Core.DAO;

/// <summary>
/// A member's DCRS3 level, live (Dcrs3Level) or as audited (Dcrs3LevelAudit). LevelAuditId is
/// null for the live row.
/// </summary>
public interface IDcrs3Level
{
    int? LevelAuditId { get; }
}
