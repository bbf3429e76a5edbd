/*
 * Checks for 64-bit Windows and runs the installer window, choosing English unless the UI language
 * is French. It also holds the release update logic. That logic reads the local version JSON,
 * fetches a manifest capped at 16 KiB, checks its version, channel, date, hash and size, and
 * compares versions within one channel. It then downloads the installer into a fresh temp folder
 * and checks its length and SHA-256. BeforePlay ties these steps to the user prompts, while
 * ChannelPackageReader packs an embedded payload into a stream and LaunchCommands matches protocol
 * links and starts the launcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Web.Script.Serialization;

internal static class Installer
{
    [STAThread]
    private static int Main()
    {
        // The check runs before any visual-style setup, so on a 32-bit OS only the bilingual
        // message box appears and the process exits with code 1.
        if (!Environment.Is64BitOperatingSystem)
        {
            MessageBox.Show("Windows x64 is required. / Windows x64 est requis.", "AL-MARS");
            return 1;
        }
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // The flag passed to the window is true for every UI language except French, so French is
        // the only case that shows French text.
        Application.Run(new InstallerWindow(System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "fr"));
        return 0;
    }
}

internal sealed class UpdateFile { public string Name { get; set; } public bool Existed { get; set; } public string OldSha256 { get; set; } public string NewSha256 { get; set; } }
/// <summary>
/// A plain data record of an update: the backup location, the previous and new version, and the
/// files it touched with whether each existed before and its SHA-256 before and after.
/// </summary>
internal sealed class UpdateJournal { public string Backup { get; set; } public string PreviousVersion { get; set; } public string Version { get; set; } public List<UpdateFile> Files { get; set; } }

/// <summary>
/// Builds itself as an in-memory copy of the payload, laid out as the hash string, the version
/// string, a 4-byte length and then the raw payload bytes, read back from position zero.
/// </summary>
public sealed class ChannelPackageReader : MemoryStream
{
    public ChannelPackageReader()
    {
        byte[] raw = (byte[])AppDomain.CurrentDomain.GetData("VerifiedInstaller");
        // A reflection-only assembly cannot run code, so the BuildInfo values below are read as
        // raw constant metadata rather than by reading the fields.
        Assembly assembly = Assembly.ReflectionOnlyLoad(raw);
        Type builtIn = assembly.GetType("BuildInfo", true);
        BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        string hash = (string)builtIn.GetField("PayloadSha256", flags).GetRawConstantValue();
        string version = (string)builtIn.GetField("Version", flags).GetRawConstantValue();
        using (Stream package = assembly.GetManifestResourceStream("al-mars-payload"))
        using (BinaryWriter writer = new BinaryWriter(this, Encoding.UTF8, true))
        {
            // The limit, 104857600 bytes, is 100 MiB, the same as MaximumInstallerBytes, so the
            // checked cast to int on the next line cannot overflow.
            if (package == null || package.Length > 104857600L) throw new InvalidDataException("Channel payload missing or oversized.");
            // BinaryWriter writes each string with a 7-bit encoded length prefix in UTF-8, then
            // the length as a little-endian int. The writer was opened with leaveOpen true, so
            // disposing it leaves this stream usable.
            writer.Write(hash); writer.Write(version); writer.Write(checked((int)package.Length)); package.CopyTo(this);
        }
        // Rewinds so that a reader starts at the hash prefix rather than at the end of the copied
        // payload.
        Position = 0;
    }
}

/// <summary>
/// JavaScriptSerializer fills this from both the local version file and the remote manifest by
/// matching the JSON keys to these property names.
/// </summary>
internal sealed class ReleaseInfo
{
    public string Channel { get; set; }
    public string Version { get; set; }
    public string ReleaseDate { get; set; }
    public string InstallerSha256 { get; set; }
    public long InstallerBytes { get; set; }
}

internal static class ReleaseUpdates
{
    internal const string VersionFile = "AL-MARS-VERSION.JSON";
    internal const string PendingFile = "UPDATE-PENDING.JSON";
    internal const string ReleaseChannel = "beta";
    internal const string ManifestUrl = "https://al-mars-downloads.example/downloads/beta/al-mars-release.json";
    internal const string InstallerUrl = "https://al-mars-downloads.example/downloads/beta/al-mars-loader.exe";
    /// <summary>
    /// 100 × 1024 × 1024 = 104857600 bytes. ParseManifest rejects any manifest whose InstallerBytes
    /// exceeds this.
    /// </summary>
    internal const long MaximumInstallerBytes = 100L * 1024L * 1024L;
    internal const string StableManifestUrl = "https://al-mars-downloads.example/downloads/al-mars-release.json";
    internal const string StableInstallerUrl = "https://al-mars-downloads.example/downloads/al-mars-loader.exe";
    internal const string BetaManifestUrl = "https://al-mars-downloads.example/downloads/beta/al-mars-release.json";
    internal const string BetaInstallerUrl = "https://al-mars-downloads.example/downloads/beta/al-mars-loader.exe";

    internal static string ChannelOf(ReleaseInfo release)
    {
        string channel = release == null ? null : release.Channel;
        // A missing or empty channel counts as stable, so version files without a channel key
        // still pass. Any value other than stable or beta throws.
        if (string.IsNullOrEmpty(channel)) return "stable";
        if (channel != "stable" && channel != ReleaseChannel) throw new InvalidDataException("Invalid AL-MARS channel.");
        return channel;
    }
    /// <summary>
    /// True only when the installed release is beta and the next one is stable. A null installed
    /// release gives false.
    /// </summary>
    internal static bool IsStableReturn(ReleaseInfo installed, ReleaseInfo next) { return installed != null && ChannelOf(installed) == ReleaseChannel && ChannelOf(next) == "stable"; }

    internal static Version ParseVersion(string value)
    {
        if (value == null || !Regex.IsMatch(value, @"^\d{1,5}\.\d{1,5}\.\d{1,5}$")) throw new InvalidDataException("Invalid AL-MARS version.");
        return new Version(value);
    }

    internal static ReleaseInfo ReadLocal(string directory)
    {
        string file = Path.Combine(directory, VersionFile);
        // A missing file returns null, and BeforePlay reports that case as an older installation.
        if (!File.Exists(file)) return null;
        // Over 16 KiB throws before reading, and the version and channel checks that follow also
        // throw. These exceptions reach BeforePlay's catch.
        if (new FileInfo(file).Length > 16 * 1024) throw new InvalidDataException("Invalid AL-MARS version file.");
        ReleaseInfo release = new JavaScriptSerializer().Deserialize<ReleaseInfo>(File.ReadAllText(file));
        if (release == null) throw new InvalidDataException("Invalid AL-MARS version file.");
        ParseVersion(release.Version);
        ChannelOf(release);
        return release;
    }

    internal static ReleaseInfo ParseManifest(string text)
    {
        if (text == null || text.Length > 16 * 1024) throw new InvalidDataException("Invalid release manifest.");
        ReleaseInfo release = new JavaScriptSerializer().Deserialize<ReleaseInfo>(text);
        if (release == null) throw new InvalidDataException("Invalid release manifest.");
        ParseVersion(release.Version);
        ChannelOf(release);
        DateTime date;
        // The date must be exactly yyyy-MM-dd, the hash must be 64 lowercase hex digits, because
        // VerifyDownload compares it ordinally against lowercase output, and the size must be
        // between 1 byte and 100 MiB.
        if (!DateTime.TryParseExact(release.ReleaseDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
            || release.InstallerSha256 == null || !Regex.IsMatch(release.InstallerSha256, "^[a-f0-9]{64}$")
            || release.InstallerBytes <= 0 || release.InstallerBytes > MaximumInstallerBytes)
            throw new InvalidDataException("Invalid release manifest.");
        return release;
    }

    internal static bool IsNewer(ReleaseInfo available, ReleaseInfo installed)
    { return (installed == null || ChannelOf(available) == ChannelOf(installed)) && (installed == null || ParseVersion(available.Version) > ParseVersion(installed.Version)); }

    private static HttpWebRequest Request(string url, int timeout)
    {
        // The OR adds TLS 1.2 to the protocols already enabled and removes none of them.
        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        // AL_MARS_DOWNLOADS (a base such as http://127.0.0.1:8080) takes the request, keeping the URL's path.
        string downloads = Environment.GetEnvironmentVariable("AL_MARS_DOWNLOADS");
        if (!string.IsNullOrEmpty(downloads)) url = downloads.TrimEnd('/') + new Uri(url).AbsolutePath;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
        // With redirects off, a 3xx response comes back as is and then fails the status check
        // against OK in the callers.
        request.AllowAutoRedirect = false; request.Timeout = timeout; request.ReadWriteTimeout = timeout;
        request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
        return request;
    }

    internal static ReleaseInfo Fetch() { return FetchChannel(ManifestUrl, ReleaseChannel); }
    internal static ReleaseInfo FetchBeta() { return FetchChannel(BetaManifestUrl, ReleaseChannel); }
    internal static ReleaseInfo FetchStable() { return FetchChannel(StableManifestUrl, "stable"); }
    private static ReleaseInfo FetchChannel(string manifestUrl, string channel)
    {
        using (HttpWebResponse response = (HttpWebResponse)Request(manifestUrl, 3000).GetResponse())
        {
            // ContentLength is -1 when the server sends no length, which passes this check, so the
            // read loop below enforces the 16 KiB limit on its own.
            if (response.StatusCode != HttpStatusCode.OK || response.ContentLength > 16 * 1024) throw new InvalidDataException("Release manifest unavailable.");
            using (Stream input = response.GetResponseStream())
            using (MemoryStream memory = new MemoryStream())
            {
                byte[] buffer = new byte[1024]; int count;
                while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The check runs before each write, so the buffer never holds more than 16
                    // KiB. A 17 KiB body throws on its last chunk.
                    if (memory.Length + count > 16 * 1024) throw new InvalidDataException("Release manifest too large.");
                    memory.Write(buffer, 0, count);
                }
                ReleaseInfo release = ParseManifest(Encoding.UTF8.GetString(memory.ToArray()));
                // Keeps a manifest served for one channel from being accepted as the other one.
                if (ChannelOf(release) != channel) throw new InvalidDataException("Unexpected AL-MARS update channel.");
                return release;
            }
        }
    }

    internal static void VerifyDownload(Stream input, ReleaseInfo release)
    {
        // A length mismatch fails before hashing. The stream is then rewound because the download
        // loop left it at the end.
        if (input.Length != release.InstallerBytes) throw new InvalidDataException("Incomplete AL-MARS download.");
        input.Position = 0;
        using (SHA256 hash = SHA256.Create())
        {
            // BitConverter produces upper-case pairs split by dashes, such as AB-CD. Removing the
            // dashes and lowering the case gives the form that ParseManifest requires.
            string actual = BitConverter.ToString(hash.ComputeHash(input)).Replace("-", "").ToLowerInvariant();
            if (!string.Equals(actual, release.InstallerSha256, StringComparison.Ordinal)) throw new InvalidDataException("AL-MARS download checksum mismatch.");
        }
    }
    internal static string DownloadBeta(ReleaseInfo release) { return Download(release, BetaInstallerUrl); }
    internal static string DownloadStable(ReleaseInfo release) { return Download(release, StableInstallerUrl); }

    /// <summary>
    /// Stable releases take the stable installer URL, and any other channel, which after ChannelOf
    /// can only be beta, takes the beta URL.
    /// </summary>
    private static string Download(ReleaseInfo release) { return Download(release, ChannelOf(release) == "stable" ? StableInstallerUrl : InstallerUrl); }
    private static string Download(ReleaseInfo release, string installerUrl)
    {
        // A new GUID folder per download, together with FileMode.CreateNew below, keeps leftovers
        // from earlier attempts out of use.
        string folder = Path.Combine(Path.GetTempPath(), "AL-MARS-UPDATE-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        string file = Path.Combine(folder, "al-mars-loader.exe");
        // On any failure, the catch removes the partial file first so that the folder is empty
        // when it is deleted, then rethrows.
        try
        {
            using (HttpWebResponse response = (HttpWebResponse)Request(installerUrl, 15000).GetResponse())
            {
                // A declared length must equal the manifest size. A missing length (-1) is
                // allowed, and the byte count is then bounded in the loop.
                if (response.StatusCode != HttpStatusCode.OK || (response.ContentLength >= 0 && response.ContentLength != release.InstallerBytes)) throw new InvalidDataException("Invalid AL-MARS download size.");
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(file, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
                {
                    byte[] buffer = new byte[32 * 1024]; int count;
                    while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        // Stops as soon as the bytes would exceed the manifest size, so the file
                        // never grows past InstallerBytes.
                        if (output.Length + count > release.InstallerBytes) throw new InvalidDataException("AL-MARS download too large.");
                        output.Write(buffer, 0, count);
                    }
                    // The output was opened with ReadWrite access so it can be rewound and hashed
                    // here before the file path is returned.
                    VerifyDownload(output, release);
                }
            }
            return file;
        }
        catch { if (File.Exists(file)) File.Delete(file); Directory.Delete(folder); throw; }
    }

    // Returns false only when Play should stop and the Windows updater is open.
    internal static bool BeforePlay(string directory, bool english, bool checkOnly, Func<ReleaseInfo> fetch = null)
    {
        // Error messages are shown only for explicit checks or after the user accepts the
        // download. A background check that fails stays silent and lets Play go on.
        bool confirmed = false;
        try
        {
            ReleaseInfo installed = ReadLocal(directory);
            // A caller can pass a fetch delegate, such as FetchStable, in place of the default
            // beta manifest fetch.
            ReleaseInfo available = fetch == null ? Fetch() : fetch();
            string current = installed == null ? (english ? "older installation" : "ancienne installation") : installed.Version;
            if (!IsNewer(available, installed))
            {
                if (checkOnly) MessageBox.Show(english ? "AL-MARS " + current + " is up to date." : "AL-MARS " + current + " est à jour.", "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }
            string prompt = english
                ? "AL-MARS " + available.Version + " (" + available.ReleaseDate + ") is available.\nInstalled: " + current + ".\n\nDownload and open the updater? Your game, saves and settings are preserved. Close PLAY-AL-MARS.exe and the game before updating.\nChoose No to keep playing."
                : "AL-MARS " + available.Version + " (" + available.ReleaseDate + ") est disponible.\nVersion installée : " + current + ".\n\nTélécharger et ouvrir la mise à jour ? Ton jeu, tes sauvegardes et tes réglages sont conservés. Ferme PLAY-AL-MARS.exe et le jeu avant la mise à jour.\nChoisis Non pour continuer à jouer.";
            // Any answer other than Yes, including closing the dialog, continues to Play.
            if (MessageBox.Show(prompt, "AL-MARS", MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes) return true;
            confirmed = true;
            string installer = Download(available);
            // After the updater starts, false tells the caller to stop Play. A download or start
            // failure falls into the catch and returns true.
            Process.Start(new ProcessStartInfo(installer) { UseShellExecute = false });
            return false;
        }
        catch (Exception error)
        {
            if (checkOnly || confirmed) MessageBox.Show(english
                ? "Update check or download unavailable. Your installation is unchanged; you can keep playing offline.\n" + error.Message
                : "Vérification ou téléchargement indisponible. Ton installation est conservée; tu peux continuer à jouer hors ligne.\n" + error.Message,
                "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }
    }
}

internal static class LaunchCommands
{
    /// <summary>
    /// Matching ignores case and accepts a single trailing slash. Any query or extra path does not
    /// match.
    /// </summary>
    internal static bool IsPlayLink(string value) { return String.Equals(value, "al-mars://play", StringComparison.OrdinalIgnoreCase) || String.Equals(value, "al-mars://play/", StringComparison.OrdinalIgnoreCase); }
    internal static bool IsUpdateLink(string value) { return String.Equals(value, "al-mars://updates", StringComparison.OrdinalIgnoreCase) || String.Equals(value, "al-mars://updates/", StringComparison.OrdinalIgnoreCase); }
    internal static string ProtocolCommand(string directory)
    {
        string helper = Path.Combine(Path.GetFullPath(directory), "AL-MARS-LINK.EXE");
        // The shell replaces %1 with the invoked link. The helper path is made absolute and quoted
        // so that paths with spaces stay one argument.
        return "\"" + helper + "\" \"%1\"";
    }
    internal static Process LaunchPlay(string directory, string language = null)
    {
        if (language != null && language != "fr" && language != "en") throw new ArgumentException("Invalid interface language.");
        // Making the directory absolute gives the launcher path and the working directory the same
        // fixed base.
        directory = Path.GetFullPath(directory);
        string launcher = Path.Combine(directory, "PLAY-AL-MARS.exe");
        if (!File.Exists(launcher)) throw new FileNotFoundException("PLAY-AL-MARS.exe is missing. / PLAY-AL-MARS.exe est introuvable.", launcher);
        // Language is checked above to be null, fr or en. Null passes no arguments; otherwise the
        // launcher gets --language and the code.
        return Process.Start(new ProcessStartInfo(launcher, language == null ? "" : "--language " + language) { WorkingDirectory = directory, UseShellExecute = false });
    }
}

/// <summary>
/// ChannelPackageReader reads PayloadSha256 and Version from this class by name through reflection,
/// so these fields must remain constants.
/// </summary>
internal static class BuildInfo
{
// VERSION-BEGIN
    internal const string PayloadSha256 = "cc92d5f7088a4ac241ca1356407329da7ff09bd17b07bae1d9997b7cda3cea73";
    internal const string Channel = "beta";
    internal const string Version = "1.1.12";
    internal const string ReleaseDate = "2026-12-02";
// VERSION-END
}
