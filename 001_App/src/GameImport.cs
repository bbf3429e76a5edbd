using System;

/// <summary>
/// Imports the user's game into GAME/INSTALLED and the user's saves into its SAVES folder.
/// </summary>
static partial class GameImport
{
    internal static PreparedGame Prepare(string root, string input, Action<string> report)
    {
        throw new NotImplementedException("Issue 4: GameImport.Prepare.");
    }

    internal static string Target(string directory, string relative)
    {
        throw new NotImplementedException("Issue 4: GameImport.Target.");
    }
}
