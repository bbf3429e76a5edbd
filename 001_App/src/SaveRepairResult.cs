/// <summary>
/// Counts saves, repaired Mass Driver counters and skipped files, and formats them as one summary
/// line.
/// </summary>
public sealed class SaveRepairResult
{
    public int Files, Counters, Skipped;
    public override string ToString()
    {
        return Counters + " Mass Driver counters repaired in " + Files + " saves; " + Skipped + " files skipped. Originals kept in SAVES/BACKUP.";
    }
}
