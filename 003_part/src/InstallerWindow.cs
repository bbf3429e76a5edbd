/*
 * Runs a bilingual French and English installer window that installs, updates or switches the
 * channel of a launcher under the user's local application data, then opens it. At construction it
 * reads the current-user registry key from Installation.RegistryPath to find an earlier install
 * and its language, and it lays out the controls. The install button and the return-to-stable
 * button each run their work on a background task and share the busy flag, which blocks closing
 * and disables the buttons. SetStatus keeps both language versions of the status, so
 * RefreshLanguage can redraw every text when the language changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;

internal sealed class InstallerWindow : Form
{
    /// <summary>
    /// Maps English error messages to French. ErrorText uses this only when French is selected and
    /// the message has no " / " separator; unknown messages stay in English.
    /// </summary>
    private static readonly Dictionary<string, string> Errors = new Dictionary<string, string>
    {
        { "Invalid package root.", "Racine du paquet invalide." }, { "Invalid package path.", "Chemin du paquet invalide." }, { "Duplicate or escaping package path.", "Chemin du paquet en double ou hors du dossier." }, { "The package cannot replace game files or personal settings.", "Le paquet ne peut pas remplacer le jeu ou les réglages personnels." }, { "Update path escapes the installation.", "Le chemin de mise à jour sort du dossier d’installation." }, { "A loader file conflicts with a directory.", "Un fichier du lanceur entre en conflit avec un dossier." }, { "A loader file is read-only.", "Un fichier du lanceur est en lecture seule." }, { "Invalid update recovery journal.", "Journal de récupération de mise à jour invalide." }, { "Invalid update backup path.", "Chemin de copie de sécurité invalide." }, { "Invalid update recovery file.", "Fichier de récupération de mise à jour invalide." }, { "The old loader backup is missing or damaged.", "La copie de l’ancien lanceur est introuvable ou endommagée." }, { "A newly created loader file has changed; recovery will not delete it.", "Un nouveau fichier du lanceur a changé ; la récupération le conserve." }, { "The registered AL-MARS installation is missing.", "L’installation AL-MARS enregistrée est introuvable." }, { "Another AL-MARS update is running.", "Une autre mise à jour AL-MARS est en cours." }, { "The update has no version information.", "La mise à jour ne contient pas d’information de version." }, { "The update contains personal files.", "La mise à jour contient des fichiers personnels." }, { "Backup verification failed.", "La vérification de la copie de sécurité a échoué." }, { "Installed update verification failed.", "La vérification de la mise à jour installée a échoué." }, { "Invalid AL-MARS version.", "Version AL-MARS invalide." }, { "Invalid AL-MARS version file.", "Fichier de version AL-MARS invalide." }
    };
    private readonly Button install = new Button();
    private readonly Label status = new Label();
    /// <summary>
    /// Current language; T and RefreshLanguage read it each time they run, so changing it takes
    /// effect on the next refresh.
    /// </summary>
    private bool english;
    private readonly Button french = new Button();
    private readonly Button englishButton = new Button();
    private readonly Label description = new Label();
    private readonly Label note = new Label();
    /// <summary>
    /// Both versions of the last status are kept so a language switch can show the same status in
    /// the other language.
    /// </summary>
    private string statusFrench = "", statusEnglish = "";
    /// <summary>
    /// Stays null until an install, update or channel switch succeeds, and then holds the
    /// installation folder. Once set, the install button only registers the protocol and launches,
    /// without reinstalling.
    /// </summary>
    private string installed;
    /// <summary>
    /// True while an operation runs. It blocks closing and keeps the buttons disabled.
    /// </summary>
    private bool busy;
    /// <summary>
    /// Set only when the registry key's Owner value matches Installation.Owner and its folder
    /// exists. The return-to-stable button requires it.
    /// </summary>
    private bool registeredInstallation;
    /// <summary>
    /// Default target, replaced by the registered folder when one is found.
    /// </summary>
    private string installationDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AL-MARS");
    private readonly Label pathLabel = new Label();
    private readonly TextBox launcherPath = new TextBox();
    private readonly Button openFolder = new Button();
    private readonly Button switchChannelButton = new Button();
    internal InstallerWindow(bool english)
    {
        this.english = english;
        Text = "AL-MARS — Alien Legacy"; ClientSize = new Size(680, 460);
        FormBorderStyle = FormBorderStyle.FixedDialog; MaximizeBox = false; StartPosition = FormStartPosition.CenterScreen;
        AutoScaleMode = AutoScaleMode.Dpi; BackColor = Color.FromArgb(25, 27, 30); ForeColor = Color.FromArgb(225, 228, 232);
        Font = new Font("Segoe UI", 10F);
        // The title shows the bundled build's version.
        var title = new Label { Text = "AL-MARS · " + BuildInfo.Version, Font = new Font("Segoe UI", 26F, FontStyle.Bold), Location = new Point(28, 20), Size = new Size(490, 52) };
        description.SetBounds(30, 82, 620, 48);
        note.SetBounds(30, 143, 620, 82); note.ForeColor = Color.Silver;
        french.SetBounds(546, 27, 46, 32); englishButton.SetBounds(602, 27, 46, 32);
        french.Text = "FR"; englishButton.Text = "EN";
        french.Name = "language-fr"; englishButton.Name = "language-en";
        french.AccessibleName = "Français"; englishButton.AccessibleName = "English";
        foreach (var button in new[] { french, englishButton })
        {
            button.FlatStyle = FlatStyle.Flat; button.FlatAppearance.BorderSize = 0; button.ForeColor = ForeColor;
        }
        french.Click += (_, __) => ChangeLanguage(false); englishButton.Click += (_, __) => ChangeLanguage(true);
        install.SetBounds(30, 242, 620, 43); install.BackColor = Color.FromArgb(181, 54, 50); install.ForeColor = Color.White;
        install.FlatStyle = FlatStyle.Flat;
        install.Text = T("Installer / mettre à jour et ouvrir PLAY-AL-MARS.exe", "Install / update and open PLAY-AL-MARS.exe");
        install.Click += async (_, __) => await InstallAndLaunch();
        status.SetBounds(30, 299, 620, 53);
        status.AccessibleRole = AccessibleRole.StaticText;
        try
        {
            // A missing key or a wrong Owner value leaves the defaults: no registered install, no
            // installed-version status, and the language passed in.
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Installation.RegistryPath))
            {
                if (key != null && (string)key.GetValue("Owner") == Installation.Owner)
                {
                    var directory = key.GetValue("InstallDirectory") as string;
                    if (directory != null && Directory.Exists(directory))
                    {
                        installationDirectory = Path.GetFullPath(directory);
                        registeredInstallation = true;
                        // A null result is reported as an older installation without version
                        // information.
                        var release = ReleaseUpdates.ReadLocal(directory);
                        SetStatus("Version déjà installée : " + (release == null ? "ancienne installation" : release.Version),
                            "Currently installed version: " + (release == null ? "older installation" : release.Version));
                        var options = Path.Combine(directory, "OPTIONS.INI");
                        if (File.Exists(options))
                        {
                            // Every matching line is applied, so the last language line in
                            // OPTIONS.INI wins over the constructor argument. RefreshLanguage at
                            // the end of the constructor then shows that language.
                            foreach (var line in File.ReadAllLines(options))
                            {
                                if (line.Trim().Equals("language=fr", StringComparison.OrdinalIgnoreCase)) this.english = false;
                                else if (line.Trim().Equals("language=en", StringComparison.OrdinalIgnoreCase)) this.english = true;
                            }
                        }
                    }
                }
            }
        }
        catch (Exception) { SetStatus("Installation à vérifier avant la mise à jour.", "Installation needs checking before updating."); }
        pathLabel.SetBounds(30, 357, 620, 23);
        launcherPath.SetBounds(30, 382, 620, 28);
        launcherPath.Name = "launcher-path";
        launcherPath.ReadOnly = true;
        launcherPath.BackColor = BackColor;
        launcherPath.ForeColor = ForeColor;
        openFolder.SetBounds(30, 418, 220, 30);
        openFolder.Name = "open-install-folder";
        openFolder.FlatStyle = FlatStyle.Flat;
        openFolder.UseVisualStyleBackColor = false;
        openFolder.BackColor = Color.FromArgb(235, 238, 242);
        openFolder.ForeColor = Color.FromArgb(25, 27, 30);
        openFolder.FlatAppearance.BorderColor = Color.FromArgb(180, 185, 192);
        openFolder.Click += (_, __) =>
        {
            try
            {
                // The folder is quoted so Explorer gets a path with spaces as one argument.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe", "\"" + installationDirectory + "\"") { UseShellExecute = true });
            }
            catch (Exception error)
            {
                MessageBox.Show(this, ErrorText(error.Message), "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        };
        Controls.AddRange(new Control[] { title, description, note, install, status, french, englishButton, pathLabel, launcherPath, openFolder });
        // The window is made taller so the channel button added below, which starts at y 462 and
        // is 36 high, fits inside 512.
        ClientSize = new Size(680, 512);
        switchChannelButton.SetBounds(30, 462, 620, 36);
        switchChannelButton.Name = "return-to-stable";
        switchChannelButton.FlatStyle = FlatStyle.Flat;
        switchChannelButton.ForeColor = ForeColor;
        switchChannelButton.Click += async (_, __) => await SwitchChannel();
        Controls.Add(switchChannelButton);
        RefreshLanguage();
        // Pressing Enter triggers install.
        AcceptButton = install;
        // Closing is refused while an operation runs, so the background work is not left without a
        // window. The success paths clear busy before calling Close.
        FormClosing += (_, e) => { if (busy) e.Cancel = true; };
    }
    private async Task SwitchChannel()
    {
        // Needs an idle window and a registered installation, the same conditions RefreshLanguage
        // uses to enable this button.
        if (busy || !registeredInstallation) return;
        const string channel = "stable";
        var question = T("Revenir à la version stable publiée ?", "Return to the published stable version?");
        if (MessageBox.Show(this, question + T(" Le jeu, les sauvegardes et les réglages seront conservés. Ferme le lanceur et le jeu avant de continuer.", " Your game, saves and settings will be preserved. Close the launcher and game before continuing."), "AL-MARS", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
        // Open folder and this button stay disabled until the finally block calls RefreshLanguage,
        // which recomputes them.
        busy = true; install.Enabled = false; switchChannelButton.Enabled = false; openFolder.Enabled = false;
        // Assigned inside the background delegate, so the finally block can remove the downloaded
        // file even when a later step fails.
        string download = null;
        try
        {
            // This runs before anything is downloaded, so a failure here skips the download and
            // goes straight to the error message.
            Installation.CheckProtocolOwner(Installation.RegistryPath);
            SetStatus("Téléchargement et installation du canal " + channel + "…", "Downloading and installing the " + channel + " channel…");
            Action installChannel = delegate()
            {
                // Because channel is the constant "stable", the stable fetch and download are the
                // branches taken.
                var release = channel == "stable" ? ReleaseUpdates.FetchStable() : ReleaseUpdates.FetchBeta();
                download = channel == "stable" ? ReleaseUpdates.DownloadStable(release) : ReleaseUpdates.DownloadBeta(release);
                Installation.ApplyChannelInstaller(download, release, installationDirectory, channel);
            };
            await Task.Run(installChannel);
            // Runs back on the window's thread after the background work has finished.
            Installation.RegisterProtocol(installationDirectory, Installation.RegistryPath);
            installed = installationDirectory;
            SetStatus("Canal " + channel + " installé. Jeu, sauvegardes et réglages conservés. Les mises à jour suivront ce canal.", "Installed " + channel + " channel. Game, saves and settings preserved. Updates will follow this channel.");
            MessageBox.Show(this, status.Text, "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Information);
            // busy is cleared first so the FormClosing handler lets the window close.
            busy = false; Close();
        }
        catch (Exception error)
        {
            SetStatus("Changement de canal interrompu. Réessaie.", "Channel switch interrupted. Please retry.");
            MessageBox.Show(this, ErrorText(error.Message), "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally
        {
            if (download != null)
            {
                // Deletes the download and then its folder. Directory.Delete is not recursive, so
                // a non-empty folder throws IOException, which is ignored along with access
                // errors.
                try { File.Delete(download); Directory.Delete(Path.GetDirectoryName(download)); }
                catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
            // Runs after the close on success as well as after a failure, and re-enables the
            // buttons for a retry.
            busy = false; install.Enabled = true; RefreshLanguage();
        }
    }
    /// <summary>
    /// Returns the French text or the English text, depending on the language in effect when it is
    /// called.
    /// </summary>
    private string T(string french, string en) { return english ? en : french; }
    internal void ChangeLanguage(bool useEnglish)
    {
        english = useEnglish; RefreshLanguage();
    }
    /// <summary>
    /// Shows the status in the current language and stores both versions for later refreshes.
    /// </summary>
    internal void SetStatus(string french, string en)
    {
        statusFrench = french; statusEnglish = en; status.Text = T(french, en);
    }
    /// <summary>
    /// Rebuilds every piece of language-dependent text and recomputes which buttons are enabled. It
    /// runs after a language change, after a target is chosen, and in each finally block.
    /// </summary>
    private void RefreshLanguage()
    {
        description.Text = T("Version du ", "Released ") + BuildInfo.ReleaseDate + "\n" +
            T("Installe ou mets à jour le lanceur, puis joue depuis zalvodex.example.", "Install or update the launcher, then play from zalvodex.example.");
        note.Text = T("Ton jeu, tes sauvegardes et tes réglages sont conservés.\nFerme PLAY-AL-MARS.exe et le jeu avant une mise à jour.\nL’ancien lanceur est sauvegardé dans UPDATE-BACKUPS. Le jeu n’est pas inclus.",
            "Your game, saves and settings are preserved.\nClose PLAY-AL-MARS.exe and the game before updating.\nThe previous loader is backed up in UPDATE-BACKUPS. No game is included.");
        // After a successful install the button only offers to open the launcher.
        install.Text = installed == null ? T("Installer / mettre à jour et ouvrir PLAY-AL-MARS.exe", "Install / update and open PLAY-AL-MARS.exe")
            : T("Ouvrir PLAY-AL-MARS.exe", "Open PLAY-AL-MARS.exe");
        switchChannelButton.Text = T("Revenir à la version stable", "Return to the stable version");
        // The folder must still exist at refresh time, so a deleted installation disables the
        // button.
        switchChannelButton.Enabled = !busy && registeredInstallation && Directory.Exists(installationDirectory);
        status.Text = T(statusFrench, statusEnglish);
        pathLabel.Text = T("Emplacement de PLAY-AL-MARS.exe (chemin copiable) :", "PLAY-AL-MARS.exe location (copyable path):");
        launcherPath.Text = Path.Combine(installationDirectory, "PLAY-AL-MARS.exe");
        launcherPath.AccessibleName = pathLabel.Text;
        openFolder.Text = T("Ouvrir le dossier", "Open folder");
        openFolder.Enabled = !busy && Directory.Exists(installationDirectory);
        // The selected language button gets the red accent and the other one gets the dark gray.
        french.BackColor = english ? Color.FromArgb(47, 49, 54) : Color.FromArgb(181, 54, 50);
        englishButton.BackColor = english ? Color.FromArgb(181, 54, 50) : Color.FromArgb(47, 49, 54);
        french.AccessibleDescription = english ? "Select French" : "Langue sélectionnée";
        englishButton.AccessibleDescription = english ? "Selected language" : "Choisir l’anglais";
    }
    private string ErrorText(string message) {
        var separator = message.IndexOf(" / ", StringComparison.Ordinal);
        // Messages of the form "English / French" are split at the first separator. For "Disk
        // full. / Disque plein.", English shows "Disk full." and French shows "Disque plein.".
        if (separator >= 0) return english ? message.Substring(0, separator) : message.Substring(separator + 3);
        string translated;
        return english || !Errors.TryGetValue(message, out translated) ? message : translated;
    }
    private async Task InstallAndLaunch()
    {
        // Each path through the method, including the early return when the user declines, reaches
        // the finally block that clears busy.
        busy = true; install.Enabled = false; openFolder.Enabled = false; switchChannelButton.Enabled = false;
        try
        {
            // When set, an earlier attempt already installed the files, so this retry skips
            // straight to registering the protocol and launching.
            if (installed == null)
            {
                // Checked before any files are touched, so a failure here leaves installed null
                // and shows the install-stopped status.
                Installation.CheckProtocolOwner(Installation.RegistryPath);
                var target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AL-MARS");
                using (var registration = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Installation.RegistryPath))
                {
                    // A registered folder that exists is updated in place. Unlike the constructor,
                    // this lookup does not compare the Owner value.
                    var registered = registration == null ? null : registration.GetValue("InstallDirectory") as string;
                    if (registered != null && Directory.Exists(registered)) target = Path.GetFullPath(registered);
                    else if (Directory.Exists(target) || File.Exists(target)) target += "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
                }
                installationDirectory = target;
                // Updates the copyable path and the folder button to the chosen target before the
                // work starts.
                RefreshLanguage();
                if (Directory.Exists(target)) SetStatus("Mise à jour en cours…", "Updating…");
                else SetStatus("Installation en cours…", "Installing…");
                var stableReturn = false;
                if (Directory.Exists(target))
                {
                    var localRelease = ReleaseUpdates.ReadLocal(target);
                    // The bundled release is described by its build's channel and version, so an
                    // installation on a different channel is compared against it to decide whether
                    // this is a return to stable.
                    var packagedRelease = new ReleaseInfo { Channel = BuildInfo.Channel, Version = BuildInfo.Version };
                    // Asks for confirmation only when IsStableReturn reports a move back to
                    // stable. Answering No returns without changes.
                    if (ReleaseUpdates.IsStableReturn(localRelease, packagedRelease))
                    {
                        if (MessageBox.Show(this, T("Revenir à la version stable " + BuildInfo.Version + " ? Le jeu, les sauvegardes et les réglages seront conservés. Les prochaines mises à jour suivront le canal stable.", "Return to stable version " + BuildInfo.Version + "? Your game, saves and settings will be preserved. Future updates will follow the stable channel."), "AL-MARS", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
                        stableReturn = true;
                    }
                }
                installed = await Task.Run(() =>
                {
                    // The package is an embedded manifest resource. Its hash,
                    // BuildInfo.PayloadSha256, goes to both Install and Update for them to check.
                    using (var payload = Assembly.GetExecutingAssembly().GetManifestResourceStream("al-mars-payload"))
                    {
                        // An existing folder is updated, with stableReturn passed along; otherwise
                        // a fresh install is done.
                        if (Directory.Exists(target)) Installation.Update(payload, target, BuildInfo.PayloadSha256, null, stableReturn);
                        else Installation.Install(payload, target, BuildInfo.PayloadSha256);
                        // installed is set only when the background work returns, so any exception
                        // leaves it null.
                        return target;
                    }
                });
            }
            Installation.RegisterProtocol(installed, Installation.RegistryPath);
            // The launcher is started with the window's current language code, "en" or "fr".
            LaunchCommands.LaunchPlay(installed, english ? "en" : "fr");
            SetStatus("AL-MARS " + BuildInfo.Version + " est prêt. Jeu, sauvegardes et réglages conservés.", "AL-MARS " + BuildInfo.Version + " is ready. Game, saves and settings preserved.");
            install.Text = T("Ouvrir PLAY-AL-MARS.exe", "Open PLAY-AL-MARS.exe");
            busy = false;
            Close();
        }
        catch (Exception error)
        {
            // The message tells the user whether the files were installed, in which case a retry
            // only launches, or whether the install itself must be repeated.
            if (installed == null)
                SetStatus("Installation interrompue. Réessaie.", "Installation stopped. Please retry.");
            else
                SetStatus("L’installation est conservée. Réessaie pour ouvrir PLAY-AL-MARS.exe.", "The installation was kept. Retry to open PLAY-AL-MARS.exe.");
            MessageBox.Show(this, ErrorText(error.Message), "AL-MARS", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        finally { busy = false; install.Enabled = true; RefreshLanguage(); }
    }
}
