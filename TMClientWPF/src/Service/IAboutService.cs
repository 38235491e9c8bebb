/*
 * An empty service contract that adds nothing to IService.
 */
namespace TMClientWPF.Service;

public interface IAboutService : IService
{
}
