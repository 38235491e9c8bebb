namespace TMClientWPF.Service;

public interface ILoginService : IService
{
    Task Login();
    Task<bool> IsAuthenticated();
}
