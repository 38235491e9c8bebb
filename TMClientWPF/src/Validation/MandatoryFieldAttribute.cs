using System.ComponentModel.DataAnnotations;
using TMClientWPF.Service;

namespace TMClientWPF.Validation;

/// <summary>
/// Validation attribute whose mandatory flag defaults to the constructor
/// value but consults <see cref="IConfigurationService.GetMandatoryFieldConfig"/>
/// for a (page, field) entry. When the configuration explicitly says the field
/// is not mandatory, the attribute returns Valid regardless of the "must be
/// non-empty" check; when the configuration omits the field the default is
/// preserved.
/// </summary>
/// <remarks>
/// The configuration is read from the validated object when it implements
/// <see cref="IMandatoryFieldsProvider"/>.
/// </remarks>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
public class MandatoryFieldAttribute : ValidationAttribute
{
    private readonly string _page;
    private readonly string _field;
    private readonly bool _defaultMandatory;

    /// <param name="page">The logical page name to look up in the configuration.</param>
    /// <param name="field">Property name within <paramref name="page"/>.</param>
    /// <param name="defaultMandatory">
    /// Value used when the configuration omits the field.
    /// </param>
    public MandatoryFieldAttribute(string page, string field, bool defaultMandatory)
    {
        _page = page;
        _field = field;
        _defaultMandatory = defaultMandatory;
    }

    /// <summary>The per-field name used to look up the configuration entry.</summary>
    public string Field => _field;

    /// <summary>
    /// Marks the field as required by the backend. When true, the attribute
    /// ignores any configured override and always treats the field as
    /// mandatory.
    /// </summary>
    public bool RequiredByBackend { get; set; }

    /// <summary>
    /// True when <see cref="RequiredByBackend"/> is set and the configuration
    /// holds an override (not mandatory, or conditional) that this attribute
    /// therefore ignores.
    /// </summary>
    public bool IgnoresConfiguredOverride(IConfigurationService configurationService)
    {
        if (!RequiredByBackend || configurationService is null)
        {
            return false;
        }

        var config = configurationService.GetMandatoryFieldConfig(_page, _field);
        // Returns true only when the backend flag is set and a configured entry disagrees with it.
        // A configured plain mandatory entry returns false.
        return config is { IsConfigured: true } && (!config.IsMandatory || config.ConditionProperty is not null);
    }

    /// <inheritdoc />
    protected override ValidationResult? IsValid(object? value, ValidationContext validationContext)
    {
        // The backend flag forces mandatory and skips the configuration lookup below.
        var mandatory = _defaultMandatory || RequiredByBackend;

        string? conditionProperty = null;
        string? conditionValue = null;
        // Configuration applies only when the validated object implements the provider and returns
        // a non-null service. Otherwise the constructor default stands.
        if (!RequiredByBackend && validationContext.ObjectInstance is IMandatoryFieldsProvider provider
            && provider.ConfigurationService is { } configurationService)
        {
            var config = configurationService.GetMandatoryFieldConfig(_page, _field);
            if (config is { IsConfigured: true })
            {
                // A configured entry replaces the default entirely, so it can make a
                // default-mandatory field optional.
                mandatory = config.IsMandatory;
                conditionProperty = config.ConditionProperty;
                conditionValue = config.ConditionPropertyValue;
            }
        }

        // When a condition property is configured, the field is only
        // required when that sibling property holds the configured value.
        if (mandatory && conditionProperty is not null)
        {
            // Compares as strings, ignoring case. A missing property or a null value compares as
            // null. For example, "Contractor" matches "contractor" or an enum value named
            // Contractor.
            var conditionMet = string.Equals(
                validationContext.ObjectType
                    .GetProperty(conditionProperty)?
                    .GetValue(validationContext.ObjectInstance)?
                    .ToString(),
                conditionValue,
                StringComparison.OrdinalIgnoreCase);
            if (!conditionMet)
            {
                // When the condition is not met, the field is valid whatever its value.
                return ValidationResult.Success;
            }
        }

        if (!mandatory)
        {
            return ValidationResult.Success;
        }

        // Only null and blank strings count as empty. Zero, false and empty collections pass.
        if (!IsEmpty(value))
        {
            return ValidationResult.Success;
        }

        // The error is tied to MemberName so it shows on this field. The text is ErrorMessage, or
        // else "Must specify a {DisplayName}".
        return new ValidationResult(FormatErrorMessage(validationContext.DisplayName), new[] { validationContext.MemberName! });
    }

    private static bool IsEmpty(object? value) => value switch
    {
        null => true,
        string s => string.IsNullOrWhiteSpace(s),
        _ => false,
    };

    /// <inheritdoc />
    public override string FormatErrorMessage(string name)
        => ErrorMessage ?? $"Must specify a {name}";
}
