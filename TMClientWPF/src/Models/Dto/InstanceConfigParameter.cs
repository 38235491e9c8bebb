namespace TMClientWPF.Models.Dto;

/// <summary>One setting of the instance config and when it was last changed.</summary>
public class InstanceConfigParameter
{
    public string Key { get; set; } = string.Empty;
    public string Value { get; set; } = string.Empty;
    public DateTime DateUpdated { get; set; }
}
