// Stands in for the phone and MAUI's platform layer: the device parts behind MAUI Essentials.
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Renlevel.Mobile.Host;

/// <summary>
/// Installs the phone's parts into Essentials through its internal SetDefault/SetCurrent, which the
/// platform builds of Essentials call themselves. What the phone would open, dial, mail, share or
/// copy is printed; pickers ask the user for file names.
/// </summary>
internal static class Essentials
{
    public static void Install(PhoneHost phone, string dataFolder)
    {
        Set(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(dataFolder, "preferences.json")));
        Set(typeof(FileSystem), "SetCurrent", new PhoneFileSystem(dataFolder));
        Set(typeof(Connectivity), "SetCurrent", new Online());
        Set(typeof(AppInfo), "SetCurrent", new PhoneAppInfo(phone));
        Set(typeof(DeviceInfo), "SetCurrent", new AndroidPhone());
        var outside = new Outside(phone);
        foreach (var type in new[] { typeof(Launcher), typeof(Browser), typeof(Email), typeof(PhoneDialer), typeof(Share), typeof(Clipboard), typeof(FilePicker), typeof(MediaPicker) })
            Set(type, "SetDefault", outside);
        FileTypes();
    }

    /// <summary>
    /// The file types the platform builds of Essentials give FilePickerFileType (Images, Png, Jpeg, Videos, Pdf),
    /// and reading a picked file (FileBase.OpenReadAsync); the portable build throws in their place and has no
    /// setter, so those methods are patched (Harmony).
    /// </summary>
    private static void FileTypes()
    {
        var harmony = new HarmonyLib.Harmony("phone.filetypes");
        foreach (var kind in new[] { "Image", "Png", "Jpeg", "Video", "Pdf" })
            harmony.Patch(typeof(FilePickerFileType).GetMethod($"Platform{kind}FileType", BindingFlags.NonPublic | BindingFlags.Static),
                prefix: new HarmonyLib.HarmonyMethod(typeof(Essentials).GetMethod($"{kind}Type", BindingFlags.NonPublic | BindingFlags.Static)));
        harmony.Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.NonPublic | BindingFlags.Instance),
            prefix: new HarmonyLib.HarmonyMethod(typeof(Essentials).GetMethod(nameof(OpenRead), BindingFlags.NonPublic | BindingFlags.Static)));
    }

    private static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    private static bool Types(out FilePickerFileType result, params string[] mimeTypes)
    {
        result = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>> { [DevicePlatform.Android] = mimeTypes });
        return false;
    }

    private static bool ImageType(ref FilePickerFileType __result) => Types(out __result, "image/png", "image/jpeg");
    private static bool PngType(ref FilePickerFileType __result) => Types(out __result, "image/png");
    private static bool JpegType(ref FilePickerFileType __result) => Types(out __result, "image/jpeg");
    private static bool VideoType(ref FilePickerFileType __result) => Types(out __result, "video/*");
    private static bool PdfType(ref FilePickerFileType __result) => Types(out __result, "application/pdf");

    private static void Set(Type essentials, string method, object implementation) =>
        essentials.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [implementation]);

    /// <summary>Settings kept in a JSON file, so they survive a restart as on the phone.</summary>
    private sealed class FilePreferences(string file) : IPreferences
    {
        private readonly Dictionary<string, Dictionary<string, string>> _shares = File.Exists(file)
            ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file))
            : new();

        private Dictionary<string, string> Share(string sharedName)
        {
            var name = sharedName ?? "";
            if (!_shares.TryGetValue(name, out var share))
                _shares[name] = share = new();
            return share;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file)!);
            File.WriteAllText(file, JsonSerializer.Serialize(_shares, new JsonSerializerOptions { WriteIndented = true }));
        }

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (_shares) return Share(sharedName).ContainsKey(key);
        }

        public void Remove(string key, string sharedName = null)
        {
            lock (_shares) { Share(sharedName).Remove(key); Save(); }
        }

        public void Clear(string sharedName = null)
        {
            lock (_shares) { Share(sharedName).Clear(); Save(); }
        }

        public void Set<T>(string key, T value, string sharedName = null)
        {
            lock (_shares)
            {
                if (value is null)
                    Share(sharedName).Remove(key);
                else
                    Share(sharedName)[key] = JsonSerializer.Serialize(value);
                Save();
            }
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            lock (_shares)
                return Share(sharedName).TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : defaultValue;
        }
    }

    private sealed class PhoneFileSystem(string dataFolder) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(dataFolder, "cache")).FullName;

        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(dataFolder, "files")).FullName;

        public Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) =>
            Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    /// <summary>
    /// Connectivity here always reports internet access over Wi-Fi, and ConnectivityChanged never
    /// fires because its add and remove do nothing; MAUI on a device reports the current network
    /// and raises the event when it changes.
    /// </summary>
    private sealed class Online : IConnectivity
    {
        public IEnumerable<ConnectionProfile> ConnectionProfiles => [ConnectionProfile.WiFi];

        public NetworkAccess NetworkAccess => NetworkAccess.Internet;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    /// <summary>The installed app's identity, read from the app's assembly (there is no manifest).</summary>
    private sealed class PhoneAppInfo(PhoneHost phone) : IAppInfo
    {
        private static AssemblyName App => (Microsoft.Maui.Controls.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly())!.GetName();

        public string PackageName => App.Name;

        public string Name => App.Name;

        public string VersionString => Version.ToString(3);

        public Version Version => App.Version ?? new Version(1, 0, 0);

        public string BuildString => Version.Revision.ToString();

        /// <summary>
        /// The theme is fixed at Light here, whereas MAUI reports whether the device is currently
        /// set to light or dark.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;

        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

        public void ShowSettingsUI() => phone.Print("phone: opens the app's settings");
    }

    /// <summary>
    /// Every value is fixed here, unlike MAUI, which reads the model, maker, name and OS version
    /// from the device it runs on.
    /// </summary>
    private sealed class AndroidPhone : IDeviceInfo
    {
        public string Model => "Phone";

        public string Manufacturer => "Generic";

        public string Name => "Android phone";

        public string VersionString => "14";

        public Version Version => new(14, 0);

        public DevicePlatform Platform => DevicePlatform.Android;

        public DeviceIdiom Idiom => DeviceIdiom.Phone;

        public DeviceType DeviceType => DeviceType.Physical;
    }

    /// <summary>Everything that leaves the app: other apps, the clipboard and the pickers.</summary>
    private sealed class Outside(PhoneHost phone) : ILauncher, IBrowser, IEmail, IPhoneDialer, IShare, IClipboard, IFilePicker, IMediaPicker
    {
        /// <summary>
        /// The clipboard text is kept only in this object, so text copied in other apps never
        /// appears here, unlike MAUI, which reads and writes the system clipboard.
        /// </summary>
        private string _clipboard;

        private Task<bool> Opens(string what)
        {
            phone.Print("phone: opens " + what);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Every URI counts as openable here, while MAUI on Android asks the system whether some
        /// installed app can handle it.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri) => Opens(uri.ToString());

        public Task<bool> OpenAsync(OpenFileRequest request) => Opens($"the file {request.File?.FullPath}");

        public Task<bool> TryOpenAsync(Uri uri) => Opens(uri.ToString());

        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Opens($"the browser at {uri}");

        public bool IsComposeSupported => true;

        public Task ComposeAsync(EmailMessage message) => Opens(
            $"a mail to {string.Join(", ", message?.To ?? [])}, subject \"{message?.Subject}\", body \"{message?.Body}\"" +
            string.Concat((message?.Attachments ?? []).Select(a => ", attached " + a.FullPath)));

        public bool IsSupported => true;

        public void Open(string number) => Opens($"the dialer with {number}");

        public Task RequestAsync(ShareTextRequest request) => Opens($"the share sheet \"{request.Title}\": {request.Text} {request.Uri}".TrimEnd());

        public Task RequestAsync(ShareFileRequest request) => Opens($"the share sheet \"{request.Title}\" with the file {request.File?.FullPath}");

        public Task RequestAsync(ShareMultipleFilesRequest request) =>
            Opens($"the share sheet \"{request.Title}\" with the files {string.Join(", ", request.Files.Select(f => f.FullPath))}");

        public Task SetTextAsync(string text)
        {
            _clipboard = text;
            ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
            phone.Print($"phone: copied \"{text}\"");
            return Task.CompletedTask;
        }

        public Task<string> GetTextAsync() => Task.FromResult(_clipboard);

        public bool HasText => !string.IsNullOrEmpty(_clipboard);

        public event EventHandler<EventArgs> ClipboardContentChanged;

        public bool IsCaptureSupported => true;

        // A picker shows only files of the requested types (by extension, as the phone's media store knows them).
        private static readonly Dictionary<string, string> Mime = new() { [".png"] = "image/png", [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".pdf"] = "application/pdf", [".mp4"] = "video/mp4" };

        private async Task<List<FileResult>> Files(string what, bool many, IEnumerable<string> types)
        {
            var kinds = types == null ? "any type" : string.Join(", ", types);
            while (true)
            {
                var answer = await phone.Ask($"{what}: answer with the path of {(many ? "one or more files" : "a file")} of {kinds} (empty cancels)", null);
                var files = answer.Split(' ', StringSplitOptions.RemoveEmptyEntries).Take(many ? int.MaxValue : 1)
                    .Select(p => new FileResult(Path.GetFullPath(p))).ToList();
                var other = files.FirstOrDefault(f => types != null && !(Mime.TryGetValue(Path.GetExtension(f.FullPath).ToLowerInvariant(), out var m)
                    && types.Any(t => m == t || t.EndsWith("/*") && m.StartsWith(t[..^1]))));
                if (other == null) return files;
                phone.Print($"phone: the {what} shows only files of {kinds}; {other.FileName} is not one");
            }
        }

        public async Task<FileResult> PickAsync(PickOptions options) => (await Files("file picker", false, options?.FileTypes?.Value)).FirstOrDefault();

        public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options) => await Files("file picker", true, options?.FileTypes?.Value);

        public async Task<FileResult> PickPhotoAsync(MediaPickerOptions options) => (await Files("photo gallery", false, FilePickerFileType.Images.Value)).FirstOrDefault();

        public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options) => Files("photo gallery", true, FilePickerFileType.Images.Value);

        public async Task<FileResult> CapturePhotoAsync(MediaPickerOptions options) => (await Files("camera (the photo taken)", false, FilePickerFileType.Images.Value)).FirstOrDefault();

        public async Task<FileResult> PickVideoAsync(MediaPickerOptions options) => (await Files("video gallery", false, FilePickerFileType.Videos.Value)).FirstOrDefault();

        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options) => Files("video gallery", true, FilePickerFileType.Videos.Value);

        public async Task<FileResult> CaptureVideoAsync(MediaPickerOptions options) => (await Files("camera (the video taken)", false, FilePickerFileType.Videos.Value)).FirstOrDefault();
    }
}
