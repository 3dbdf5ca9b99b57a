/*
 * Lists the cameras known to the injected toolkit camera provider.
 */
using CommunityToolkit.Maui.Core;

namespace TORDAFEN.Services;

public class CameraService
{
    private readonly ICameraProvider _cameraProvider;

    public CameraService(ICameraProvider cameraProvider)
    {
        _cameraProvider = cameraProvider;
    }

    public async Task<IEnumerable<CameraInfo>> GetAvailableCamerasAsync(CancellationToken cancellationToken = default)
    {
        // Refreshing first makes each call report current devices, and a null list is returned as
        // an empty sequence.
        await _cameraProvider.RefreshAvailableCameras(cancellationToken);
        return _cameraProvider.AvailableCameras ?? Enumerable.Empty<CameraInfo>();
    }
}
