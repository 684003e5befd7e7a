// The host's part: a text "device" that starts PageCheck's MainActivity through the Android stand-in
// and plays its screen. Type a row's number to tap it, a button's text to click it, Enter to redraw, q to quit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using PageCheck;
using PageCheck.Droid;
using Stubs;
using Xamarin.Facebook.Login;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

const string graphUrl = "http://127.0.0.1:8723/";
// Starts the local Graph server and points the app at it before the activity is created, so the
// app's Graph requests go there.
new GraphApiServer(graphUrl);
GlobalSettings.FacebookGraphUrl = graphUrl;

var activity = new MainActivity();
activity.PerformCreate(null);

AlertArguments alert = null;
// Captures DisplayAlert requests instead of showing them; the loop below answers each one.
MessagingCenter.Subscribe<Page, AlertArguments>(activity, Page.AlertSignalName, (page, arguments) => alert = arguments);
var shown = new HashSet<Page>();

while (true)
{
    // Polls twice a second so async work such as Graph requests can update the page between
    // redraws.
    Thread.Sleep(500);
    var page = ((NavigationPage)Application.Current.MainPage).CurrentPage;
    // Renderers are created once per page, the first time it becomes current, which creates the
    // Facebook login button's renderer.
    if (shown.Add(page))
    {
        page.IsPlatformEnabled = true;
        foreach (var element in page.Descendants().OfType<VisualElement>())
        {
            Platform.CreateRendererWithContext(element, activity);
        }
    }

    if (alert != null)
    {
        // Cleared before answering, so an alert raised while the answer is handled lands in the
        // field and waits for the next pass.
        var answered = alert;
        alert = null;
        Console.Write($"{answered.Title}: {answered.Message} [{answered.Accept}] [{answered.Cancel}] ");
        // Typing the accept text exactly accepts; any other input cancels.
        answered.SetResult(Console.ReadLine() == answered.Accept);
        continue;
    }

    if (activity.RequestCode is int requestCode)
    {
        Console.Write("Facebook login: the user's token (empty cancels): ");
        var token = Console.ReadLine();
        // Empty input cancels and a token logs in; either way DispatchActivityResult clears the
        // pending request.
        var result = string.IsNullOrEmpty(token) ? Result.Canceled : Result.Ok;
        activity.DispatchActivityResult(requestCode, result, new Intent().PutExtra(LoginManager.TokenExtra, token));
        continue;
    }

    Console.WriteLine("------");
    var screen = Visible(page).ToList();
    ListView list = null;
    foreach (var element in screen)
    {
        switch (element)
        {
            case Label label when !string.IsNullOrEmpty(label.Text):
                Console.WriteLine(label.Text);
                break;
            case Button button:
                Console.WriteLine($"[{button.Text}]");
                break;
            case ActivityIndicator _:
                Console.WriteLine("loading");
                break;
            case ListView listView:
                list = listView;
                var row = 0;
                foreach (TextCell cell in listView.TemplatedItems)
                {
                    Console.WriteLine($"{++row}. {cell.Text}" + (string.IsNullOrEmpty(cell.Detail) ? "" : $" ({cell.Detail})"));
                }
                break;
        }
    }

    var line = Console.ReadLine();
    if (line == null || line == "q") break;
    // A number in range taps that row, one-based on screen and zero-based for NotifyRowTapped;
    // other input clicks the first visible button whose text matches, or does nothing.
    if (int.TryParse(line, out var number) && list != null && number >= 1 && number <= list.TemplatedItems.Count)
    {
        list.NotifyRowTapped(number - 1, null);
    }
    else
    {
        (screen.OfType<Button>().FirstOrDefault(button => button.Text == line) as IButtonController)?.SendClicked();
    }
}

static IEnumerable<Element> Visible(Element element)
{
    // A hidden element hides its whole subtree, so its buttons can't be clicked.
    if (element is VisualElement visual && !visual.IsVisible) yield break;
    yield return element;
    foreach (var child in ((IElementController)element).LogicalChildren)
    {
        foreach (var descendant in Visible(child)) yield return descendant;
    }
}
