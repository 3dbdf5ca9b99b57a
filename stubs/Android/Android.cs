// Stand-in for the Android platform classes that TORDAFEN's code calls (Mono.Android): context, Android ID,
// activity/application attributes and the input-method service.
namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
}
namespace Android.OS
{
    public class Bundle { }
    public interface IBinder { }
}
namespace Android.Content
{
    public class ContentResolver { }
    public class Context
    {
        public const string InputMethodService = "input_method";
        public ContentResolver ContentResolver { get; } = new();
        readonly Views.InputMethods.InputMethodManager inputMethods = new();
        /// <summary>
        /// This stub serves only the input-method service and gives null for every other name,
        /// where Android returns the matching system service.
        /// </summary>
        public virtual object? GetSystemService(string name) => name == InputMethodService ? inputMethods : null;
    }
}
namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenLayout = 0x100, UiMode = 0x200, ScreenSize = 0x400, SmallestScreenSize = 0x800, Density = 0x1000 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}
namespace Android.Views
{
    public class View { public OS.IBinder? WindowToken { get; internal set; } }
}
namespace Android.Views.InputMethods
{
    /// <summary>This machine has no soft keyboard, so there is nothing to hide.</summary>
    public class InputMethodManager
    {
        public bool HideSoftInputFromWindow(OS.IBinder? windowToken, int flags) => false;
    }
}
namespace Android.App
{
    public class Application : Content.Context
    {
        static readonly Content.Context fallback = new();
        /// <summary>The running application, or a plain context before one is created.</summary>
        public static Content.Context Context => Microsoft.Maui.MauiApplication.Current as Content.Context ?? fallback;
        public virtual void OnCreate() { }
    }
    public class Activity : Content.Context
    {
        public Views.View? CurrentFocus { get; internal set; }
        public Content.PM.ScreenOrientation RequestedOrientation { get; set; } = Content.PM.ScreenOrientation.Unspecified;
        protected virtual void OnCreate(OS.Bundle? savedInstanceState) { }
        internal void PerformCreate(OS.Bundle? savedInstanceState) => OnCreate(savedInstanceState);
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }
}
namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            /// <summary>Env ANDROID_ID if set, else the first 16 characters of /etc/machine-id (the back-office seed uses the same rule).</summary>
            public static string? GetString(Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId) return null;
                var id = Environment.GetEnvironmentVariable("ANDROID_ID");
                if (!string.IsNullOrEmpty(id)) return id;
                // Without ANDROID_ID this reads /etc/machine-id and throws when that file is
                // missing; Android returns the device's own identifier instead.
                var machine = File.ReadAllText("/etc/machine-id").Trim();
                return machine[..Math.Min(16, machine.Length)];
            }
        }
    }
}
namespace _Microsoft.Android.Resource.Designer
{
    public class ResourceConstant { }
}
