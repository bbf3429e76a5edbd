/*
 * Creating a notebook makes it the active coordinate file. A new PlayWindow picks it up, and an
 * appended note is in the file after the window is disposed. Closing the notebook makes the
 * history path active again.
 */
using System.IO;
using Xunit;

public class NotebookTests
{
    [Fact]
    public void CreatedNotebookIsReopenedReceivesNotesAndCloses()
    {
        string root = LauncherWindowTests.NewRoot(), trip = Path.Combine(root, "NOTES", "TRIP.TXT"), note = "K-7  |  Rapport [RPTT #1]";
        Directory.CreateDirectory(Path.GetDirectoryName(trip));
        new CoordinateNotebooks(root).Create(trip);
        var options = new PlayOptions { Root = root };
        using (var window = new PlayWindow(options))
        {
            Assert.Equal(trip, options.CoordinateFile);
            Assert.Equal(note, options.AppendCoordinate(note));
        }
        Assert.Equal(note, File.ReadAllText(trip));
        new CoordinateNotebooks(root).Close(trip);
        Assert.Equal(CoordinateNotes.HistoryPath(root), new CoordinateNotebooks(root).ActivePath);
    }
}
