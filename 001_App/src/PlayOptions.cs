/*
 * Holds the launcher's settings: paths, preference flags, probe switches and callbacks, with
 * defaults set by the field initializers. LoadPreferences overrides the preference fields from
 * OPTIONS.INI under Root, and SavePreferences writes the same keys back through a temporary file.
 * Enables turns these flags into yes-or-no answers for patch settings, and ApplyPatches switches
 * all of them off at once. The keyboard flags are kept so that AZERTY, when set, wins over WASD.
 */
using System;
using System.IO;
using System.Text;

sealed class PlayOptions
{
    public string Root = AppDomain.CurrentDomain.BaseDirectory;
    public string Input;
    public string Game;
    public string Iso;
    public string Session;
    public string Preview;
    public string SavesInput;
    public string BugsReport;
    public string Language = LauncherText.DefaultLanguage;
    public bool ExplorationNoDayCost = true;
    public bool ExplorationWasd = true;
    public bool ApplyPatches = true;
    public bool RandomPortraits = true;
    public bool Mods = true;
    public string CoordinateFile;
    public bool Probe;
    public bool PrepareOnly;
    public int ProbeSeconds = 5;
    public bool HeadlessProbe;
    public bool Browser;
    public bool RepairSaves;
    public bool ClassicDosbox;
    public bool DebugProbe;
    public bool ExplorationAzerty;
    public Action<string> Coordinates;
    public Func<string, string> AppendCoordinate;
    internal byte[] PortraitMap;
    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the copy shares the PortraitMap array and both
    /// delegates with this instance.
    /// </summary>
    internal PlayOptions LaunchCopy()
    {
        return (PlayOptions)MemberwiseClone();
    }
    public void LoadPreferences()
    {
        string file = Path.Combine(Root, "OPTIONS.INI");
        // A missing file leaves every default in place.
        if (!File.Exists(file))
            return;
        // Keys are matched by prefix, ignoring case. Unknown lines are skipped, and a repeated key
        // keeps its last value. A bad value throws after the earlier lines have already changed
        // their fields.
        foreach (string rawLine in File.ReadAllLines(file))
        {
            if (rawLine.StartsWith("language=", StringComparison.OrdinalIgnoreCase))
                Language = LauncherText.ValidateLanguage(rawLine.Substring(rawLine.IndexOf('=') + 1).Trim().ToLowerInvariant());
            else if (rawLine.StartsWith("exploration-no-day-cost=", StringComparison.OrdinalIgnoreCase))
            {
                bool value;
                // bool.TryParse ignores case and surrounding spaces, so "True" and " false " are
                // both accepted.
                if (!bool.TryParse(rawLine.Substring(rawLine.IndexOf('=') + 1).Trim(), out value))
                    throw new InvalidDataException("Invalid exploration setting in OPTIONS.INI.");
                ExplorationNoDayCost = value;
            }
            else if (rawLine.StartsWith("exploration-wasd=", StringComparison.OrdinalIgnoreCase))
            {
                bool value;
                if (!bool.TryParse(rawLine.Substring(rawLine.IndexOf('=') + 1).Trim(), out value))
                    throw new InvalidDataException("Invalid exploration-wasd setting in OPTIONS.INI.");
                ExplorationWasd = value;
            }
            else if (rawLine.StartsWith("exploration-azerty=", StringComparison.OrdinalIgnoreCase))
            {
                bool value;
                if (!bool.TryParse(rawLine.Substring(rawLine.IndexOf('=') + 1).Trim(), out value))
                    throw new InvalidDataException("Invalid exploration-azerty setting in OPTIONS.INI.");
                ExplorationAzerty = value;
            }
            else if (rawLine.StartsWith("random-portraits=", StringComparison.OrdinalIgnoreCase))
            {
                bool value;
                if (!bool.TryParse(rawLine.Substring(rawLine.IndexOf('=') + 1).Trim(), out value))
                    throw new InvalidDataException("Invalid random-portraits setting in OPTIONS.INI.");
                RandomPortraits = value;
            }
            else if (rawLine.StartsWith("mods=", StringComparison.OrdinalIgnoreCase))
            {
                bool value;
                if (!bool.TryParse(rawLine.Substring(rawLine.IndexOf('=') + 1).Trim(), out value))
                    throw new InvalidDataException("Invalid mods setting in OPTIONS.INI.");
                Mods = value;
            }
            else if (rawLine.StartsWith("apply-patches=", StringComparison.OrdinalIgnoreCase))
            {
                bool value;
                if (!bool.TryParse(rawLine.Substring(rawLine.IndexOf('=') + 1).Trim(), out value))
                    throw new InvalidDataException("Invalid apply-patches setting in OPTIONS.INI.");
                ApplyPatches = value;
            }
        }
        // A file with both exploration-wasd=true and exploration-azerty=true ends with only AZERTY
        // on.
        if (ExplorationAzerty)
            ExplorationWasd = false;
    }
    internal bool NavigationEnabled
    {
        // Either layout counts, so Enables("exploration-wasd") also answers true for AZERTY.
        get { return ExplorationWasd || ExplorationAzerty; }
    }
    internal string NavigationName
    {
        get { return "WASD (QWERTY) / ZQSD (AZERTY)"; }
    }
    internal void SelectNavigation(bool azerty)
    {
        // Always leaves exactly one layout selected, matching the rule LoadPreferences applies.
        ExplorationAzerty = azerty;
        ExplorationWasd = !azerty;
    }
    public void SavePreferences()
    {
        var file = Path.Combine(Root, "OPTIONS.INI");
        // The GUID gives every call its own temporary name, so two saves never write the same
        // temporary file.
        var temp = file + "." + Guid.NewGuid().ToString("N") + ".TMP";
        try
        {
            // bool.ToString gives "True" or "False", so the values are lowered to match the keys'
            // usual form. Lines end with CRLF, and the text is written as UTF-8 without a
            // byte-order mark.
            File.WriteAllText(temp,
                "language=" + LauncherText.ValidateLanguage(Language) + "\r\n" +
                "apply-patches=" + ApplyPatches.ToString().ToLowerInvariant() + "\r\n" +
                "exploration-no-day-cost=" + ExplorationNoDayCost.ToString().ToLowerInvariant() + "\r\n" +
                "exploration-wasd=" + ExplorationWasd.ToString().ToLowerInvariant() + "\r\n" +
                "exploration-azerty=" + ExplorationAzerty.ToString().ToLowerInvariant() + "\r\n" +
                "mods=" + Mods.ToString().ToLowerInvariant() + "\r\n" +
                "random-portraits=" + RandomPortraits.ToString().ToLowerInvariant() + "\r\n", new UTF8Encoding(false));
            EmulatorPatch.Patcher.MoveFileReplacing(temp, file);
        }
        finally
        {
            // Removes the temporary file if the write or the move failed part way.
            if (File.Exists(temp))
                File.Delete(temp);
        }
    }
    internal bool Enables(string option)
    {
        // With patches off, every setting, including one with no name, is reported as off.
        if (!ApplyPatches)
            return false;
        // A patch with no setting of its own is on whenever patches are on.
        if (string.IsNullOrEmpty(option))
            return true;
        if (option == "exploration-no-day-cost")
            return ExplorationNoDayCost;
        if (option == "exploration-wasd")
            return NavigationEnabled;
        // Any other name throws rather than silently enabling or disabling a patch.
        throw new InvalidDataException("Unknown patch setting: " + option);
    }
}
