namespace TMClientWPF.Messages;

/// <summary>
/// Published once per heartbeat cycle with the result.
/// </summary>
public class HeartbeatBeatMessage
{
    /// <summary>
    /// clockSkew may be null, so subscribers must handle a beat with no skew.
    /// </summary>
    public HeartbeatBeatMessage(bool success, TimeSpan? clockSkew)
    {
        Success = success;
        ClockSkew = clockSkew;
    }

    public bool Success { get; }
    public TimeSpan? ClockSkew { get; }
}
