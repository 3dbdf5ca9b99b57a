// Stand-in for MAUI's Android host classes (MauiApplication, MauiAppCompatActivity, Platform.CurrentActivity)
// that the Android platform build of Microsoft.Maui provides.
using Android.Runtime;
using Microsoft.Maui.Platform;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) => Current = this;

        public static MauiApplication Current { get; private set; } = null!;
        public IServiceProvider Services { get; private set; } = null!;
        public IApplication Application { get; private set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        /// <summary>Builds the app as Android does, and adds this platform's window and page handlers.</summary>
        public override void OnCreate()
        {
            var app = CreateMauiApp();
            app.Services.GetRequiredService<IMauiHandlersFactory>().GetCollection()
                .AddHandler<Controls.Window, Android.StandIn.TabletWindowHandler>()
                .AddHandler<Controls.Page, Android.StandIn.TabletPageHandler>();
            Services = app.Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        /// <summary>Opens the app's window, gives it (and so its pages) a handler, and raises its start events.</summary>
        protected override void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var context = new MauiContext(new Android.StandIn.PlatformServices(MauiApplication.Current.Services));
            var window = MauiApplication.Current.Application.CreateWindow(new ActivationState(context));
            window.ToHandler(context);
            Android.StandIn.Tablet.CurrentActivity = this;
            window.Created();
            window.Activated();
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class PlatformExtensions
    {
        extension(Platform)
        {
            /// <summary>The activity the tablet shows.</summary>
            public static Android.App.Activity? CurrentActivity => Android.StandIn.Tablet.CurrentActivity;
        }
    }
}
