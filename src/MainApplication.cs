/*
 * Android application object that builds the MAUI app by delegating to MauiProgram.CreateMauiApp.
 */
using Android.App;
using Android.Runtime;

namespace TORDAFEN;

[Application]
public class MainApplication : MauiApplication
{
	public MainApplication(IntPtr handle, JniHandleOwnership ownership)
		: base(handle, ownership)
	{
	}

	protected override Microsoft.Maui.Hosting.MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
