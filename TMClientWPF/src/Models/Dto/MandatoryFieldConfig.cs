namespace TMClientWPF.Models.Dto;

/// <summary>
/// The instance's rule for one field of a page: whether it must be filled in, optionally only when
/// another property holds a given value. IsConfigured is false when the instance holds no rule.
/// </summary>
public class MandatoryFieldConfig
{
    public bool IsConfigured { get; set; }
    public bool IsMandatory { get; set; }
    public string? ConditionProperty { get; set; }
    public string? ConditionPropertyValue { get; set; }
}
