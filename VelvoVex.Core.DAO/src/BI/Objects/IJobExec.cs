/*
 * Declares ICompOpId, a read-only pair of CompCode and OpId, and the four-value EEmploymentPeriod
 * enum.
 */
namespace VelvoVex.Core.DAO.BI.Objects;

public interface ICompOpId
{
    string CompCode { get; }
    int OpId { get; }
}

public enum EEmploymentPeriod
{
    employed,
    before_employment,
    between_employment,
    after_employment
}
