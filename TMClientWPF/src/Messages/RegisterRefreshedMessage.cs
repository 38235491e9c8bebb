namespace TMClientWPF.Messages
{
    // Fires immediately after tachoClient.RefreshMembersAndVehicles() succeeds and the
    // local member/vehicle tables are fresh. Used by SystemMetricsViewModel to invalidate
    // its download cache so the next heartbeat snapshot rebuilds against current data —
    // otherwise the new metrics never reach TL until the agent restarts.
    public class RegisterRefreshedMessage
    {
    }
}
