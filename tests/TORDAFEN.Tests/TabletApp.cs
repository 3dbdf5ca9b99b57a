using Android.Runtime;
using Android.StandIn;

namespace TORDAFEN.Tests;

/// <summary>
/// The app started in this process as the host starts it (MainApplication, then MainActivity), with
/// alerts answered from a queue.
/// </summary>
static class TabletApp
{
    /// <summary>Answers for the next alerts, by button text; an alert with none left is cancelled.</summary>
    public static readonly Queue<string> Answers = new();
    /// <summary>"title: message" of every alert shown.</summary>
    public static readonly List<string> Alerts = new();
    public static readonly List<Exception> Errors = new();
    static Window? window;

    static TabletApp()
    {
        Tablet.Answer = (title, message, buttons) =>
        {
            lock (Alerts) Alerts.Add($"{title}: {message}");
            return Answers.TryDequeue(out var answer) ? answer : null;
        };
        Tablet.UnhandledException = e => { lock (Errors) Errors.Add(e); };
    }

    /// <summary>Starts the app on the seeded back office and waits for the main menu.</summary>
    public static async Task<Pages.TORDAFENMainPage> Start()
    {
        Backoffice.Reset();
        Alerts.Clear();
        Errors.Clear();
        await Tablet.RunOnMainThread(() => new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate());
        await Tablet.StartActivity(new MainActivity());
        window = Application.Current!.Windows[^1];
        var main = (Pages.TORDAFENMainPage)window.Page!;
        await Until(() => TORDAFEN.Class.TORDAFENGlobal.dsWO != null && !Get<DevExpress.Maui.Controls.DXPopup>(main, "PopUpLoading").IsOpen, 60);
        return main;
    }

    /// <summary>The page on top: the last modal page, else the window's page.</summary>
    public static Page Top => window!.Navigation.ModalStack.LastOrDefault() ?? window.Page!;

    /// <summary>Acts on the main thread, as a tap does, then waits until the app's work has settled.</summary>
    public static async Task Act(Action action)
    {
        await Tablet.RunOnMainThread(action);
        await Tablet.RunOnMainThread(() => { });
        await Task.Delay(300);
        await Tablet.RunOnMainThread(() => { });
    }

    /// <summary>Waits until the condition holds (checked on the main thread), or fails after the timeout.</summary>
    public static async Task Until(Func<bool> condition, int seconds = 20)
    {
        for (var end = DateTime.Now.AddSeconds(seconds); DateTime.Now < end; await Task.Delay(100))
        {
            bool done = false;
            await Tablet.RunOnMainThread(() => done = condition());
            if (done) return;
        }
        Assert.Fail("Timed out; alerts: " + string.Join(" | ", Alerts) + "; errors: " + string.Join(" | ", Errors));
    }

    /// <summary>A page's control by its x:Name (the field the page keeps it in).</summary>
    public static T Get<T>(Page page, string name) =>
        (T)page.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)!.GetValue(page)!;
}
