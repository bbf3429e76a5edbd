/*
 * Recognizes the two custom-protocol links the handler accepts, builds the command line under
 * which that handler is registered, and starts the game executable from an install folder.
 */
using System;
using System.Diagnostics;
using System.IO;

static class LaunchCommands
{
    /// <summary>
    /// Exact match ignoring case, with or without one trailing slash; any extra path or query is
    /// refused.
    /// </summary>
    internal static bool IsPlayLink(string value)
    {
        return string.Equals(value, "al-mars://play", StringComparison.OrdinalIgnoreCase)
            || string.Equals(value, "al-mars://play/", StringComparison.OrdinalIgnoreCase);
    }

    internal static bool IsUpdateLink(string value)
    {
        return string.Equals(value, "al-mars://updates", StringComparison.OrdinalIgnoreCase)
            || string.Equals(value, "al-mars://updates/", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Quoted absolute path of the link handler followed by "%1", the placeholder Windows replaces
    /// with the clicked link.
    /// </summary>
    internal static string ProtocolCommand(string directory)
    {
        return "\"" + Path.Combine(Path.GetFullPath(directory), "AL-MARS-LINK.EXE") + "\" \"%1\"";
    }

    internal static Process LaunchPlay(string directory, string language = null)
    {
        // Only null, "fr" or "en" pass, so the argument string can take just three forms.
        if (language != null && language != "fr" && language != "en")
        {
            throw new ArgumentException("Invalid interface language.");
        }
        directory = Path.GetFullPath(directory);
        var executable = Path.Combine(directory, "PLAY-AL-MARS.exe");
        if (!File.Exists(executable))
        {
            throw new FileNotFoundException("PLAY-AL-MARS.exe is missing. / PLAY-AL-MARS.exe est introuvable.", executable);
        }
        var start = new ProcessStartInfo(executable, language == null ? "" : "--language " + language);
        // The game runs with the install folder as its working directory.
        start.WorkingDirectory = directory;
        start.UseShellExecute = false;
        return Process.Start(start);
    }
}
