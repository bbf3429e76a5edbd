using System;

/// <summary>
/// Repairs the Mass Driver counters of the saves in a game folder.
/// </summary>
static class SaveRepairer
{
    internal static SaveRepairResult RepairDirectory(string gameDirectory, string version, Action<string> report)
    {
        throw new NotImplementedException("Issue 5: SaveRepairer.RepairDirectory.");
    }
}
