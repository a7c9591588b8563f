// Stands in for Xamarin.Essentials (not served): SecureStorage kept in process memory, Connectivity, Launcher and
// Browser (recording what was opened), DeviceDisplay, AppInfo and FileSystem.AppDataDirectory (a fresh folder per
// process, as on a newly installed device). The Android-only Platform class is in stubs/Android.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        static readonly ConcurrentDictionary<string, string> values = new ConcurrentDictionary<string, string>();

        public static Task<string> GetAsync(string key)
        {
            // Only a null key is refused here; Essentials also throws ArgumentNullException for an
            // empty or whitespace key.
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            values.TryGetValue(key, out var value);
            return Task.FromResult(value);
        }

        public static Task SetAsync(string key, string value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            values[key] = value;
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            return values.TryRemove(key, out _);
        }

        public static void RemoveAll()
        {
            values.Clear();
        }
    }

    public static class FileSystem
    {
        static readonly Lazy<string> appDataDirectory = new Lazy<string>(() =>
        {
            var directory = Path.Combine(Path.GetTempPath(), $"{AppInfo.PackageName}-{Environment.ProcessId}", "files");
            Directory.CreateDirectory(directory);
            // The folder and its parent are deleted when the process exits, so nothing written
            // there outlasts the run, unlike an app's files folder on a device.
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                try { Directory.Delete(Path.GetDirectoryName(directory), true); } catch (Exception) { }
            };
            return directory;
        });

        // The app's private data folder (Android: the package's files folder).
        public static string AppDataDirectory => appDataDirectory.Value;
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public static class Connectivity
    {
        // What the device reports; a test may take the network away.
        public static NetworkAccess NetworkAccess { get; set; } = NetworkAccess.Internet;
    }

    public static class Launcher
    {
        public static readonly List<Uri> OpenedUris = new List<Uri>();

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri));
        }

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            lock (OpenedUris)
                OpenedUris.Add(uri);
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1
    }

    public static class Browser
    {
        public static readonly List<Uri> OpenedUris = new List<Uri>();

        public static Task OpenAsync(string uri)
        {
            return OpenAsync(new Uri(uri), BrowserLaunchMode.SystemPreferred);
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            return OpenAsync(new Uri(uri), launchMode);
        }

        public static Task OpenAsync(Uri uri)
        {
            return OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }

        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            lock (OpenedUris)
                OpenedUris.Add(uri);
            return Task.FromResult(true);
        }
    }

    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public enum DisplayRotation
    {
        Unknown = 0,
        Rotation0 = 1,
        Rotation90 = 2,
        Rotation180 = 3,
        Rotation270 = 4
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }

        public DisplayRotation Rotation { get; }
    }

    public static class DeviceDisplay
    {
        // The screen of the device: a portrait phone unless the host sets another.
        public static DisplayInfo MainDisplayInfo { get; set; } =
            new DisplayInfo(1080, 1920, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0);
    }

    // Read from the app package's manifest (AndroidManifest.xml beside the app) as Android's PackageManager would;
    // without one, from the entry assembly.
    public static class AppInfo
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        static readonly Lazy<(string package, string name, string version, string build)> info =
            new Lazy<(string, string, string, string)>(Read);

        public static string PackageName => info.Value.package;

        public static string Name => info.Value.name;

        public static string VersionString => info.Value.version;

        public static string BuildString => info.Value.build;

        public static Version Version => Version.TryParse(VersionString, out var v) ? v : new Version(0, 0);

        static (string, string, string, string) Read()
        {
            var assembly = Assembly.GetEntryAssembly();
            var assemblyName = assembly?.GetName();
            string package = assemblyName?.Name ?? "app";
            string name = package;
            string version = assemblyName?.Version?.ToString(2) ?? "1.0";
            string build = assemblyName?.Version?.Build.ToString() ?? "0";

            var manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            if (File.Exists(manifest))
            {
                var root = XDocument.Load(manifest).Root;
                package = (string)root.Attribute("package") ?? package;
                version = (string)root.Attribute(android + "versionName") ?? version;
                build = (string)root.Attribute(android + "versionCode") ?? build;
                // The label is taken as written, so a resource reference such as @string/app_name
                // comes back unresolved, where Android's PackageManager gives the text of that
                // resource.
                name = (string)root.Element("application")?.Attribute(android + "label") ?? name;
            }
            return (package, name, version, build);
        }
    }
}
