using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using EmulatorPatch;

/// <summary>
/// Sierra's official 1.00 -> 1.01 update, run during import on a recognized original 1.00 game.
/// </summary>
static partial class GameImport
{
    /// <summary>
    /// SHA-256 of the embedded updater (resource "sierra-101-update"). This build embeds the stand-in
    /// that stubs/sierra101/make-update.py writes.
    /// </summary>
    const string SierraUpdateSha256 = "48dcf1ca1a301e8d6cee7086f4fdb383d9aaa988d333eacc0ed92a85903480e1";
    const int SierraUpdateSeconds = 60;

    /// <summary>
    /// Runs Sierra's official 1.01 update on a copy of the recognized 1.00 executable, in DOSBox-X
    /// without a window, in a work folder under the root that is removed afterwards, and returns the
    /// updated executable once it matches the 1.01 fingerprint. Every check runs before the first
    /// write; nothing is written in GAME.
    /// </summary>
    static byte[] UpdateSierra101(string root, byte[] executable, Action<string> report)
    {
        if (SierraId(executable) != "1.00") throw new InvalidDataException("The official update requires the recognized original English 1.00 executable.");
        root = Path.GetFullPath(root);
        string dosbox = Target(root, "DOSBOX/DOSBOX-X.EXE"), installed = Target(root, "GAME/INSTALLED/AL.EXE"), work = Path.Combine(root, "SIERRA101." + Guid.NewGuid().ToString("N"));
        if (!File.Exists(dosbox)) throw new FileNotFoundException("DOSBOX/DOSBOX-X.EXE is required for the automatic Sierra 1.01 update.");
        // The work folder is mounted by its path inside a quoted line of the emulator's config.
        if (work.Any(c => c > 127 || c < 32 || c == '"')) throw new IOException("Move AL-MARS to an ASCII-compatible path for the official Sierra update.");
        byte[] updater, result = null;
        using (Stream stream = typeof(GameImport).Assembly.GetManifestResourceStream("sierra-101-update"))
        {
            if (stream == null) throw new FileNotFoundException("The embedded official Sierra 1.01 update is missing.");
            updater = new BinaryReader(stream).ReadBytes((int)stream.Length);
        }
        if (Hash(Bytes("UPDATE.EXE", updater)) != SierraUpdateSha256) throw new InvalidDataException("The embedded official Sierra update failed verification.");
        string before = File.Exists(installed) ? Hash(FromFile("AL.EXE", installed)) : null;
        report("Applying Sierra's official update: 1.00 -> 1.01...");
        report("Original 1.00 executable will be kept in GAME/INSTALLED/UPDATES/SIERRA101.");
        try
        {
            Directory.CreateDirectory(work);
            File.WriteAllBytes(Path.Combine(work, "AL.EXE"), executable);
            File.WriteAllBytes(Path.Combine(work, "UPDATE.EXE"), updater);
            // An updater that ends with an error level leaves no AL.EXE behind.
            File.WriteAllText(Path.Combine(work, "UPDATE.CONF"), "[mixer]\nnosound=true\n[autoexec]\nmount c \"" + work + "\"\nc:\nUPDATE.EXE\nif errorlevel 1 del AL.EXE\nexit\n", Encoding.ASCII);
            var start = new ProcessStartInfo(dosbox, "-conf UPDATE.CONF -noconsole -fastlaunch -silent") { WorkingDirectory = work, UseShellExecute = false, CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden };
            start.EnvironmentVariables["SDL_VIDEODRIVER"] = "dummy";
            start.EnvironmentVariables["SDL_AUDIODRIVER"] = "dummy";
            using (Process process = Process.Start(start))
            {
                if (!process.WaitForExit(SierraUpdateSeconds * 1000))
                {
                    try { process.Kill(); } catch (InvalidOperationException) { }
                    throw new TimeoutException("The official Sierra update timed out. The original executable was preserved.");
                }
                if (process.ExitCode == 0 && File.Exists(Path.Combine(work, "AL.EXE"))) result = File.ReadAllBytes(Path.Combine(work, "AL.EXE"));
            }
        }
        catch (Win32Exception) { }
        finally { try { Directory.Delete(work, true); } catch (IOException) { } catch (UnauthorizedAccessException) { } }
        if (result == null) throw new IOException("The official Sierra update failed. The original executable was preserved.");
        if (SierraId(result) != "1.01") throw new InvalidDataException("The official update did not produce the expected 1.01 executable. The original was preserved.");
        if ((File.Exists(installed) ? Hash(FromFile("AL.EXE", installed)) : null) != before) throw new IOException("AL.EXE changed during the official update; no update was installed.");
        report("Official Sierra 1.01 update verified.");
        return result;
    }

    static string SierraId(byte[] executable)
    {
        try { return Patcher.GetExecutableId(executable, new PlayOptions()); } catch (InvalidDataException) { return null; }
    }
}
