using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using TMClientWPF.Enums;
using TMClientWPF.Messages;

namespace TMClientWPF.Service;

/// <summary>
/// Navigation trigger for changing the page
/// </summary>
public class NavigationService : INavigationService
{
    private readonly ILoggingService _logger;
    private readonly ISessionService _sessionService;
    public NavigationService(ILoggingService logger, ISessionService sessionService)
    {
        _logger = logger;
        _sessionService = sessionService;
    }

    /// <summary>
    /// The last loaded page
    /// </summary>
    public NavigationPage LastPage { get; set; }
    /// <summary>
    /// The current page loaded
    /// </summary>
    public NavigationPage CurrentPage { get; set; }

    /// <summary>
    /// Triggers a navigation request to load the given page
    /// </summary>
    /// <param name="target">Target page to load</param>
    /// <param name="sender">Name of the caller requesting the page load</param>
    public void GoToPage(NavigationPage target, string sender)
    {
        // Bail out if we're trying to change to a page without a valid session (excluding the welcome screen)
        if (!_sessionService.CheckSession() && target != NavigationPage.Login)
        {
            // Only the login page may be reached without a session; a refused request changes
            // neither page.
            _logger.Log(LogLevel.Information, $"Navigation attempted but user not logged in. target: {target}, sender: {sender}");
            return;
        }

        // LastPage only moves on a successful forward navigation, so a refused request cannot
        // break NavigateBack.
        LastPage = CurrentPage;
        CurrentPage = target;
        _logger.Log(LogLevel.Information, $"Navigation triggered. target: {target}, sender: {sender}");
        
        // Send navigation request
        WeakReferenceMessenger.Default.Send(new NavigationMessage(target, sender));
    }

    /// <summary>
    /// Triggers a navigation change request to load the last page
    /// </summary>
    /// <param name="sender">Name of the caller requesting the page load</param>
    public void NavigateBack(string sender)
    {
        // This neither checks the session nor updates LastPage, so a second call resends the same
        // page instead of stepping further back.
        CurrentPage = LastPage;
        _logger.Log(LogLevel.Information, "Navigation triggered. target: BACK, sender: " + sender);
        WeakReferenceMessenger.Default.Send(new NavigationMessage(CurrentPage, sender));
    }
}
