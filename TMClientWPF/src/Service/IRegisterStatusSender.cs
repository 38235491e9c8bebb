/*
 * Sends one outbox row with its PIN and returns the send result.
 */
using TMClientWPF.Models;

namespace TMClientWPF.Service;

public interface IRegisterStatusSender : IService
{
    Task<RegisterSendResult> SendAsync(RegisterOutboxEvent row, string pin);
}
