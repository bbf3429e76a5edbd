/*
 * Checks for a newer AL-MARS loader and, with the player's consent, downloads and starts it before
 * the game is played. Release data comes from two sources: the local version JSON beside the
 * loader (ReadLocal) and a remote manifest fetched over HTTP (FetchChannel through Request). Both
 * are deserialized into ReleaseInfo and validated by ParseVersion and ChannelOf. BeforePlay ties
 * them together: IsNewer compares the two, a Yes/No prompt asks the player, and Download streams
 * the installer into a fresh temp folder, checking it against the manifest's size and SHA-256
 * before it is run.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows.Forms;

/// <summary>
/// Shape shared by the local version file and the remote manifest, filled by JavaScriptSerializer
/// by property name; only ParseManifest requires the date, hash and installer size.
/// </summary>
sealed class ReleaseInfo
{
    public string Channel { get; set; }
    public string Version { get; set; }
    public string ReleaseDate { get; set; }
    /// <summary>
    /// Lowercase hex SHA-256 of the installer, 64 characters, compared as text by VerifyDownload.
    /// </summary>
    public string InstallerSha256 { get; set; }
    public long InstallerBytes { get; set; }
}

static class ReleaseUpdates
{
    internal const string VersionFile = "AL-MARS-VERSION.JSON";
    internal const string PendingFile = "UPDATE-PENDING.JSON";
    /// <summary>
    /// The only channel besides "stable" that ChannelOf accepts.
    /// </summary>
    internal const string ReleaseChannel = "beta";
    internal const string ManifestUrl =
        "https://downloads.example/downloads/beta/al-mars-release.json";
    internal const string InstallerUrl =
        "https://downloads.example/downloads/beta/al-mars-loader.exe";
    internal const long MaximumInstallerBytes = 104857600; // 100 MiB
    internal const string StableManifestUrl = "https://downloads.example/downloads/al-mars-release.json";
    internal const string StableInstallerUrl = "https://downloads.example/downloads/al-mars-loader.exe";
    internal const string BetaManifestUrl = "https://downloads.example/downloads/beta/al-mars-release.json";
    internal const string BetaInstallerUrl = "https://downloads.example/downloads/beta/al-mars-loader.exe";

    /// <summary>
    /// Maps a null release or an empty channel to "stable", so version files without a channel
    /// count as stable; any other value than "stable" or ReleaseChannel throws, which lets
    /// ReadLocal and ParseManifest call it purely as a check.
    /// </summary>
    internal static string ChannelOf(ReleaseInfo release)
    {
        var value = release == null ? null : release.Channel;
        if (string.IsNullOrEmpty(value)) return "stable";
        if (value != "stable" && value != ReleaseChannel) throw new InvalidDataException("Invalid AL-MARS channel.");
        return value;
    }

    /// <summary>
    /// True only for an installed beta build facing a stable release; a null installed release
    /// gives false, while a null next release counts as stable.
    /// </summary>
    internal static bool IsStableReturn(ReleaseInfo installed, ReleaseInfo next)
    {
        return installed != null && ChannelOf(installed) == ReleaseChannel && ChannelOf(next) == "stable";
    }

    /// <summary>
    /// Accepts exactly three dot-separated groups of one to five digits, so "1.2.10" parses while
    /// "1.2" or "v1.2.3" throws; Version comparison is numeric, making 1.10.0 newer than 1.9.0.
    /// </summary>
    internal static Version ParseVersion(string value)
    {
        if (value == null || !Regex.IsMatch(value, @"^\d{1,5}\.\d{1,5}\.\d{1,5}$"))
        {
            throw new InvalidDataException("Invalid AL-MARS version.");
        }
        return new Version(value);
    }

    /// <summary>
    /// A missing file returns null, which BeforePlay shows as an older installation and IsNewer
    /// treats as outdated. Files over 16 KiB are rejected before reading, and only version and
    /// channel are checked here.
    /// </summary>
    internal static ReleaseInfo ReadLocal(string directory)
    {
        var path = Path.Combine(directory, VersionFile);
        if (!File.Exists(path)) return null;
        if (new FileInfo(path).Length > 16384) throw new InvalidDataException("Invalid AL-MARS version file.");
        var serializer = new JavaScriptSerializer();
        var release = serializer.Deserialize<ReleaseInfo>(File.ReadAllText(path));
        if (release == null) throw new InvalidDataException("Invalid AL-MARS version file.");
        ParseVersion(release.Version);
        ChannelOf(release);
        return release;
    }

    internal static ReleaseInfo ParseManifest(string text)
    {
        // The cap counts characters, alongside the 16 KiB byte limit that FetchChannel applies
        // while reading.
        if (text == null || text.Length > 16384) throw new InvalidDataException("Invalid release manifest.");
        var release = new JavaScriptSerializer().Deserialize<ReleaseInfo>(text);
        if (release == null) throw new InvalidDataException("Invalid release manifest.");
        ParseVersion(release.Version);
        ChannelOf(release);
        DateTime releaseDate;
        // The date must be exactly in yyyy-MM-dd form, the hash lowercase hex to match
        // VerifyDownload's ordinal comparison, and the size between 1 byte and
        // MaximumInstallerBytes.
        if (!DateTime.TryParseExact(release.ReleaseDate, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out releaseDate)
            || release.InstallerSha256 == null
            || !Regex.IsMatch(release.InstallerSha256, @"^[a-f0-9]{64}$")
            || release.InstallerBytes <= 0
            || release.InstallerBytes > MaximumInstallerBytes)
        {
            throw new InvalidDataException("Invalid release manifest.");
        }
        return release;
    }

    /// <summary>
    /// With nothing installed, any valid release is newer. Otherwise channels must match and the
    /// version must be strictly higher: installed beta 1.2.0 against stable 1.3.0 gives false, as
    /// do equal versions.
    /// </summary>
    internal static bool IsNewer(ReleaseInfo available, ReleaseInfo installed)
    {
        return (installed == null || ChannelOf(available) == ChannelOf(installed))
            && (installed == null || ParseVersion(available.Version) > ParseVersion(installed.Version));
    }

    static HttpWebRequest Request(string url, int timeout)
    {
        // Adds TLS 1.2 to the process-wide protocol flags without removing the others.
        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        // AL_MARS_DOWNLOADS (a base such as http://127.0.0.1:8080) takes the request, keeping the URL's path.
        var downloads = Environment.GetEnvironmentVariable("AL_MARS_DOWNLOADS");
        if (!string.IsNullOrEmpty(downloads)) url = downloads.TrimEnd('/') + new Uri(url).AbsolutePath;
        var request = (HttpWebRequest)WebRequest.Create(url);
        // With redirects off, a 3xx answer comes back as a non-OK status, which FetchChannel and
        // Download both reject.
        request.AllowAutoRedirect = false;
        // The same value bounds waiting for the response and each read or write on its stream.
        request.Timeout = timeout;
        request.ReadWriteTimeout = timeout;
        request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
        return request;
    }

    /// <summary>
    /// Fetch and FetchBeta both read the beta manifest; BeforePlay calls Fetch when no fetch
    /// delegate is given.
    /// </summary>
    internal static ReleaseInfo Fetch()
    {
        return FetchChannel(ManifestUrl, ReleaseChannel);
    }

    internal static ReleaseInfo FetchBeta()
    {
        return FetchChannel(ManifestUrl, ReleaseChannel);
    }

    internal static ReleaseInfo FetchStable()
    {
        return FetchChannel(StableManifestUrl, "stable");
    }

    static ReleaseInfo FetchChannel(string manifestUrl, string channel)
    {

        using (var response = (HttpWebResponse)Request(manifestUrl, 3000).GetResponse())
        {
            // ContentLength is -1 when the server sends none, which passes this check; the read
            // loop below then enforces the same 16 KiB cap.
            if (response.StatusCode != HttpStatusCode.OK || response.ContentLength > 16384)
            {
                throw new InvalidDataException("Release manifest unavailable.");
            }
            using (var stream = response.GetResponseStream())
            using (var buffer = new MemoryStream())
            {
                var chunk = new byte[1024]; int read;
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    if (buffer.Length + read > 16384) throw new InvalidDataException("Release manifest too large.");
                    buffer.Write(chunk, 0, read);
                }
                var result = ParseManifest(Encoding.UTF8.GetString(buffer.ToArray()));
                // A manifest naming a different channel than the one asked for is refused, so
                // FetchStable can only return stable releases.
                if (ChannelOf(result) != channel) throw new InvalidDataException("Unexpected AL-MARS update channel.");
                return result;
            }
        }
    }

    /// <summary>
    /// Needs a seekable stream holding the whole download. Length is checked first so a short file
    /// fails without hashing; the position is rewound because writing left it at the end.
    /// </summary>
    internal static void VerifyDownload(Stream input, ReleaseInfo release)
    {
        if (input.Length != release.InstallerBytes) throw new InvalidDataException("Incomplete AL-MARS download.");
        input.Position = 0;
        using (var sha = SHA256.Create())
        {
            // BitConverter yields "AB-CD-..."; removing dashes and lowercasing gives the
            // 64-character form the manifest pattern enforces.
            var actual = BitConverter.ToString(sha.ComputeHash(input)).Replace("-", "").ToLowerInvariant();
            if (!string.Equals(actual, release.InstallerSha256, StringComparison.Ordinal))
            {
                throw new InvalidDataException("AL-MARS download checksum mismatch.");
            }
        }
    }

    internal static string DownloadBeta(ReleaseInfo release)
    {
        return Download(release, BetaInstallerUrl);
    }

    internal static string DownloadStable(ReleaseInfo release)
    {
        return Download(release, StableInstallerUrl);
    }

    /// <summary>
    /// Picks the installer by the release's own channel, so a stable release gets the stable
    /// installer.
    /// </summary>
    static string Download(ReleaseInfo release)
    {
        return Download(release, ChannelOf(release) == "stable" ? StableInstallerUrl : InstallerUrl);
    }

    static string Download(ReleaseInfo release, string installerUrl)
    {
        // A new GUID-named folder per call, together with CreateNew below, means the download
        // never reuses an existing file.
        var directory = Path.Combine(Path.GetTempPath(), "AL-MARS-UPDATE-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(directory);
        var path = Path.Combine(directory, "al-mars-loader.exe");
        try
        {
            using (var response = (HttpWebResponse)Request(installerUrl, 15000).GetResponse())
            {
                // An unknown length (-1) is allowed; otherwise it must equal the manifest size,
                // and the loop below still stops anything past InstallerBytes.
                if (response.StatusCode != HttpStatusCode.OK || (response.ContentLength >= 0 && response.ContentLength != release.InstallerBytes))
                {
                    throw new InvalidDataException("Invalid AL-MARS download size.");
                }
                using (var input = response.GetResponseStream())
                using (var output = new FileStream(path, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None))
                {
                    var buffer = new byte[32768]; int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (output.Length + read > release.InstallerBytes) throw new InvalidDataException("AL-MARS download too large.");
                        output.Write(buffer, 0, read);
                    }
                    // Verified while the ReadWrite handle is still open, so the hash covers
                    // exactly the bytes written.
                    VerifyDownload(output, release);
                }
            }
            // On success the folder and file stay in place for the caller to run.
            return path;
        }
        catch
        {
            // Any failure removes the partial file and its folder, then rethrows so BeforePlay
            // sees the error.
            if (File.Exists(path)) File.Delete(path);
            Directory.Delete(directory);
            throw;
        }
    }

    /// <summary>
    /// Returns true when the caller may start the game and false once the updater has been
    /// launched. checkOnly adds an up-to-date notice and reports failed checks; otherwise a failed
    /// check is silent and play continues. fetch replaces Fetch when given.
    /// </summary>
    internal static bool BeforePlay(string directory, bool english, bool checkOnly, Func<ReleaseInfo> fetch = null)
    {
        bool launchRequested = false;
        try
        {
            var installed = ReadLocal(directory);
            var available = fetch == null ? Fetch() : fetch();
            var installedText = installed == null ? (english ? "older installation" : "ancienne installation") : installed.Version;
            if (!IsNewer(available, installed))
            {
                if (checkOnly)
                {
                    MessageBox.Show(english ? "AL-MARS " + installedText + " is up to date." : "AL-MARS " + installedText + " est à jour.",
                        "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return true;
            }
            var message = english
                ? "AL-MARS " + available.Version + " (" + available.ReleaseDate + ") is available.\n" +
                  "Installed: " + installedText + ".\n\n" +
                  "Download and open the updater? Your game, saves and settings are preserved. Close PLAY-AL-MARS.exe and the game before updating.\nChoose No to keep playing."
                : "AL-MARS " + available.Version + " (" + available.ReleaseDate + ") est disponible.\n" +
                  "Version installée : " + installedText + ".\n\n" +
                  "Télécharger et ouvrir la mise à jour ? Ton jeu, tes sauvegardes et tes réglages sont conservés. Ferme PLAY-AL-MARS.exe et le jeu avant la mise à jour.\nChoisis Non pour continuer à jouer.";
            if (MessageBox.Show(message, "AL-MARS",
                MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes) return true;
            // Set before downloading so errors from Download or Process.Start are reported even
            // when checkOnly is false.
            launchRequested = true;
            var path = Download(available);
            var start = new ProcessStartInfo(path);
            // Runs the downloaded executable directly rather than through the shell.
            start.UseShellExecute = false;
            Process.Start(start);
            return false;
        }
        catch (Exception exception)
        {
            // Every failure returns true, leaving the installation as it was and the game
            // playable.
            if (checkOnly || launchRequested)
            {
                MessageBox.Show(english
                    ? "Update check or download unavailable. Your installation is unchanged; you can keep playing offline.\n" + exception.Message
                    : "Vérification ou téléchargement indisponible. Ton installation est conservée; tu peux continuer à jouer hors ligne.\n" + exception.Message,
                    "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            return true;
        }
    }
}
