namespace VelvoVex.Core.DAO;

/// <summary>
/// A ledger entry that a risk parse has cancelled (RiskParser.GetNewCancelledLedger).
/// </summary>
public interface ILedgerCancelled
{
}
