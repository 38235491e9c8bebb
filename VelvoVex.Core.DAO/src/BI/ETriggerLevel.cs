/*
 * Escalation targets a trigger check can return, or none.
 */
namespace VelvoVex.Core.DAO.BI;

public enum ETriggerLevel
{
    none,
    toSchemeManager,
    toOperatorHigh,
    toOperatorLow
}
