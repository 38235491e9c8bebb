using TMClientWPF.Service;

namespace TMClientWPF.Validation;

/// <summary>
/// An object validated with <see cref="MandatoryFieldAttribute"/> that hands it the instance configuration.
/// </summary>
public interface IMandatoryFieldsProvider
{
    IConfigurationService? ConfigurationService { get; }
}
