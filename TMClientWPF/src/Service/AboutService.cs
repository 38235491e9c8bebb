/*
 * Empty implementation of IAboutService that declares no members of its own.
 */
namespace TMClientWPF.Service;

public class AboutService : IAboutService
{
}
