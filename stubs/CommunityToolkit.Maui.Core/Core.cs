// Stand-in for CommunityToolkit.Maui.Core: the camera, status bar and drawing types TORDAFEN uses.
using System.Collections.ObjectModel;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core;

public interface ICameraProvider
{
    IReadOnlyList<CameraInfo>? AvailableCameras { get; }

    ValueTask RefreshAvailableCameras(CancellationToken token);
}

/// <summary>
/// Unlike the toolkit's CameraInfo, this one has no camera position, flash support or list of
/// resolutions.
/// </summary>
public class CameraInfo(string name, string deviceId, float minimumZoomFactor, float maximumZoomFactor)
{
    public string Name { get; } = name;
    public string DeviceId { get; } = deviceId;
    public float MinimumZoomFactor { get; } = minimumZoomFactor;
    public float MaximumZoomFactor { get; } = maximumZoomFactor;
}

public enum CameraFlashMode { Off, On, Auto }

public enum StatusBarStyle { Default, LightContent, DarkContent }

public interface IDrawingLine
{
    ObservableCollection<PointF> Points { get; }
    Color LineColor { get; }
    float LineWidth { get; }
}
