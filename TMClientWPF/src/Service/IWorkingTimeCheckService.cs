/*
 * Checks working time from card generation data and a card number, naming the source.
 */
using TachoFile;
using TMClientWPF.Models.Wtd;

namespace TMClientWPF.Service;

public interface IWorkingTimeCheckService : IService
{
    WorkingTimeCheckResult Check(CardGenerationData? generation, string? cardNumber, string source);
}
