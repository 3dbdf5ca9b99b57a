// The example host: does Android's part (stand-ins, MainApplication, MainActivity), shows the top page as text
// and takes the user's actions as commands on standard input, one per line.
using System.Diagnostics;
using Android.Runtime;
using Android.StandIn;
using Microsoft.Maui.Handlers;
using TORDAFEN;
using TORDAFEN.Example;

Tablet.Install();
if (Environment.GetEnvironmentVariable("TORDAFEN_SERVERCONFIGURL") is { Length: > 0 } url)
    Preferences.Default.Set("ServerConfigURL", url);
Tablet.Answer = Host.Alert;

await Host.Step("MainApplication.OnCreate", () =>
{
    new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer).OnCreate();
    // Android's ApplicationHandler ends the app on Application.Quit.
    Application.Current!.Handler = new QuitHandler();
    return null;
});
await Host.Step("MainActivity.OnCreate", () => { Tablet.StartActivity(new MainActivity()); return null; });

while (Console.ReadLine() is { } line)
{
    if (Host.PendingAlert != null)
    {
        if (Host.Reply(line) is { } refusal) Console.WriteLine(refusal);
        else await Host.Show(line);
        continue;
    }
    if (line.Trim() == "quit") break;
    await Host.Step(line, () => Commands.Run(line));
}
Environment.Exit(0);

namespace TORDAFEN.Example
{
    sealed record Alert(string? Title, string? Message, string[] Buttons, TaskCompletionSource<string?> Answer);

    static class Host
    {
        static Tracker? tracker;
        static volatile Alert? alert;

        public static Alert? PendingAlert => alert;

        /// <summary>Tablet.Answer: waits (on the main thread, as a modal dialog does) for the command loop to hand it a line.</summary>
        public static string? Alert(string? title, string? message, string[] buttons)
        {
            var pending = new Alert(title, message, buttons, new(TaskCreationOptions.RunContinuationsAsynchronously));
            alert = pending;
            return pending.Answer.Task.GetAwaiter().GetResult();
        }

        /// <summary>Answers the dialog with the button whose text the line is.</summary>
        public static string? Reply(string line)
        {
            var a = alert!;
            if (a.Buttons.FirstOrDefault(b => b.Equals(line.Trim(), StringComparison.OrdinalIgnoreCase)) is not { } button)
                return "? answer with one of: " + string.Join(", ", a.Buttons);
            alert = null;
            a.Answer.SetResult(button);
            return null;
        }

        /// <summary>Does the work on the main thread (an exception there crashes the app, as on Android), waits until the
        /// app is idle or shows a dialog, then shows the screen.</summary>
        public static async Task Step(string title, Func<string?> work)
        {
            var done = new TaskCompletionSource<string?>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // From now on the main thread counts its async handlers and the continuations of their awaits.
                if (tracker == null) SynchronizationContext.SetSynchronizationContext(tracker = new Tracker(SynchronizationContext.Current!));
                done.SetResult(work());
            });
            var message = await done.Task;
            if (message != null) Console.WriteLine(message);
            if (message?.StartsWith('?') != true) await Show(title);
        }

        public static async Task Show(string title)
        {
            await Settle();
            Console.WriteLine($"---- after: {title}");
            if (alert is { } a)
            {
                Console.Write(Screen.Render());
                Console.WriteLine($"[alert] {a.Title}\n  {a.Message?.Replace("\n", "\n  ")}\n  buttons: {string.Join(" | ", a.Buttons)}");
            }
            else
            {
                var screen = new TaskCompletionSource<string>();
                MainThread.BeginInvokeOnMainThread(() => screen.SetResult(Screen.Render()));
                Console.Write(await screen.Task);
            }
        }

        /// <summary>Idle: no handler or continuation pending on three probes of the main thread in a row; a dialog
        /// ends the wait too, and so do 5 s of handlers that wait while the main thread has nothing to do.</summary>
        static async Task Settle()
        {
            var waited = TimeSpan.Zero;
            for (int quiet = 0; quiet < 3 && alert == null;)
            {
                var probe = new TaskCompletionSource();
                var clock = Stopwatch.StartNew();
                MainThread.BeginInvokeOnMainThread(probe.SetResult);
                while (!probe.Task.IsCompleted && alert == null) await Task.Delay(5);
                if (tracker!.Busy == 0) quiet++;
                else if (clock.ElapsedMilliseconds < 50 && (waited += TimeSpan.FromMilliseconds(20)) > TimeSpan.FromSeconds(5)) break;
                else quiet = 0;
                await Task.Delay(20);
            }
        }
    }

    /// <summary>The main thread's SynchronizationContext, counting async void handlers (OperationStarted/Completed)
    /// and queued continuations.</summary>
    sealed class Tracker(SynchronizationContext main) : SynchronizationContext
    {
        int busy;
        public int Busy => Volatile.Read(ref busy);
        public override void OperationStarted() => Interlocked.Increment(ref busy);
        public override void OperationCompleted() => Interlocked.Decrement(ref busy);
        public override void Send(SendOrPostCallback d, object? state) => main.Send(d, state);
        public override SynchronizationContext CreateCopy() => this;

        public override void Post(SendOrPostCallback d, object? state)
        {
            Interlocked.Increment(ref busy);
            main.Post(s => { try { d(s); } finally { Interlocked.Decrement(ref busy); } }, state);
        }
    }

    /// <summary>Application.Quit ends the app.</summary>
    sealed class QuitHandler() : ElementHandler<IApplication, object>(new PropertyMapper<IApplication, QuitHandler>(),
        new CommandMapper<IApplication, QuitHandler> { ["Terminate"] = (_, _, _) => Environment.Exit(0) })
    {
        protected override object CreatePlatformElement() => new();
    }
}
