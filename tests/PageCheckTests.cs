/*
 * xUnit tests that run PageCheck's Android activity against the stub Android, Facebook and billing
 * classes and a local Graph server, covering login, the page list, health-check rules and rows,
 * the purchase unlock, and links opening in a browser. Parallel runs are off because the tests
 * share static state: Application.Current, the current access token, the unlock flag, owned
 * purchases and the Graph URL. Start resets that state first; Open taps a row and waits for the
 * results list to appear; WaitFor polls up to 100 times at 50 ms, about five seconds, and then
 * asserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using PageCheck;
using PageCheck.Droid;
using PageCheck.Helpers;
using Stubs;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Xamarin.InAppBilling;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PageCheckTests
{
    /// <summary>
    /// The static constructor runs once, so one Graph server serves every test, on a port other
    /// than the example host's.
    /// </summary>
    static PageCheckTests() => new GraphApiServer(GlobalSettings.FacebookGraphUrl = "http://127.0.0.1:8724/");

    /// <summary>
    /// xUnit makes a new instance per test, so each test gets a fresh activity.
    /// </summary>
    readonly MainActivity activity = new MainActivity();
    NavigationPage navigation => (NavigationPage)Application.Current.MainPage;
    MainAppPage main => (MainAppPage)navigation.RootPage;
    ListView pages => main.FindByName<ListView>("lstPages");

    static async Task WaitFor(Func<bool> done)
    {
        for (var i = 0; i < 100 && !done(); i++) await Task.Delay(50);
        Assert.True(done());
    }

    static string[] Rows(ListView list) => list.TemplatedItems.Select(cell => ((TextCell)cell).Text).ToArray();

    static void Click(Page page, string text) => ((IButtonController)page.Descendants().OfType<Button>().Single(b => b.Text == text)).SendClicked();

    // Starts the app and renders the login button, which logs in with the token or, when the token is null, is cancelled.
    async Task Start(string token, params string[] heldPermissions)
    {
        Settings.PageInsightsUnlocked = false;
        BillingHandler.OwnedPurchases.Clear();
        // A token is preset only when held permissions are given, which covers an
        // already-logged-in start.
        AccessToken.CurrentAccessToken = heldPermissions.Length > 0 ? new AccessToken(token, heldPermissions) : null;
        activity.PerformCreate(null);
        main.IsPlatformEnabled = true;
        Platform.CreateRendererWithContext(main.Descendants().OfType<FacebookLoginButton>().Single(), activity);
        // Dispatches only when the rendered button started a login request; a null token answers
        // Canceled.
        if (activity.RequestCode is int requestCode)
            activity.DispatchActivityResult(requestCode, token == null ? Result.Canceled : Result.Ok, new Intent().PutExtra(LoginManager.TokenExtra, token));
        if (token != null) await WaitFor(() => Rows(pages).Length == 3);
    }

    async Task<PageCheckResults> Open(int row)
    {
        pages.NotifyRowTapped(row, null);
        var results = (PageCheckResults)navigation.CurrentPage;
        await WaitFor(() => results.FindByName<ListView>("tblChecks").IsVisible);
        return results;
    }

    [Fact]
    public async Task LoginListsTheManagedPages()
    {
        await Start("token-ann");
        Assert.Equal(new[] { "Harbour Bakery", "Quay Cycles", "Town Choir" }, Rows(pages));
        Assert.Equal("Bicycle Shop", ((TextCell)pages.TemplatedItems[1]).Detail);
    }

    [Fact]
    public async Task LoginCancelledOrHeldWithOrWithoutManagePages()
    {
        var output = new StringWriter();
        Console.SetOut(output);
        await Start(null);
        Assert.Contains("HelloFacebook: Canceled", output.ToString());
        Assert.Null(pages.ItemsSource);

        // With manage_pages already held, the output reports the existing login.
        await Start("token-ann", "manage_pages");
        Assert.Contains("Alerady logged on with permission", output.ToString());

        // Without manage_pages, getAccounts returns an empty list rather than failing.
        AccessToken.CurrentAccessToken = new AccessToken("token-ann", new[] { "public_profile" });
        Assert.Empty(await new FacebookDataDroid().getAccounts());
    }

    [Fact]
    public async Task TappingAPageShowsItsHealthCheck()
    {
        await Start("token-ann");
        var results = await Open(1);
        var rows = Rows(results.FindByName<ListView>("tblChecks"));
        // Row 1 is the second page; its fourteen rules split 8 passed and 6 failed, and row 3 is
        // the cover photo, fourth in PopulateResults.
        Assert.Equal(14, rows.Length);
        Assert.Equal("✔ Published", rows[0]);
        Assert.Equal("✘ Cover photo — unlock to see how to fix", rows[3]);
        Assert.Equal("8", results.FindByName<Label>("totTicks").Text);
        Assert.Equal("6", results.FindByName<Label>("totCross").Text);

        Click(results, "Back");
        Assert.Same(main, navigation.CurrentPage);
        // After Back, the closed results page is no longer in CheckIAPRefresh.
        Assert.Empty(main.CheckIAPRefresh);
        Assert.Contains("✘ Timeline photos — unlock to see how to fix", Rows((await Open(2)).FindByName<ListView>("tblChecks")));
    }

    [Fact]
    public void RulesAtTheirEdges()
    {
        bool Holds(string rule, PC_FacebookPage page)
        {
            var check = new PageHealthCheck();
            check.PopulateResults(page);
            return check.results.Single(r => r.Rule == rule).Passed;
        }
        // Exactly 400 x 150 passes; one pixel less in either size fails.
        Assert.True(Holds("Cover photo", new PC_FacebookPage { CoverUrl = "c", CoverWidth = 400, CoverHeight = 150 }));
        Assert.False(Holds("Cover photo", new PC_FacebookPage { CoverUrl = "c", CoverWidth = 399, CoverHeight = 150 }));
        Assert.False(Holds("Cover photo", new PC_FacebookPage { CoverUrl = "c", CoverWidth = 400, CoverHeight = 149 }));
        Assert.False(Holds("Cover photo", new PC_FacebookPage { CoverWidth = 820, CoverHeight = 312 }));
        Assert.False(Holds("About", new PC_FacebookPage { About = "" }));
        Assert.True(Holds("About", new PC_FacebookPage { About = "We sing." }));
    }

    [Fact]
    public async Task AdviceStaysLockedUntilAPurchaseIsOwned()
    {
        await Start("token-ann");
        var results = await Open(1);
        var checks = results.FindByName<ListView>("tblChecks");
        string prompt = null;
        // Answers every alert with Buy once the message is recorded; the stub billing then fails
        // the purchase, so the advice stays locked.
        MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alert.SetResult((prompt = alert.Message) != null));
        Click(results, "Unlock");
        // Unsubscribed at once so the handler does not answer alerts in later tests.
        MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
        Assert.Equal(GlobalSettings.IAPPrompt, prompt);
        Assert.Equal("✘ Cover photo — unlock to see how to fix", Rows(checks)[3]);

        // Once the product is owned, restoring re-renders the open rows, so row 3 now shows the
        // advice text.
        BillingHandler.OwnedPurchases.Add(new Purchase { ProductId = GlobalSettings.RemoveAdvertsIAPProductIDAndroid });
        Click(main, "Restore purchases");
        Assert.True(Settings.PageInsightsUnlocked);
        Assert.Equal("✘ Cover photo — Upload a cover photo of at least 400 x 150 pixels.", Rows(checks)[3]);
    }

    [Fact]
    public void LinksOpenInTheBrowser()
    {
        activity.PerformCreate(null);
        Click(main, "Like us");
        new IxviRexDroid().LaunchOtherApp("http://apps.example/pagecheck");
        Assert.Equal(new[] { "https://www.facebook.com/100000000000000", "http://apps.example/pagecheck" }, activity.Opened.Select(intent => intent.Data.ToString()));
    }
}
