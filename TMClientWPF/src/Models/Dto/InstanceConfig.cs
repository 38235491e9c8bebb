namespace TMClientWPF.Models.Dto;

/// <summary>instance-config.json, and the body of TmClient/GetInstanceConfig.</summary>
public class InstanceConfig
{
    public InstanceConfigParameter[] Parameters { get; set; } = Array.Empty<InstanceConfigParameter>();
}
