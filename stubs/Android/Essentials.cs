// Stand-in for the Android implementations of MAUI Essentials (file system, preferences, connectivity,
// device and app info, browser, launcher), working on this machine instead of an Android device.
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using Microsoft.Maui.Networking;

namespace Android.StandIn
{
    /// <summary>App data in env TORDAFEN_APPDATA, else ~/.tordafen/files; the cache beside it.</summary>
    sealed class Essentials : IFileSystem
    {
        internal static string AppData { get; } = Directory.CreateDirectory(Environment.GetEnvironmentVariable("TORDAFEN_APPDATA") is { Length: > 0 } dir
            ? dir : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tordafen", "files")).FullName;

        public string AppDataDirectory => AppData;

        public string CacheDirectory { get; } = Directory.CreateDirectory(AppData.TrimEnd('/') + ".cache").FullName;

        /// <summary>Files packaged with the app lie beside its assemblies.</summary>
        public Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) =>
            Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    /// <summary>Preferences in one JSON file (per shared name a table of strings), read and written under an
    /// exclusive lock on each call, so values last across runs and processes.</summary>
    sealed class FilePreferences(string file) : IPreferences
    {
        static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        R Use<R>(string? sharedName, bool write, Func<Dictionary<string, string>, R> work)
        {
            lock (this)
            {
                using var stream = OpenLocked();
                var all = stream.Length == 0 ? new() : JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(stream)!;
                if (!all.TryGetValue(sharedName ?? "", out var table)) all[sharedName ?? ""] = table = new();
                var result = work(table);
                if (write)
                {
                    stream.SetLength(0);
                    JsonSerializer.Serialize(stream, all);
                }
                return result;
            }
        }

        FileStream OpenLocked()
        {
            for (int attempt = 0; ; attempt++)
            {
                try { return new FileStream(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) when (attempt < 200) { Thread.Sleep(10); }
            }
        }

        public bool ContainsKey(string key, string? sharedName = null) => Use(sharedName, false, t => t.ContainsKey(key));

        public void Remove(string key, string? sharedName = null) => Use(sharedName, true, t => t.Remove(key));

        public void Clear(string? sharedName = null) => Use(sharedName, true, t => { t.Clear(); return 0; });

        public void Set<T>(string key, T value, string? sharedName = null) => Use(sharedName, true, t =>
        {
            if (value is null) return t.Remove(key);
            t[key] = value switch
            {
                DateTime d => d.ToBinary().ToString(Invariant),
                DateTimeOffset o => o.ToString("O", Invariant),
                IFormattable f => f.ToString(null, Invariant),
                _ => value.ToString()!,
            };
            return true;
        });

        public T Get<T>(string key, T defaultValue, string? sharedName = null) => Use(sharedName, false, t =>
        {
            if (!t.TryGetValue(key, out var text)) return defaultValue;
            try
            {
                object value = typeof(T) == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, Invariant))
                    : typeof(T) == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, Invariant)
                    : Convert.ChangeType(text, typeof(T), Invariant);
                return (T)value;
            }
            catch (Exception e) when (e is FormatException or InvalidCastException or OverflowException) { return defaultValue; }
        });
    }

    /// <summary>Internet while any network interface of this machine is up (loopback counts).</summary>
    sealed class NetworkState : IConnectivity
    {
        NetworkAccess last;

        public NetworkState()
        {
            last = NetworkAccess;
            NetworkChange.NetworkAddressChanged += (_, _) =>
            {
                var now = NetworkAccess;
                if (now == last) return;
                last = now;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(now, ConnectionProfiles));
            };
        }

        static IEnumerable<NetworkInterface> Up => NetworkInterface.GetAllNetworkInterfaces().Where(n =>
            n.OperationalStatus == OperationalStatus.Up
            || n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Unknown);

        /// <summary>
        /// This stub reports Internet while any interface, loopback included, is up, so it does not
        /// report None on a machine with loopback up; Android reports the active network's access.
        /// </summary>
        public NetworkAccess NetworkAccess => Up.Any() ? NetworkAccess.Internet : NetworkAccess.None;

        public IEnumerable<ConnectionProfile> ConnectionProfiles => Up.Select(n => n.NetworkInterfaceType switch
        {
            NetworkInterfaceType.Wireless80211 => ConnectionProfile.WiFi,
            NetworkInterfaceType.Ethernet => ConnectionProfile.Ethernet,
            _ => ConnectionProfile.Unknown,
        }).Distinct().ToList();

        public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;
    }

    /// <summary>This machine, presented as an Android tablet.</summary>
    sealed class Machine : IDeviceInfo
    {
        static string? Read(string path) => File.Exists(path) ? File.ReadAllText(path).Trim('\0', ' ', '\n') : null;

        public string Manufacturer { get; } = Read("/sys/class/dmi/id/sys_vendor") ?? "unknown";
        public string Model { get; } = Read("/sys/class/dmi/id/product_name") ?? Read("/proc/device-tree/model") ?? RuntimeInformation.OSArchitecture.ToString();
        public string Name => Environment.MachineName;
        public string VersionString => Version.ToString();
        public Version Version => Environment.OSVersion.Version;
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Tablet;
        public DeviceType DeviceType => DeviceType.Physical;
    }

    /// <summary>Name and version of the app's assembly (the MauiApplication's, else the entry assembly).</summary>
    sealed class EntryAppInfo : IAppInfo
    {
        static Assembly App => Microsoft.Maui.MauiApplication.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly()!;

        public string PackageName => App.GetName().Name!;
        public string Name => App.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? PackageName;
        public string VersionString => App.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0] ?? Version.ToString(3);
        public Version Version => App.GetName().Version ?? new Version(1, 0);
        public string BuildString => Version.Build.ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// Fixed at Light in this stub; Android reports the system's light or dark setting.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
        /// <summary>
        /// Prints a line, where Android opens the app's settings screen.
        /// </summary>
        public void ShowSettingsUI() => Console.WriteLine("[settings] " + PackageName);
    }

    /// <summary>Browser and Launcher: the address is shown on standard output, where the host shows it.</summary>
    sealed class Opener(string kind) : IBrowser, ILauncher
    {
        /// <summary>
        /// Nothing is opened: the address is recorded and printed, and true is returned, where
        /// Android starts an activity for it.
        /// </summary>
        Task<bool> Open(string address)
        {
            Tablet.LastOpened = address;
            Console.WriteLine($"[{kind}] {address}");
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Open(uri.OriginalString);
        public Task<bool> OpenAsync(Uri uri) => Open(uri.OriginalString);
        public Task<bool> OpenAsync(OpenFileRequest request) => Open(request.File!.FullPath);
        /// <summary>
        /// Always true in this stub, whatever the address; Android's launcher answers false when no
        /// app can handle it.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
        public Task<bool> TryOpenAsync(Uri uri) => Open(uri.OriginalString);
    }
}
