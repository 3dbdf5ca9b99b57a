// Stand-in for the Android platform's side of MAUI: the main (UI) thread and its dispatcher, the window and
// page handlers, and the alert dialogs; Install() sets it up together with the Essentials implementations.
using System.Collections.Concurrent;
using System.Reflection;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace Android.StandIn
{
    public static class Tablet
    {
        static MainLoop? loop;

        /// <summary>Chooses the answer to a dialog: (title, message, buttons) → the button tapped, or null for cancel.
        /// Called on the main thread. Without it every dialog is cancelled.</summary>
        public static Func<string?, string?, string[], string?>? Answer { get; set; }

        /// <summary>The last address handed to Browser or Launcher.</summary>
        public static string? LastOpened { get; internal set; }

        /// <summary>Receives exceptions that escape work on the main thread; without a receiver the app crashes
        /// as on Android (message on standard error, exit code 1).</summary>
        public static Action<Exception>? UnhandledException { get; set; }

        public static App.Activity? CurrentActivity { get; internal set; }

        /// <summary>Installs the main thread, dispatcher and Essentials implementations. Safe to call more than once.</summary>
        public static void Install()
        {
            if (loop != null) return;
            loop = new MainLoop();
            DispatcherProvider.SetCurrent(loop);
            SetInternal(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => !loop.IsDispatchRequired), (Action<Action>)(a => loop.Dispatch(a)));
            SetInternal(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(Essentials.AppData, "preferences.json")));
            SetInternal(typeof(FileSystem), "SetCurrent", new Essentials());
            SetInternal(typeof(Connectivity), "SetCurrent", new NetworkState());
            SetInternal(typeof(DeviceInfo), "SetCurrent", new Machine());
            SetInternal(typeof(AppInfo), "SetCurrent", new EntryAppInfo());
            SetInternal(typeof(Browser), "SetDefault", new Opener("browser"));
            SetInternal(typeof(Launcher), "SetDefault", new Opener("launcher"));
        }

        static void SetInternal(Type type, string setter, params object[] implementation) =>
            type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, implementation);

        /// <summary>Runs work on the main thread; the task ends when the work (and what it awaits) has ended.</summary>
        public static Task RunOnMainThread(Func<Task> work) => MainThread.InvokeOnMainThreadAsync(work);

        public static Task RunOnMainThread(Action work) => MainThread.InvokeOnMainThreadAsync(work);

        /// <summary>Starts an activity as Android does (its OnCreate), on the main thread.</summary>
        public static Task StartActivity(App.Activity activity) => RunOnMainThread(() => activity.PerformCreate(null));

        internal static Task<bool> ShowAlert(Page page, AlertArguments args)
        {
            string[] buttons = new[] { args.Accept, args.Cancel }.OfType<string>().ToArray();
            var answer = new TaskCompletionSource<bool>();
            loop!.Dispatch(() => answer.SetResult(Answer?.Invoke(args.Title, args.Message, buttons) is { } chosen && chosen == args.Accept));
            return answer.Task;
        }

        internal static void Crash(Exception e)
        {
            if (UnhandledException is { } receiver) { receiver(e); return; }
            Console.Error.WriteLine("[crash] " + e);
            Environment.Exit(1);
        }
    }

    /// <summary>The app's main thread: one thread working through a queue, with a SynchronizationContext
    /// so that awaits in handlers continue on it.</summary>
    sealed class MainLoop : SynchronizationContext, IDispatcher, IDispatcherProvider
    {
        readonly BlockingCollection<Action> queue = new();
        readonly Thread thread;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        void Run()
        {
            SetSynchronizationContext(this);
            foreach (var work in queue.GetConsumingEnumerable())
            {
                try { work(); }
                catch (Exception e) { Tablet.Crash(e); }
            }
        }

        public override void Post(SendOrPostCallback d, object? state) => queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object? state)
        {
            if (IsDispatchRequired) Tablet.RunOnMainThread(() => d(state)).GetAwaiter().GetResult();
            else d(state);
        }

        public override SynchronizationContext CreateCopy() => this;

        public bool IsDispatchRequired => Thread.CurrentThread != thread;

        public bool Dispatch(Action action)
        {
            queue.Add(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => queue.Add(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new MainTimer(this);

        public IDispatcher? GetForCurrentThread() => this;
    }

    sealed class MainTimer(MainLoop loop) : IDispatcherTimer
    {
        Timer? timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => loop.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        void OnTick()
        {
            if (!IsRunning) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>The window's handler: gives its page, every page set later and every modal page a handler too.</summary>
    sealed class TabletWindowHandler() : ElementHandler<IWindow, object>(new PropertyMapper<IWindow, TabletWindowHandler>
    {
        [nameof(IWindow.Content)] = (h, w) => Show(w.Content, h.MauiContext!),
    })
    {
        static readonly MethodInfo FlushPendingActions = typeof(Page).GetMethod(nameof(FlushPendingActions), BindingFlags.Instance | BindingFlags.NonPublic)!;

        protected override object CreatePlatformElement() => new();

        public override void SetVirtualView(IElement view)
        {
            if (view is Window window && !ReferenceEquals(view, ((IElementHandler)this).VirtualView))
                window.ModalPushed += (_, e) => Show(e.Modal, MauiContext!);
            base.SetVirtualView(view);
        }

        /// <summary>Headless, a page raises Loaded as soon as it joins a window, before it has a handler; dialogs it
        /// asked for until then wait in the page and are shown once the page is (after the current main-thread work).</summary>
        static void Show(IView? page, IMauiContext context)
        {
            if (page is null) return;
            page.ToHandler(context);
            if (page is Page p) MainThread.BeginInvokeOnMainThread(() => FlushPendingActions.Invoke(p, [p, EventArgs.Empty]));
        }
    }

    /// <summary>A page's handler: there is nothing to draw, but with it the page counts as shown.</summary>
    sealed class TabletPageHandler() : ViewHandler<IView, object>(new PropertyMapper<IView, TabletPageHandler>())
    {
        protected override object CreatePlatformView() => new();
    }

    /// <summary>The window's services: the app's, plus the dialogs this platform shows (looked up by key by
    /// the window's alert manager).</summary>
    sealed class PlatformServices(IServiceProvider app) : IKeyedServiceProvider
    {
        const string AlertKey = "Microsoft.Maui.Controls.DisplayAlert";

        public object? GetService(Type serviceType) => app.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) =>
            serviceType == typeof(Func<Page, AlertArguments, Task<bool>>) && AlertKey.Equals(serviceKey)
                ? new Func<Page, AlertArguments, Task<bool>>(Tablet.ShowAlert)
                : (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service {serviceType} for key {serviceKey}.");
    }
}
