/*
 * Checks two parts of the home screen's data. The first is the count of card files waiting to
 * upload, together with the activity entry that an upload message produces. The second is whether
 * the trial notice appears for a given membership state and number of days left.
 */
using System.Net;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using TMClientWPF.Messages;
using TMClientWPF.Models;
using TMClientWPF.Service;
using TMClientWPF.Settings;
using TMClientWPF.ViewModels;
using static VelvoVex.Core.DAO.Objects.Membership;

namespace TMClientWPF.Tests;

public class HomeDashboardJobTests
{
    [Fact]
    public async Task The_dashboard_counts_waiting_files_and_shows_recent_activity()
    {
        // Every request gets 404, so nothing here depends on a server reply.
        using var provider = TestSupport.BuildAsApp(new FakeApi(_ => new HttpResponseMessage(HttpStatusCode.NotFound)), new TempDirectories());
        var preferences = provider.GetRequiredService<IPreferencesService>();
        preferences.Startup();
        // Of the three card files saved for company C1, the third differs only in its last
        // argument, and the expected waiting count is 2.
        preferences.Set("CompCode", "C1");
        var database = provider.GetRequiredService<IDatabaseService>();
        database.TrySaveToLocalDb("DB1", [1], "C_1.ddd", "card", "Card Reader", "Ann", false);
        database.TrySaveToLocalDb("DB2", [2], "C_2.ddd", "card", "Card Reader", "Bob", false);
        database.TrySaveToLocalDb("DB3", [3], "C_3.ddd", "card", "Card Reader", "Cy", true);
        var activityLog = provider.GetRequiredService<IActivityLogService>();
        // The recorder must be started before the message is sent, since the entry checked below
        // comes from that send.
        new ActivityLogRecorder(activityLog, null!).Start();

        WeakReferenceMessenger.Default.Send(new FilesUploadedToTGMMessage(2));

        // The Uploads Manager count: files of the signed-in company not yet sent.
        Assert.Equal(2, provider.GetRequiredService<IPendingUploadService>().GetCardFileCount());
        List<ActivityEntry> recent = [];
        // Polls up to 100 times at 20 ms, because the entry may not be there when Send returns;
        // the row limit is the one the home view uses.
        for (int i = 0; i < 100 && recent.Count == 0; i++, await Task.Delay(20)) recent = await activityLog.GetRecentAsync(HomeViewModel.ActivityRowCount);
        Assert.Equal("Uploaded 2 files", Assert.Single(recent).Title);
    }

    [Theory]
    [InlineData(EMembershipStatus.demo, 10, true)]
    [InlineData(EMembershipStatus.demo, 0, false)]
    [InlineData(EMembershipStatus.live, 10, false)]
    public void The_trial_notice_shows_only_while_a_demo_membership_runs(EMembershipStatus state, int daysLeft, bool shown)
    {
        // MembershipState and DemoExpiry are static, so they are saved here and restored in
        // finally so that other tests see them unchanged.
        var (oldState, oldExpiry) = (CompanySettings.MembershipState, CompanySettings.DemoExpiry);
        try
        {
            (CompanySettings.MembershipState, CompanySettings.DemoExpiry) = (state, DateTime.Today.AddDays(daysLeft));
            var client = new Client(_ => new HttpResponseMessage(HttpStatusCode.NotFound));
            var membership = new MembershipService(client.Logger, client.Preferences);

            // Demo with 10 days left shows the notice; demo ending today and a live membership do
            // not, and then MembershipMsg is null.
            Assert.Equal(shown, membership.CheckMembership());
            Assert.Equal(shown ? "Your trial membership will end on " + DateTime.Today.AddDays(daysLeft).MyDate() : null, membership.MembershipMsg);
        }
        finally
        {
            (CompanySettings.MembershipState, CompanySettings.DemoExpiry) = (oldState, oldExpiry);
        }
    }
}
