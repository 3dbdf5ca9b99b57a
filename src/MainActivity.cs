/*
 * Launcher activity that hosts the MAUI app on Android and keeps it in landscape.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace TORDAFEN;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
	protected override void OnCreate(Bundle? savedInstanceState)
	{
		base.OnCreate(savedInstanceState);
		// Set after the base setup; the configuration changes listed in the attribute are handled
		// without recreating the activity.
		RequestedOrientation = ScreenOrientation.Landscape;
	}
}
