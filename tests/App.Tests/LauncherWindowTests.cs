/*
 * Test the PlayWindow form and the program's entry point, and provide helpers that other test
 * classes share. NewRoot makes an empty, uniquely named folder under the temp path. RunProgram
 * calls the assembly's entry point by reflection with the argument array and returns its int
 * result.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class LauncherWindowTests
{
    internal static string NewRoot()
    {
        string root = Path.Combine(Path.GetTempPath(), "al-mars-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(root);
        return root;
    }

    static Control Find(Control parent, Func<Control, bool> match)
    {
        // Searches depth-first in pre-order: a matching child is returned before its own children
        // are searched, and null is returned when nothing matches.
        foreach (Control child in parent.Controls)
        {
            if (match(child)) return child;
            Control found = Find(child, match);
            if (found != null) return found;
        }
        return null;
    }

    [Fact]
    public void CheckboxIsSavedToOptionsAndLanguageSwitchTranslates()
    {
        string root = NewRoot();
        using (var window = new PlayWindow(new PlayOptions { Root = root }))
        {
            window.Show();
            var patches = (CheckBox)Find(window, c => c is CheckBox && c.AccessibleName == "Apply patches");
            // Unchecking the box alone must write the preference, because a fresh PlayOptions
            // reads the value from OPTIONS.INI while the window is still open.
            patches.Checked = false;
            var loaded = new PlayOptions { Root = root };
            loaded.LoadPreferences();
            Assert.False(loaded.ApplyPatches);
            ((Button)Find(window, c => c.Text == "FR")).PerformClick();
            Assert.NotNull(Find(window, c => c.Text == "JOUER"));
            Assert.Contains("language=fr", File.ReadAllText(Path.Combine(root, "OPTIONS.INI")));
        }
    }

    [Fact]
    public void InvalidOptionsLineIsRefused()
    {
        string root = NewRoot();
        // The unrecognized value maybe makes LoadPreferences throw instead of keeping a default.
        File.WriteAllText(Path.Combine(root, "OPTIONS.INI"), "apply-patches=maybe\r\n");
        var error = Assert.Throws<InvalidDataException>(() => new PlayOptions { Root = root }.LoadPreferences());
        Assert.Equal("Invalid apply-patches setting in OPTIONS.INI.", error.Message);
    }

    internal static int RunProgram(params string[] args)
    {
        return (int)typeof(PlayWindow).Assembly.EntryPoint.Invoke(null, new object[] { args });
    }

    [Fact]
    public void BugsReportAndPreviewAreWrittenFromTheCommandLine()
    {
        string root = NewRoot(), report = Path.Combine(root, "BUGS.TXT"), preview = Path.Combine(root, "preview.png");
        // Writing the bugs report needs no --root, and its text must mention the Mass Driver.
        Assert.Equal(0, RunProgram("--bugs-report", report));
        Assert.Contains("Mass Driver", File.ReadAllText(report));
        Assert.Equal(0, RunProgram("--root", root, "--ui-preview", preview));
        using (var image = System.Drawing.Image.FromFile(preview)) Assert.True(image.Width > 600);
    }
}
