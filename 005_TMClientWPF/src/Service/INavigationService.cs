namespace TMClientWPF.Service;

public interface INavigationService : IService
{
    NavigationPage LastPage { get; set; }
    NavigationPage CurrentPage { get; set; }
    void GoToPage(NavigationPage target, string sender);
    void NavigateBack(string sender);
}
