/// <summary>
/// Result holders for game import: PreparedGame carries the game, ISO and CD paths, and
/// SaveImportResult counts save-import outcomes and formats them as one summary sentence.
/// </summary>
public sealed class PreparedGame { public string GameDirectory; public string IsoPath; public string CdDirectory; }
public sealed class SaveImportResult {
    public int Imported, Duplicates, Renamed, RepairedCounters, RepairSkipped;
    public override string ToString(){ return Imported+" saves imported, "+Duplicates+" identical copies skipped, "+Renamed+" renamed. "+RepairedCounters+" Mass Driver counters repaired"+(RepairedCounters>0?" (originals backed up)":"")+(RepairSkipped>0?"; "+RepairSkipped+" files skipped during repair":"")+"."; }
}
