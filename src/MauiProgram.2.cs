using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;
using DevExpress.Maui.Core;
using Syncfusion.Maui.Core.Hosting;
using DevExpress.Maui.Controls;
using DevExpress.Maui.DataGrid;
using TORDAFEN.Messages;
using TORDAFEN.Class;
using DevExpress.Maui.Editors;
using Plugin.Maui.Audio;
using CommunityToolkit.Maui.Camera;
using TORDAFEN.Camera;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Licensing;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace TORDAFEN;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();

		builder.UseMauiApp<App>()
			.UseMauiAppCommon()
			.UseDevExpress(useLocalization: true)
			.UseDevExpressControls()
			.ConfigureSyncfusionCore()
			.ConfigureMauiHandlers(handlers =>
			{
				// Platform handlers for HTML editor
#if ANDROID
				handlers.AddHandler<TORDAFEN.Controls.HtmlEditor, Handlers.HtmlEditorHandler>();
#elif IOS
				handlers.AddHandler<TORDAFEN.Controls.HtmlEditor, Handlers.HtmlEditorHandlerIPhone>();
#endif
			})
			.ConfigureFonts(fonts => 
			{   
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("NotoSansMono-Regular.ttf", "NotoSansMonoRegular");
				fonts.AddFont("Roboto-Medium.ttf", "RobotoMedium");
				fonts.AddFont("Mixtral-Display-Medium.ttf", "Mixtral-Display-Medium");
				fonts.AddFont("Roboto-Bold.ttf", "Roboto-Bold");
			});

		builder.Services.AddSingleton<IMessenger>(WeakReferenceMessenger.Default);
		builder.Services.AddSingleton(MediaPicker.Default);
		builder.Services.AddSingleton(AudioManager.Current);
		builder.Services.AddSingleton<GogeldController>();

#if __ANDROID__
		SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_ANDROID_LICENSE_KEY");
#elif __IOS__
		SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_IOS_LICENSE_KEY");
#endif



#if DEBUG
		builder.Logging.AddDebug();
#endif

		return builder.Build();
	}
}
