using System;

/// <summary>
/// Imports saved games into GAME/INSTALLED/SAVES and repairs them there.
/// </summary>
static partial class GameImport
{
    internal static SaveImportResult ImportSaves(string root, string input, Action<string> report, bool applyPatches)
    {
        throw new NotImplementedException("Issue 5: GameImport.ImportSaves.");
    }

    internal static SaveRepairResult RepairSaves(string root, Action<string> report)
    {
        throw new NotImplementedException("Issue 5: GameImport.RepairSaves.");
    }
}
