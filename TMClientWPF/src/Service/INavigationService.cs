/*
 * Moves to a page or back, naming the sender for each request.
 */
namespace TMClientWPF.Service;

public interface INavigationService : IService
{
    void GoToPage(NavigationPage target, string sender);
    void NavigateBack(string sender);
}
