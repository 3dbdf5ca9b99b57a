// Stand-in for CommunityToolkit.Maui's CameraView and camera provider (the tablet's camera).
// The stand-in camera "sees" the newest picture (*.jpg, *.jpeg, *.png) in the folder "camera" under
// FileSystem.Current.AppDataDirectory; capturing hands over that file's bytes.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Storage;

namespace CommunityToolkit.Maui.Camera
{
    public class CameraProvider : ICameraProvider
    {
        internal static readonly CameraInfo DeviceCamera = new("Camera", "0", 1, 5);

        public IReadOnlyList<CameraInfo>? AvailableCameras { get; private set; }

        public ValueTask RefreshAvailableCameras(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            // The list is always this one fixed camera with zoom 1 to 5, whatever the
            // cancellation-free call finds; the toolkit asks the device for its cameras.
            AvailableCameras = [DeviceCamera];
            return ValueTask.CompletedTask;
        }

        internal static string CameraFolder => Path.Combine(FileSystem.Current.AppDataDirectory, "camera");

        internal static string? NewestPicture()
        {
            var folder = new DirectoryInfo(CameraFolder);
            if (!folder.Exists)
                return null;
            return folder.EnumerateFiles()
                .Where(f => f.Extension.ToLowerInvariant() is ".jpg" or ".jpeg" or ".png")
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .FirstOrDefault()?.FullName;
        }
    }
}

namespace CommunityToolkit.Maui.Views
{
    using CommunityToolkit.Maui.Camera;

    public class MediaCapturedEventArgs(Stream media) : EventArgs
    {
        public Stream Media { get; } = media;
    }

    public class MediaCaptureFailedEventArgs(string failureReason) : EventArgs
    {
        public string FailureReason { get; } = failureReason;
    }

    public class CameraView : View
    {
        public static readonly BindableProperty SelectedCameraProperty =
            BindableProperty.Create(nameof(SelectedCamera), typeof(CameraInfo), typeof(CameraView), null,
                propertyChanged: (b, _, _) => b.CoerceValue(ZoomFactorProperty));

        public static readonly BindableProperty ZoomFactorProperty =
            BindableProperty.Create(nameof(ZoomFactor), typeof(float), typeof(CameraView), 1f,
                coerceValue: (b, v) => ((CameraView)b).SelectedCamera is { } c
                    ? Math.Clamp((float)v, c.MinimumZoomFactor, c.MaximumZoomFactor) : v);

        public static readonly BindableProperty CameraFlashModeProperty =
            BindableProperty.Create(nameof(CameraFlashMode), typeof(CameraFlashMode), typeof(CameraView), CameraFlashMode.Off);

        public CameraView() => SelectedCamera = CameraProvider.DeviceCamera;

        public event EventHandler<MediaCapturedEventArgs>? MediaCaptured;
        public event EventHandler<MediaCaptureFailedEventArgs>? MediaCaptureFailed;

        public CameraInfo? SelectedCamera
        {
            get => (CameraInfo?)GetValue(SelectedCameraProperty);
            set => SetValue(SelectedCameraProperty, value);
        }

        public float ZoomFactor
        {
            get => (float)GetValue(ZoomFactorProperty);
            set => SetValue(ZoomFactorProperty, value);
        }

        public CameraFlashMode CameraFlashMode
        {
            get => (CameraFlashMode)GetValue(CameraFlashModeProperty);
            set => SetValue(CameraFlashModeProperty, value);
        }

        /// <summary>
        /// Starts no preview, unlike the toolkit; it only selects the fixed camera again if
        /// SelectedCamera was cleared.
        /// </summary>
        public Task StartCameraPreview(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();
            SelectedCamera ??= CameraProvider.DeviceCamera;
            return Task.CompletedTask;
        }

        // The stand-in camera shows no live picture, so there is nothing to stop.
        public void StopCameraPreview()
        {
        }

        // As on the device, the result arrives through MediaCaptured (or MediaCaptureFailed) raised on
        // a background thread; it has been raised when the returned task completes.
        public async Task CaptureImage(CancellationToken token)
        {
            // No sensor is read; with no camera selected or no picture file, MediaCaptureFailed is
            // raised with a reason saying which.
            var file = SelectedCamera is null ? null : CameraProvider.NewestPicture();
            byte[]? picture = file is null ? null : await File.ReadAllBytesAsync(file, token);
            await Task.Run(() =>
            {
                if (picture is null)
                    MediaCaptureFailed?.Invoke(this, new MediaCaptureFailedEventArgs(
                        SelectedCamera is null ? "No camera selected" : "No picture in " + CameraProvider.CameraFolder));
                else
                    MediaCaptured?.Invoke(this, new MediaCapturedEventArgs(new MemoryStream(picture)));
            }, token);
        }
    }
}
