using CommunityToolkit.Maui;
using Microsoft.Extensions.Logging;
using DevExpress.Maui.Core;
using DevExpress.Maui;
using Syncfusion.Licensing;
using Microsoft.Maui.Platform;
using TORDAFEN;

namespace TORDAFEN;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
		var builder = MauiApp.CreateBuilder();

        builder
			.UseMauiApp<App>()
			.UseMauiCommunityToolkit()
            .UseMauiCommunityToolkitCamera()
			.UseDevExpress(useLocalization: false)
			.ConfigureFonts(fonts =>
			{
				fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
				fonts.AddFont("univia-pro-regular.ttf", "Univia-Pro");
                fonts.AddFont("roboto-bold.ttf", "Roboto-Bold");
                fonts.AddFont("roboto-regular.ttf", "Roboto");

            });

            builder.ConfigureEssentials(essentials =>
            {
                essentials.UseVersionTracking();
            });

        // Init Resource
        


#if DEBUG
        builder.Logging.AddDebug();
#endif

        System.Diagnostics.Debug.WriteLine($"MauiProgram.cs");
        return builder.Build();
	}
}
