namespace TORDAFEN.Services;

/// <summary>
/// Holds no state and performs no sync yet.
/// </summary>
public class LocationSyncService
{
	public LocationSyncService()
	{
	}
}
