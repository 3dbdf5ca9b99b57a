// Stand-in for the Android platform calls that TORDAFEN makes (scaffold, filled in by the stand-in work).
namespace Android.Content
{
    public class ContentResolver { }
    public class Context { public ContentResolver ContentResolver { get; } = new(); }
}
namespace Android.App
{
    public static class Application { public static Android.Content.Context Context { get; } = new(); }
}
namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(Android.Content.ContentResolver resolver, string name) => Environment.GetEnvironmentVariable("ANDROID_ID") ?? "";
        }
    }
}
