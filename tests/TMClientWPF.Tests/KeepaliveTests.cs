/*
 * Steps a session keepalive through three ticks on a hand-set clock and activity source. The ticks
 * check when it refreshes the session with a request, when it stays quiet, and when it stops.
 */
using System.Net;
using TMClientWPF.Service;

namespace TMClientWPF.Tests;

public class KeepaliveTests
{
    /// <summary>
    /// Activity source whose last-activity time the test sets by hand; Attach and NotifyActivity do
    /// nothing.
    /// </summary>
    private sealed class Activity : IUserActivityMonitor
    {
        public DateTimeOffset LastActivityUtc { get; set; }
        public void Attach() { }
        public void NotifyActivity() { }
    }

    [Fact]
    public async Task An_active_session_is_kept_alive_until_the_server_refuses_it()
    {
        var status = HttpStatusCode.OK;
        // The lambda reads status at each request, so changing the variable later changes the
        // reply.
        var client = new Client(_ => new HttpResponseMessage(status));
        var session = new SessionService(client.Rest);
        session.SetSession("sid-1", "hash-1");
        // The same clock is given to the keepalive and moved forward by hand, so no real waiting
        // happens.
        var clock = new Clock(DateTimeOffset.UtcNow);
        var activity = new Activity { LastActivityUtc = clock.Now };
        var keepalive = new SessionKeepaliveService(client.Rest, session, client.Configuration, activity, client.Logger, clock);
        keepalive.EnableForStandardMode();
        keepalive.Start();
        try
        {
            // Within the idle window and past the poke interval: the session is refreshed.
            clock.Now += TimeSpan.FromMinutes(6);
            activity.LastActivityUtc = clock.Now;
            Assert.True(await keepalive.TickAsync(CancellationToken.None));
            Assert.Equal("/company/GetCompanySettings", client.Api.Requests.Single().Request.RequestUri!.AbsolutePath);

            // Idle longer than the configured timeout: no poke.
            clock.Now += TimeSpan.FromMinutes(61);
            Assert.True(await keepalive.TickAsync(CancellationToken.None));
            Assert.Single(client.Api.Requests);

            // Active again, but the server no longer accepts the session: the keepalive ends.
            activity.LastActivityUtc = clock.Now;
            status = HttpStatusCode.Forbidden;
            // With 403 the tick returns false, the signal that the keepalive has ended.
            Assert.False(await keepalive.TickAsync(CancellationToken.None));
        }
        finally
        {
            keepalive.Stop();
        }
    }
}
