/*
 * Entry point of the link handler: it accepts exactly one play or updates link, refuses to run
 * while an update is pending, runs the update check, and starts the game only for a play link.
 */
using System;
using System.Reflection;
using System.IO;
using System.Globalization;
using System.Net.Cache;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.Windows.Forms;

static class Protocol
{
    [STAThread]
    static int Main(string[] args)
    {
        try
        {
            if (args.Length != 1 || (!LaunchCommands.IsPlayLink(args[0]) && !LaunchCommands.IsUpdateLink(args[0])))
            {
                throw new ArgumentException("Unsupported AL-MARS link. / Lien AL-MARS non reconnu.");
            }
            var directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Same file name as ReleaseUpdates.PendingFile; while it exists, both link kinds stop
            // here.
            if (File.Exists(Path.Combine(directory, "UPDATE-PENDING.JSON")))
            {
                throw new IOException("An update was interrupted. Run the installer again to restore the previous loader. / Une mise à jour a été interrompue. Relance l’installateur pour rétablir l’ancien lanceur.");
            }
            var forUpdate = LaunchCommands.IsUpdateLink(args[0]);
            // Any UI language other than French gets English text, and an updates link doubles as
            // checkOnly.
            var mayPlay = ReleaseUpdates.BeforePlay(directory, System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "fr", forUpdate);
            if (mayPlay && !forUpdate) LaunchCommands.LaunchPlay(directory);
            return 0;
        }
        catch (Exception ex)
        {
            // Every error ends here as an error message box and exit code 1.
            MessageBox.Show(ex.Message, "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return 1;
        }
    }
}
