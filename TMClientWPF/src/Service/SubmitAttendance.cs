using System.Net.Http.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using TMClientWPF.Enums;
using TMClientWPF.Messages;
using CommunityToolkit.Mvvm.Messaging;
using TMClientWPF.Models.Dto;

namespace TMClientWPF.Service;

/// <summary>
/// The details of a single register sign-in/out submission.
/// </summary>
public sealed class RegisterSubmission
{
    public string CompCode { get; init; }
    public int SiteNo { get; init; }
    public int MemCode { get; init; }
    public SignInStatus SignInStatus { get; init; }
    public string DisplayName { get; init; }
}

/// <summary>
/// Whether the operator may switch company given what is pending. Switching is allowed only when
/// no company is blocking it.
/// </summary>
public sealed class CompanySwitchCheck
{
    public CompanySwitchCheck(string? blockingCompCode, int pendingCount)
    {
        BlockingCompCode = blockingCompCode;
        PendingCount = pendingCount;
    }

    /// <summary>
    /// Switching is allowed whenever no company blocks it, even if PendingCount is above zero.
    /// </summary>
    public bool Allowed => BlockingCompCode == null;
    public string? BlockingCompCode { get; }
    public int PendingCount { get; }
}
