// Stand-in for CommunityToolkit.Maui's start-up extensions and its XAML namespace.
using CommunityToolkit.Maui.Camera;
using CommunityToolkit.Maui.Core;
using Microsoft.Extensions.DependencyInjection;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    // The stand-in behaviours and views need no services.
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;

    public static MauiAppBuilder UseMauiCommunityToolkitCamera(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<ICameraProvider, CameraProvider>();
        return builder;
    }
}
