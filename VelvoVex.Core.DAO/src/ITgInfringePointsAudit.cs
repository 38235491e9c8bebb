namespace VelvoVex.Core.DAO;

/// <summary>
/// An audit row of tg_infringe_points, from either database generation (04 or 07).
/// </summary>
public interface ITgInfringePointsAudit
{
}
