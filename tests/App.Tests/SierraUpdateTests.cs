using System;
using System.IO;
using System.Linq;
using Xunit;

public class SierraUpdateTests
{
    static string Editions(string name) { return Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_EDITIONS"), name); }

    [Fact]
    public void Import100EndsIn101WithTheOriginalKept()
    {
        string root = LauncherWindowTests.NewRoot(), zip = Editions("AL-1.00.ZIP"), installed = Path.Combine(root, "GAME", "INSTALLED");
        Directory.CreateDirectory(Path.Combine(root, "DOSBOX"));
        File.Copy(Path.Combine(Environment.GetEnvironmentVariable("AL_MARS_LAYOUT"), "DOSBOX", "DOSBOX-X.EXE"), Path.Combine(root, "DOSBOX", "DOSBOX-X.EXE"));
        byte[] source = File.ReadAllBytes(zip);
        Assert.Equal(0, LauncherWindowTests.RunProgram("--root", root, "--input", zip, "--prepare-only", "--no-patches"));
        Assert.Equal(File.ReadAllBytes(Editions("1.01/AL.EXE")), File.ReadAllBytes(Path.Combine(installed, "AL.EXE")));
        Assert.Equal(File.ReadAllBytes(Editions("1.00/AL.EXE")), File.ReadAllBytes(Path.Combine(installed, "UPDATES", "SIERRA101", "AL.EXE")));
        Assert.Equal(source, File.ReadAllBytes(zip));
        // Sorting makes the comparison independent of directory enumeration order, and any
        // leftover working folder would fail it.
        Assert.Equal(new[] { Path.Combine(root, "DOSBOX"), Path.Combine(root, "GAME") }, Directory.GetDirectories(root).OrderBy(d => d));
    }

    [Fact]
    public void Import100WithoutDosboxXStopsAndChangesNothing()
    {
        string root = LauncherWindowTests.NewRoot();
        Assert.Equal("DOSBOX/DOSBOX-X.EXE is required for the automatic Sierra 1.01 update.", Assert.Throws<FileNotFoundException>(() => GameImport.Prepare(root, Editions("AL-1.00.ZIP"), delegate { })).Message);
        Assert.Empty(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
    }
}
