/*
 * An empty service contract with no members beyond IService.
 */
namespace TMClientWPF.Service;

public interface ISettingsService : IService
{
}
