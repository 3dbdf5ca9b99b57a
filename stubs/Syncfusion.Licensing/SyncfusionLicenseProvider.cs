// Stand-in for Syncfusion.Licensing (licence registration). No licence is ever valid here:
// registering a key grants nothing and changes nothing.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    public static void RegisterLicense(string licenseKey)
    {
    }
}
