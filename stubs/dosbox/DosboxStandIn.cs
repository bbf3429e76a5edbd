// Stand-in for DOSBOX/DOSBOX-X.EXE and DOSBOX074/DOSBOX.EXE: the real emulators are Windows builds
// that are not shipped here. This console program hands its arguments (-conf FILE and the rest) to
// Debian's dosbox (0.74-3), drops the switches that DOSBox 0.74-3 lacks, keeps the environment
// (SDL_VIDEODRIVER, SDL_AUDIODRIVER) and exits with dosbox's exit code.
using System;
using System.Diagnostics;
using System.Linq;

static class DosboxStandIn
{
    static int Main(string[] args)
    {
        string[] dropped = { "-fastlaunch", "-silent" };
        string arguments = string.Join(" ", args.Where(a => !dropped.Contains(a.ToLowerInvariant())).Select(Quote));
        using (Process process = Process.Start(new ProcessStartInfo("dosbox", arguments) { UseShellExecute = false }))
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }

    static string Quote(string value)
    {
        return value.Length > 0 && value.IndexOfAny(new[] { ' ', '"', '\t' }) < 0 ? value : "\"" + value.Replace("\"", "\\\"") + "\"";
    }
}
