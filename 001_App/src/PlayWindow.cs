/*
 * Builds the launcher's main window, which imports a game archive, CD image or folder and saved
 * games, keeps the patch options, and starts the game through RunGame on a background thread.
 * Controls created in the constructor are moved onto a Game tab, and a Coordinates tab holds one
 * editable text box per notebook tracked by CoordinateNotebooks. The busy flag, set through
 * StartWork and SetBusy, blocks most actions while work runs. During that time the chosen notebook
 * is pinned in sessionCoordinatesPath, and the game writes back through the SetCoordinates and
 * AppendCoordinate callbacks placed in options. User edits are flushed to disk before switching
 * tabs, changing language, acting on files, starting work or closing. Captions are recorded once
 * in English and translated through T on each language change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EmulatorPatch;

/// <summary>
/// Single-window form whose state is shared between UI-thread handlers and one worker thread at a
/// time; worker callbacks reach the UI only through Invoke or BeginInvoke.
/// </summary>
internal sealed class PlayWindow : Form {
    /// <summary>
    /// Untranslated caption of each control, recorded once by CaptureCaptions so RefreshLanguage
    /// always translates from the source text rather than from an already translated string.
    /// </summary>
    readonly Dictionary<Control, string> captions = new Dictionary<Control, string>();
    readonly Dictionary<Control, string> accessibleCaptions = new Dictionary<Control, string>();
    readonly Button french, english;
    readonly TabControl tabs, coordinateTabs;
    readonly TabPage gameTab, coordinatesTab;
    /// <summary>
    /// Untranslated form of the current status text, kept so a language switch can translate the
    /// message again.
    /// </summary>
    string rawMessage;
    /// <summary>
    /// Notebook chosen when PLAY was pressed; while set, game callbacks write to it even if the
    /// user selects another tab, and SetBusy(false) clears it.
    /// </summary>
    string sessionCoordinatesPath;
    readonly CoordinateNotebooks coordinateNotebooks;
    readonly Button newCoordinateFile, openCoordinateFile, closeCoordinateFile;
    /// <summary>
    /// Text box per notebook path, compared without case; the history notebook reuses the
    /// coordinates box instead of a new one.
    /// </summary>
    readonly Dictionary<string, TextBox> coordinateViews = new Dictionary<string, TextBox>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Paths whose text box the user changed and that are not yet written to disk.
    /// </summary>
    readonly HashSet<string> editedCoordinates = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// True while RefreshCoordinateView writes text, so the resulting TextChanged is not counted as
    /// a user edit.
    /// </summary>
    bool renderingCoordinates;
    /// <summary>
    /// Notebook content as last loaded or saved, before TranslateDisplay converts it for the
    /// current language.
    /// </summary>
    readonly Dictionary<string,string> coordinateTexts = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Load failure message per path; a path listed here is shown read-only with the error text.
    /// </summary>
    readonly Dictionary<string,string> coordinateErrors = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Set while tabs are added or selected in code, so CoordinateSelectionChanged does not run
    /// halfway through the update.
    /// </summary>
    bool updatingCoordinateTabs;
    readonly PlayOptions options;
    readonly Label message;
    readonly TextBox coordinates;
    readonly Button play, importFile, importFolder, saveZip, saveFolder, repairSaves;
    readonly CheckBox exploration, explorationWasd, randomPortraits, applyPatches, mods;
    bool busy;
    bool browserSessionActive;
    /// <summary>
    /// Volatile because the worker thread reads it through the cancellation delegate handed to
    /// RunGame while the UI thread sets it.
    /// </summary>
    volatile bool browserClosing;
    readonly Label editionFooter;
    readonly LinkLabel donateLink;
    readonly Color bg = Color.FromArgb(22, 23, 26), ink = Color.FromArgb(236, 233, 225), muted = Color.FromArgb(174, 175, 178), accent = Color.FromArgb(199, 94, 61);

    public PlayWindow(PlayOptions settings) {
        Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
        // The WASD option starts from NavigationEnabled, and the AZERTY flag is cleared here and
        // again in the WASD handler below.
        options = settings; options.ExplorationWasd = options.NavigationEnabled; options.ExplorationAzerty = false;
        Text = "AL-MARS v" + LauncherVersion.Current; ClientSize = new Size(674, 866); Padding = new Padding(12);
        BackColor = bg; ForeColor = ink; Font = new Font("Segoe UI", 10);
        FormBorderStyle = FormBorderStyle.Sizable; MaximizeBox = true; StartPosition = FormStartPosition.CenterScreen;
        MinimumSize = SizeFromClientSize(new Size(674, 400));
        // Title bar height is the difference between window and client height for the same client
        // size.
        int titleBarHeight = SizeFromClientSize(ClientSize).Height - ClientSize.Height;
        // Fits the window to the screen: with a working area of 768 and a 31-pixel title bar,
        // 768-31-20 gives 717, so the height becomes min(866, 717) = 717, and it never drops below
        // 250.
        ClientSize = new Size(ClientSize.Width, Math.Min(ClientSize.Height, Math.Max(250, Screen.FromControl(this).WorkingArea.Height - titleBarHeight - 20)));

        Controls.Add(new Label { Text = "AL-MARS v" + LauncherVersion.Current, Location = new Point(30, 24), Size = new Size(450, 20), ForeColor = accent, Font = new Font("Segoe UI", 10, FontStyle.Bold) });
        french = ButtonAt("FR", new Point(518, 19), new Size(44, 30));
        english = ButtonAt("EN", new Point(570, 19), new Size(44, 30));
        french.AccessibleName = "Français";
        english.AccessibleName = "English";
        Controls.Add(french);
        Controls.Add(english);
        french.Click += delegate { ChangeLanguage("fr"); };
        english.Click += delegate { ChangeLanguage("en"); };
        Controls.Add(new Label { Text = "ALIEN LEGACY", Location = new Point(28, 52), Size = new Size(590, 45), Font = new Font("Segoe UI", 26, FontStyle.Bold) });
        Controls.Add(new Label { Text = "Bring your game. Play on this PC or in your browser.", Location = new Point(30, 107), Size = new Size(590, 24), ForeColor = muted });

        Panel drop = new Panel { Location = new Point(30, 150), Size = new Size(590, 110), BackColor = Color.FromArgb(32, 34, 38), AllowDrop = true };
        Controls.Add(drop);
        drop.Controls.Add(new Label { Text = "DROP YOUR ZIP, ISO OR GAME FOLDER HERE", Location = new Point(18, 14), Size = new Size(554, 22), Font = new Font("Segoe UI", 10, FontStyle.Bold) });
        importFile = ButtonAt("IMPORT ZIP / ISO", new Point(18, 55), new Size(184, 36));
        importFolder = ButtonAt("IMPORT FOLDER", new Point(216, 55), new Size(170, 36));
        drop.Controls.Add(importFile); drop.Controls.Add(importFolder);
        importFile.Click += delegate {
            using (OpenFileDialog d = new OpenFileDialog { Title = T("Import Alien Legacy"), Filter = T("Game archives and CD images (*.zip;*.iso)|*.zip;*.iso"), CheckFileExists = true }) if (d.ShowDialog(this) == DialogResult.OK) Import(d.FileName);
        };
        importFolder.Click += delegate {
            using (FolderBrowserDialog d = new FolderBrowserDialog { Description = T("Select the folder containing your Alien Legacy game"), ShowNewFolderButton = false }) if (d.ShowDialog(this) == DialogResult.OK) Import(d.SelectedPath);
        };
        // A drop is accepted only while idle and only when it carries files.
        drop.DragEnter += delegate(object sender, DragEventArgs e) { if (!busy && e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy; };
        // Exactly one dropped path is imported; several paths only set a message, which SetMessage
        // then translates.
        drop.DragDrop += delegate(object sender, DragEventArgs e) { string[] paths=(string[])e.Data.GetData(DataFormats.FileDrop); if(paths.Length==1)Import(paths[0]); else SetMessage("Import one game archive or folder at a time."); };

        play = ButtonAt("PLAY", new Point(30, 276), new Size(590, 48)); play.BackColor = accent; play.ForeColor = Color.White; play.Font = new Font("Segoe UI", 12, FontStyle.Bold); Controls.Add(play);
        Panel saves = new Panel { Location = new Point(30, 343), Size = new Size(590, 129), BackColor = Color.FromArgb(32, 34, 38), AllowDrop = true };
        Controls.Add(saves);
        saves.Controls.Add(new Label { Text = "IMPORT SAVED GAMES", Location = new Point(18, 12), Size = new Size(554, 22), Font = new Font("Segoe UI", 10, FontStyle.Bold) });
        saveZip = ButtonAt("SAVES FROM ZIP", new Point(18, 45), new Size(164, 36));
        saveFolder = ButtonAt("SAVES FROM FOLDER", new Point(192, 45), new Size(190, 36));
        repairSaves = ButtonAt("REPAIR SAVES", new Point(392, 45), new Size(180, 36));
        saves.Controls.Add(saveZip); saves.Controls.Add(saveFolder); saves.Controls.Add(repairSaves);
        // Repair runs on the worker thread; its result's ToString becomes the status, and the 0 or
        // 1 returned tells StartWork whether to show a warning box.
        repairSaves.Click += delegate { StartWork(delegate { try { SetMessage(GameImport.RepairSaves(options.Root, SetMessage).ToString()); return 0; } catch (Exception ex) { SetMessage(ex.Message); return 1; } }, false); };
        saves.Controls.Add(new Label { Text = "Mass Driver repair runs with Apply patches. Originals are backed up.", Location = new Point(18, 94), Size = new Size(554, 26), ForeColor = muted, Font = new Font("Segoe UI", 9) });
        saveZip.Click += delegate {
            using (OpenFileDialog d = new OpenFileDialog { Title = T("Import Alien Legacy saves"), Filter = T("Save archives (*.zip)|*.zip"), CheckFileExists = true }) if (d.ShowDialog(this) == DialogResult.OK) ImportSaves(d.FileName);
        };
        saveFolder.Click += delegate {
            using (FolderBrowserDialog d = new FolderBrowserDialog { Description = T("Select your SAVES folder or a folder containing saved games"), ShowNewFolderButton = false }) if (d.ShowDialog(this) == DialogResult.OK) ImportSaves(d.SelectedPath);
        };
        saves.DragEnter += delegate(object sender, DragEventArgs e) { if (!busy && e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy; };
        saves.DragDrop += delegate(object sender, DragEventArgs e) { string[] paths=(string[])e.Data.GetData(DataFormats.FileDrop); if(paths.Length==1)ImportSaves(paths[0]); else SetMessage("Import one save folder or ZIP at a time."); };

        Button documentation = ButtonAt("KNOWN BUGS / PATCH COVERAGE", new Point(30, 489), new Size(590, 38));
        Controls.Add(documentation);
        documentation.Click += delegate { using (KnownBugsWindow w = new KnownBugsWindow(options.Language)) w.ShowDialog(this); };
        // Each option is a captionless check box plus a separate label; AccessibleName gives
        // screen readers the caption the box itself lacks.
        applyPatches = new CheckBox { AccessibleName="Apply patches", Location = new Point(30, 537), Size = new Size(24, 28), Checked = options.ApplyPatches, ForeColor = ink }; Controls.Add(applyPatches);
        { Label l=new Label{Text="Apply patches",Location=new Point(56,537),Size=new Size(175,28),ForeColor=ink,TextAlign=ContentAlignment.MiddleLeft};Controls.Add(l);l.Click+=delegate{if(applyPatches.Enabled)applyPatches.Checked=!applyPatches.Checked;}; }
        // This option and the three after it start enabled only when patches are applied.
        exploration = new CheckBox { AccessibleName="Remove the extra exploration day", Location = new Point(246, 537), Size = new Size(24, 28), Checked = options.ExplorationNoDayCost, Enabled = options.ApplyPatches, ForeColor = ink }; Controls.Add(exploration);
        { Label l=new Label{Text="Remove the extra exploration day",Location=new Point(272,537),Size=new Size(348,28),ForeColor=ink,TextAlign=ContentAlignment.MiddleLeft};Controls.Add(l);l.Click+=delegate{if(exploration.Enabled)exploration.Checked=!exploration.Checked;}; }
        explorationWasd = new CheckBox { AccessibleName="WASD / ZQSD", Location = new Point(30, 573), Size = new Size(24, 28), Checked = options.ExplorationWasd, Enabled = options.ApplyPatches, ForeColor = ink }; Controls.Add(explorationWasd);
        { Label l=new Label{Text="WASD / ZQSD",Location=new Point(56,573),Size=new Size(180,28),ForeColor=ink,TextAlign=ContentAlignment.MiddleLeft};Controls.Add(l);l.Click+=delegate{if(explorationWasd.Enabled)explorationWasd.Checked=!explorationWasd.Checked;}; }
        randomPortraits = new CheckBox { AccessibleName="Random scientists", Location = new Point(246, 573), Size = new Size(24, 28), Checked = options.RandomPortraits, Enabled = options.ApplyPatches, ForeColor = ink }; Controls.Add(randomPortraits);
        { Label l=new Label{Text="Random scientists",Location=new Point(272,573),Size=new Size(348,28),ForeColor=ink,TextAlign=ContentAlignment.MiddleLeft};Controls.Add(l);l.Click+=delegate{if(randomPortraits.Enabled)randomPortraits.Checked=!randomPortraits.Checked;}; }
        mods = new CheckBox { AccessibleName="Mods", Location = new Point(30, 609), Size = new Size(24, 28), Checked = options.Mods, Enabled = options.ApplyPatches, ForeColor = ink }; Controls.Add(mods);
        { Label l=new Label{Text="Mods",Location=new Point(56,609),Size=new Size(175,28),ForeColor=ink,TextAlign=ContentAlignment.MiddleLeft};Controls.Add(l);l.Click+=delegate{if(mods.Enabled)mods.Checked=!mods.Checked;}; }
        Button modsHelp = ButtonAt("MODS / WHAT CHANGES", new Point(246, 609), new Size(374, 28));
        Controls.Add(modsHelp);
        modsHelp.Click += delegate { using (ModsWindow w = new ModsWindow(options.Language)) w.ShowDialog(this); };
        // Each toggle updates options at once and saves preferences; if saving throws, the value
        // still holds for this session and the error goes to the status line.
        mods.CheckedChanged += delegate { options.Mods = mods.Checked; try { options.SavePreferences(); } catch (Exception ex) { SetMessage("Setting applies to this session; could not save it: "+ex.Message); } };
        randomPortraits.CheckedChanged += delegate { options.RandomPortraits = randomPortraits.Checked; try { options.SavePreferences(); } catch (Exception ex) { SetMessage("Setting applies to this session; could not save it: "+ex.Message); } };
        exploration.CheckedChanged += delegate { options.ExplorationNoDayCost = exploration.Checked; try { options.SavePreferences(); } catch (Exception ex) { SetMessage("Setting applies to this session; could not save it: "+ex.Message); } };
        explorationWasd.CheckedChanged += delegate { options.ExplorationWasd = explorationWasd.Checked; options.ExplorationAzerty = false; try { options.SavePreferences(); } catch (Exception ex) { SetMessage("Setting applies to this session; could not save it: "+ex.Message); } };
        // Turning patches on or off re-evaluates every dependent control, still keeping them
        // disabled while busy.
        applyPatches.CheckedChanged += delegate { options.ApplyPatches = applyPatches.Checked; exploration.Enabled = explorationWasd.Enabled = randomPortraits.Enabled = mods.Enabled = repairSaves.Enabled = !busy && options.ApplyPatches; try { options.SavePreferences(); } catch (Exception ex) { SetMessage("Setting applies to this session; could not save it: "+ex.Message); } };
        repairSaves.Enabled = options.ApplyPatches;
        // The starting message depends on whether GAME/INSTALLED/AL.EXE exists under the game
        // root.
        message = new Label { Text = File.Exists(Path.Combine(options.Root, "GAME", "INSTALLED", "AL.EXE")) ? "Game found. Press PLAY or import saved games." : "Import your ZIP, ISO or game folder above.", Location = new Point(30, 649), Size = new Size(590, 57), ForeColor = muted }; Controls.Add(message);

        // Serves as the text box for the history notebook; AddCoordinateView reuses it for that
        // path.
        coordinates = new TextBox { AccessibleName = "Last coordinates read", Dock = DockStyle.Fill, Multiline = true, ReadOnly = false, ScrollBars = ScrollBars.Vertical, BackColor = Color.FromArgb(32, 34, 38), ForeColor = ink, BorderStyle = BorderStyle.None, Font = new Font("Consolas", 12), Text = "" };
        // Callbacks handed to the game run through options; they may be called from worker
        // threads, which is why both marshal to the UI thread.
        options.Coordinates = SetCoordinates;
        options.AppendCoordinate = AppendCoordinate;
        // If opening the notebooks fails, the two-argument constructor is used instead and the
        // failure is shown in the status line.
        try { coordinateNotebooks = new CoordinateNotebooks(options.Root); } catch (Exception ex) { coordinateNotebooks = new CoordinateNotebooks(options.Root,false); message.Text = "Coordinate notes unavailable: "+ex.Message; }
        coordinateTabs = new TabControl { Dock = DockStyle.Fill, Padding = new Point(12, 5), ShowToolTips = true };
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 52, Padding = new Padding(6), WrapContents = false };
        newCoordinateFile = ButtonAt("New TXT", Point.Empty, new Size(150,34));
        openCoordinateFile = ButtonAt("Open TXT", Point.Empty, new Size(150,34));
        closeCoordinateFile = ButtonAt("Close tab", Point.Empty, new Size(150,34));
        buttons.Controls.AddRange(new Control[]{newCoordinateFile,openCoordinateFile,closeCoordinateFile});
        updatingCoordinateTabs = true;
        // Adds one tab per known notebook, each loaded by AddCoordinateView, then selects the
        // active one before the selection handler is attached.
        foreach (string path in coordinateNotebooks.Paths) AddCoordinateView(path);
        SelectCoordinateView(coordinateNotebooks.ActivePath);
        updatingCoordinateTabs = false;
        options.CoordinateFile = coordinateNotebooks.ActivePath;
        coordinateTabs.SelectedIndexChanged += delegate { CoordinateSelectionChanged(); };
        // OverwritePrompt is off because CreateCoordinateFile itself rejects an existing file, and
        // CoordinateFileAction shows that error in a warning box.
        newCoordinateFile.Click += delegate { CoordinateFileAction(delegate {
            using(SaveFileDialog d=new SaveFileDialog{Title=T("New coordinate file"),Filter=T("Text files (*.txt)|*.txt"),DefaultExt="txt",AddExtension=true,OverwritePrompt=false,CheckPathExists=true,InitialDirectory=CoordinateDialogDirectory(),FileName=NextCoordinateFilename()})
                if(d.ShowDialog(this)==DialogResult.OK)CreateCoordinateFile(d.FileName);
        });};
        openCoordinateFile.Click += delegate { CoordinateFileAction(delegate {
            using(OpenFileDialog d=new OpenFileDialog{Title=T("Open coordinate file"),Filter=T("Text files (*.txt)|*.txt"),CheckFileExists=true,Multiselect=false,InitialDirectory=CoordinateDialogDirectory()})
                if(d.ShowDialog(this)==DialogResult.OK)OpenCoordinateFile(d.FileName);
        });};
        closeCoordinateFile.Click += delegate { CoordinateFileAction(CloseCoordinateFile); };
        editionFooter = new Label { Name="editionFooter", Text = "English 1.01 / CD 1.10  ·  Saves shared by DOSBox and browser", Location = new Point(message.Left, message.Bottom + 10), AutoSize=true, MaximumSize=new Size(590,0), Font = new Font("Segoe UI",8), ForeColor = muted }; Controls.Add(editionFooter);

        // PLAY asks for the play mode, then fixes the selected notebook as the session target
        // before the worker starts.
        play.Click += delegate {
            using (PlayModeWindow modeDialog = new PlayModeWindow(options.Language)) if (modeDialog.ShowDialog(this) == DialogResult.OK) {
                options.Browser = modeDialog.Browser;
                options.ClassicDosbox = modeDialog.ClassicDosbox;
                options.CoordinateFile = SelectedCoordinatePath;
                sessionCoordinatesPath = options.CoordinateFile;
                // The cancellation delegate lets a browser run notice that the window asked to
                // close.
                StartWork(delegate { return RunGame(options, SetMessage, delegate { return browserClosing; }); }, options.Browser);
            }
        };

        // AutoScrollMinSize lets the fixed-position layout scroll when the window is shorter than
        // its content; RefreshLanguage recomputes it later.
        gameTab = new TabPage("Game") { Name="gameTab", BackColor = bg, ForeColor = ink, AutoScroll=true, AutoScrollMinSize=new Size(0,730), Padding = Padding.Empty, UseVisualStyleBackColor = false };
        // Every control added so far is copied out and re-added to the Game tab, which moves it
        // off the form.
        Control[] orig = new Control[Controls.Count]; Controls.CopyTo(orig, 0); gameTab.Controls.AddRange(orig);
        coordinatesTab = new TabPage("Coordinates") { Name="coordinatesTab", BackColor = coordinates.BackColor, ForeColor=ink, Padding = Padding.Empty, UseVisualStyleBackColor = false };
        coordinatesTab.Controls.Add(coordinateTabs); coordinatesTab.Controls.Add(buttons);
        tabs = new TabControl { Dock = DockStyle.Fill, Alignment = TabAlignment.Bottom, Padding = new Point(14,6) };
        tabs.TabPages.Add(gameTab); tabs.TabPages.Add(coordinatesTab); tabs.SelectedTab = gameTab;
        Controls.Add(tabs);
        // The link target is kept in Tag and opened through the shell on click.
        donateLink = new LinkLabel { Name = "donateLink", Text = "Donate · SampleHandle", AccessibleName = "Donate · SampleHandle", AccessibleDescription = "PayPal.me / SampleHandle", Tag = "https://paypal.me/SampleHandle", AutoSize = true, Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Font = new Font("Segoe UI", 9, FontStyle.Bold), BackColor = bg, LinkColor = accent, ActiveLinkColor = ink, VisitedLinkColor = accent, LinkBehavior = LinkBehavior.HoverUnderline };
        donateLink.LinkClicked += delegate {
            try { Process.Start(new ProcessStartInfo((string)donateLink.Tag){ UseShellExecute = true }); donateLink.LinkVisited = true; }
            catch (Exception ex) { SetMessage("Could not open donation link: "+ex.Message); }
        };
        // The link sits on the form above the tab strip and is repositioned on every layout and
        // size change; CaptureCaptions has to run after all controls exist and before the first
        // RefreshLanguage.
        Controls.Add(donateLink); donateLink.BringToFront(); Layout += delegate { LayoutDonationLink(); }; Shown += delegate { LayoutDonationLink(); }; tabs.Resize += delegate { LayoutDonationLink(); }; donateLink.SizeChanged += delegate { LayoutDonationLink(); }; CaptureCaptions(this); rawMessage = message.Text; RefreshLanguage();
        // Closing is cancelled if pending notebook edits cannot be saved.
        FormClosing += delegate(object sender, FormClosingEventArgs e) {
            if (!TrySaveCoordinateEdits()) e.Cancel = true;
            // While work runs the window stays open; for a browser session it raises
            // browserClosing, and StartWork's completion then calls Close again once the worker
            // returns.
            if (busy) {
                e.Cancel = true;
                if (browserSessionActive) {
                    browserClosing = true;
                    SetMessage("Closing the browser session...");
                } else SetMessage("Close the game and wait for this operation to finish before exiting.");
            }
        };
    }
    string T(string text){ return LauncherText.Translate(text, options.Language); }
    /// <summary>
    /// Places the donation link at the right end of the bottom tab strip, centred on the first tab
    /// header: with a 30-pixel tab and a 17-pixel link it sits (30-17)/2 = 6 pixels below the tab's
    /// top.
    /// </summary>
    void LayoutDonationLink(){
        if(!tabs.IsHandleCreated) return;
        Rectangle tab=tabs.GetTabRect(0); if(tab.Width<=0 || tab.Height<=0) return;
        donateLink.Location=new Point(tabs.Right-donateLink.Width-4,tabs.Top+tab.Top+(tab.Height-donateLink.Height)/2);
    }
    /// <summary>
    /// The notebook shown in the selected tab, or the active notebook when no tab is selected.
    /// </summary>
    string SelectedCoordinatePath { get {
        if(coordinateTabs.SelectedTab!=null) return (string)coordinateTabs.SelectedTab.Tag;
        return coordinateNotebooks.ActivePath;
    } }
    static bool SameCoordinatePath(string first,string second){ return string.Equals(first,second,StringComparison.OrdinalIgnoreCase); }
    /// <summary>
    /// Dialogs open in the selected notebook's folder, or in the game root when that folder does
    /// not exist.
    /// </summary>
    string CoordinateDialogDirectory(){
        string directory=Path.GetDirectoryName(SelectedCoordinatePath);
        return Directory.Exists(directory)?directory:options.Root;
    }
    /// <summary>
    /// Picks the first free name from 2 up: if COORDINATES-2.TXT and COORDINATES-3.TXT exist in the
    /// dialog folder, it returns COORDINATES-4.TXT.
    /// </summary>
    string NextCoordinateFilename(){
        int index=2; string name;
        do{name="COORDINATES-"+(index++)+".TXT";}while(File.Exists(Path.Combine(CoordinateDialogDirectory(),name)));
        return name;
    }
    /// <summary>
    /// Creates a tab and view for a notebook path once; a second call for the same path does
    /// nothing.
    /// </summary>
    void AddCoordinateView(string path){
        if(coordinateViews.ContainsKey(path))return;
        TextBox view=SameCoordinatePath(path,CoordinateNotes.HistoryPath(Path.GetFullPath(options.Root)))
            ?coordinates:new TextBox{Dock=DockStyle.Fill,Multiline=true,ReadOnly=false,ScrollBars=ScrollBars.Vertical,BackColor=coordinates.BackColor,ForeColor=coordinates.ForeColor,BorderStyle=BorderStyle.None,Font=coordinates.Font};
        TabPage page=new TabPage(Path.GetFileNameWithoutExtension(path)){Tag=path,BackColor=coordinates.BackColor,Padding=Padding.Empty,UseVisualStyleBackColor=false};
        // Typing marks the path as edited, but not while the text is rendered in code or while the
        // view is read-only after a load error.
        view.TextChanged+=delegate{if(!renderingCoordinates && !view.ReadOnly)editedCoordinates.Add(path);};
        // Edits are saved when the pointer or the focus leaves the box.
        view.MouseLeave+=delegate{TrySaveCoordinateEdits();};
        view.Leave+=delegate{TrySaveCoordinateEdits();};
        coordinateViews.Add(path,view);page.Controls.Add(view);coordinateTabs.TabPages.Add(page);LoadCoordinateView(path);
    }
    /// <summary>
    /// Reads a notebook into coordinateTexts; the history file may not exist yet and then reads as
    /// empty, while any other missing file becomes a stored error.
    /// </summary>
    void LoadCoordinateView(string path){
        try{
            if(!File.Exists(path) && !SameCoordinatePath(path,CoordinateNotes.HistoryPath(Path.GetFullPath(options.Root))))throw new FileNotFoundException(T("Coordinate TXT file not found."),path);
            coordinateTexts[path]=File.Exists(path)?File.ReadAllText(path,Encoding.UTF8):"";coordinateErrors.Remove(path);
        }catch(Exception ex){coordinateErrors[path]=ex.Message;}
        RefreshCoordinateView(path);
    }
    /// <summary>
    /// Shows either the translated error, read-only, or the stored text converted for the current
    /// language, with renderingCoordinates guarding against false edit marks.
    /// </summary>
    void RefreshCoordinateView(string path){
        TextBox view=coordinateViews[path];renderingCoordinates=true;
        try{
            string text;string error;view.ReadOnly=coordinateErrors.TryGetValue(path,out error);
            view.Text=view.ReadOnly?T("Coordinate notes unavailable: ")+T(error):CoordinateNotes.TranslateDisplay(coordinateTexts.TryGetValue(path,out text)?text:"",options.Language);
        }finally{renderingCoordinates=false;}
        view.AccessibleName=T("Last coordinates read")+" — "+Path.GetFileName(path);view.AccessibleDescription=path;
    }
    /// <summary>
    /// Selects the first tab whose path matches; nothing changes when no tab matches.
    /// </summary>
    void SelectCoordinateView(string path){
        foreach(TabPage page in coordinateTabs.TabPages)if(SameCoordinatePath((string)page.Tag,path)){coordinateTabs.SelectedTab=page;break;}
    }
    /// <summary>
    /// File buttons are off while busy, and the history notebook can never be closed.
    /// </summary>
    void RefreshCoordinateSelection(){
        string path=SelectedCoordinatePath;
        newCoordinateFile.Enabled=openCoordinateFile.Enabled=!busy;
        closeCoordinateFile.Enabled=!busy && !SameCoordinatePath(path,CoordinateNotes.HistoryPath(Path.GetFullPath(options.Root)));
    }
    /// <summary>
    /// Saves pending edits, then shows the newly selected notebook; if saving fails it stops before
    /// reloading, so the unsaved edits stay in their box.
    /// </summary>
    void CoordinateSelectionChanged(){
        if(updatingCoordinateTabs)return;
        if(!TrySaveCoordinateEdits()){return;}
        string path=SelectedCoordinatePath;
        // During a run the session notebook is rendered from memory, which the game callbacks keep
        // current, instead of being read again from disk.
        if(busy && SameCoordinatePath(path,sessionCoordinatesPath)) RefreshCoordinateView(path);
        else LoadCoordinateView(path);
        // The selection is stored as the active notebook only while idle, so a running game keeps
        // its own target.
        if(!busy)try{coordinateNotebooks.Select(path);options.CoordinateFile=path;}
            catch(Exception ex){SetMessage("Setting applies to this session; could not save it: "+ex.Message);}
        RefreshCoordinateSelection();
    }
    /// <summary>
    /// Runs a notebook file action only while idle and after pending edits are saved; any exception
    /// it throws becomes a warning box.
    /// </summary>
    void CoordinateFileAction(Action action){
        if(busy || !TrySaveCoordinateEdits())return;
        try{action();}catch(Exception ex){MessageBox.Show(this,T("Coordinate notes unavailable: ")+T(ex.Message),"AL-MARS",MessageBoxButtons.OK,MessageBoxIcon.Warning);}
    }
    /// <summary>
    /// Writes a view's text only if it was edited, converting it with TranslateDisplay for "fr" so
    /// the file holds the same form whichever language is on screen.
    /// </summary>
    void SaveCoordinateEdits(string path){
        if(!editedCoordinates.Contains(path))return;
        string saved=CoordinateNotes.TranslateDisplay(coordinateViews[path].Text,"fr");
        CoordinateNotes.SaveHistory(path,saved);coordinateTexts[path]=saved;editedCoordinates.Remove(path);
    }
    bool TrySaveCoordinateEdits(){
        // Iterates over a copy because SaveCoordinateEdits removes entries from the set; the first
        // failure stops the loop and leaves the remaining paths marked.
        try{foreach(string path in new List<string>(editedCoordinates))SaveCoordinateEdits(path);return true;}
        catch(Exception ex){SetMessage("Coordinate notes unavailable: "+ex.Message);return false;}
    }
    /// <summary>
    /// Game notes go to the session notebook, or to the active one when no session is running.
    /// </summary>
    string AppendCoordinate(string note){
        string active=sessionCoordinatesPath ?? coordinateNotebooks.ActivePath;
        return AppendCoordinateTo(active,note);
    }
    /// <summary>
    /// Adds a note to the top of a notebook and returns its full text, using a blocking Invoke
    /// because the caller needs that result.
    /// </summary>
    string AppendCoordinateTo(string path,string note){
        if(InvokeRequired)return (string)Invoke(new Func<string>(delegate{return AppendCoordinateTo(path,note);}));
        // Pending user edits are written first so the note is added to them rather than replacing
        // them.
        SaveCoordinateEdits(path);
        string text;coordinateTexts.TryGetValue(path,out text);text=text ?? "";
        // A note that already equals a whole line is not added again, and the text is returned
        // unchanged.
        if(Array.IndexOf(text.Split(new[]{"\r\n","\n"},StringSplitOptions.None),note)>=0)return text;
        TextBox view=coordinateViews[path];
        int start=view.SelectionStart,length=view.SelectionLength,oldLength=view.TextLength;
        bool focused=view.Focused;
        // Newest note first: a note added to empty text is the whole text, otherwise it is
        // followed by a line break and the old text.
        string updated=note+(text.Length==0?"":"\r\n"+text);
        CoordinateNotes.SaveHistory(path,updated);coordinateTexts[path]=updated;coordinateErrors.Remove(path);
        RefreshCoordinateView(path);text=updated;
        if(focused){
            // Keeps the caret on the same characters after the text grows: caret at 5 in a
            // 40-character view that grows to 52 moves to 5+52-40 = 17, and the selection length
            // is clipped to the text end.
            int wanted=Math.Min(view.TextLength,Math.Max(0,start+view.TextLength-oldLength));
            view.Select(wanted,Math.Min(length,view.TextLength-wanted));
        }
        return text;
    }
    /// <summary>
    /// Creates a new notebook only while idle and only if the file does not yet exist, then adds
    /// and selects its tab with selection events held back.
    /// </summary>
    void CreateCoordinateFile(string path){
        if(busy)throw new InvalidOperationException("Choose the coordinate file before starting the game.");
        if(File.Exists(path))throw new IOException("This TXT already exists. Use Open TXT to keep its notes.");
        coordinateNotebooks.Create(path);
        updatingCoordinateTabs=true;
        try{AddCoordinateView(coordinateNotebooks.ActivePath);SelectCoordinateView(coordinateNotebooks.ActivePath);}
        finally{updatingCoordinateTabs=false;}
        // One explicit selection change then loads the view and stores it as the active notebook.
        CoordinateSelectionChanged();
    }
    /// <summary>
    /// Same steps as CreateCoordinateFile, but for an existing file.
    /// </summary>
    void OpenCoordinateFile(string path){
        if(busy)throw new InvalidOperationException("Choose the coordinate file before starting the game.");
        coordinateNotebooks.Open(path);
        updatingCoordinateTabs=true;
        try{AddCoordinateView(coordinateNotebooks.ActivePath);SelectCoordinateView(coordinateNotebooks.ActivePath);}
        finally{updatingCoordinateTabs=false;}
        CoordinateSelectionChanged();
    }
    /// <summary>
    /// Closes the selected notebook unless busy or it is the history notebook, saving its edits
    /// first and dropping all cached state for the path.
    /// </summary>
    void CloseCoordinateFile(){
        if(busy)return;
        string path=SelectedCoordinatePath;
        if(SameCoordinatePath(path,CoordinateNotes.HistoryPath(Path.GetFullPath(options.Root))))return;
        SaveCoordinateEdits(path);coordinateNotebooks.Close(path);
        updatingCoordinateTabs=true;
        try{
            TabPage removing=null;
            foreach(TabPage page in coordinateTabs.TabPages)if(SameCoordinatePath((string)page.Tag,path)){removing=page;break;}
            coordinateViews.Remove(path);coordinateTexts.Remove(path);coordinateErrors.Remove(path);
            if(removing!=null){coordinateTabs.TabPages.Remove(removing);removing.Dispose();}
            // Shows whichever notebook CoordinateNotebooks reports as active after the close.
            SelectCoordinateView(coordinateNotebooks.ActivePath);
        }finally{updatingCoordinateTabs=false;}
        CoordinateSelectionChanged();
    }
    /// <summary>
    /// Records captions recursively, skipping the status label (handled through rawMessage), the
    /// notebook tabs and the notebook text boxes, whose text is file names and notes.
    /// </summary>
    void CaptureCaptions(Control parent){
        foreach(Control c in parent.Controls){if(c!=message && c.Parent!=coordinateTabs && !coordinateViews.ContainsValue(c as TextBox)){captions[c]=c.Text; if(c.AccessibleName!=null)accessibleCaptions[c]=c.AccessibleName;} CaptureCaptions(c);}            
    }
    void RefreshLanguage(){
        foreach(KeyValuePair<Control,string> item in captions) item.Key.Text=T(item.Value);
        foreach(KeyValuePair<Control,string> item in accessibleCaptions) item.Key.AccessibleName=T(item.Value);
        // The link area is reset to the whole text because translation can change its length.
        donateLink.LinkArea=new LinkArea(0,donateLink.Text.Length);LayoutDonationLink();
        // AutoScrollPosition.Y is zero or negative, so subtracting it turns the footer's on-screen
        // bottom into a content position for the scroll extent.
        message.Text=T(rawMessage); editionFooter.Top=message.Bottom+Math.Max(8,Font.Height/2); gameTab.AutoScrollMinSize=new Size(0,editionFooter.Bottom-gameTab.AutoScrollPosition.Y+12);
        // Re-renders every notebook in the new language; ChangeLanguage saves edits first, since
        // this overwrites the boxes.
        foreach(string coordinatePath in coordinateViews.Keys)RefreshCoordinateView(coordinatePath);
        RefreshCoordinateSelection();
        // The chosen language's button is highlighted in the accent color.
        french.BackColor = options.Language=="fr"?accent:Color.FromArgb(47,49,54);
        english.BackColor= options.Language=="en"?accent:Color.FromArgb(47,49,54);
        french.AccessibleDescription = options.Language=="fr"?"Langue sélectionnée":"Select French";
        english.AccessibleDescription = options.Language=="en"?"Selected language":"Choisir l’anglais";
    }
    /// <summary>
    /// Any pending edits must be saved first, otherwise re-rendering the views would discard them.
    /// </summary>
    void ChangeLanguage(string language){
        if(!TrySaveCoordinateEdits())return;
        options.Language=LauncherText.ValidateLanguage(language); RefreshLanguage();
        try { options.SavePreferences(); } catch (Exception ex) { SetMessage("Setting applies to this session; could not save it: "+ex.Message); }
    }
    /// <summary>
    /// Makes a flat, borderless button in the window's dark style.
    /// </summary>
    Button ButtonAt(string text, Point at, Size size) {
        Button b = new Button { Text = text, Location = at, Size = size, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(47, 49, 54), ForeColor = ink };
        b.FlatAppearance.BorderSize = 0;
        return b;
    }
    /// <summary>
    /// Callable from any thread: off the UI thread it queues itself with BeginInvoke and returns at
    /// once; after disposal it does nothing.
    /// </summary>
    void SetMessage(string text) {
        if (IsDisposed) return;
        if (InvokeRequired) { BeginInvoke(new Action(delegate { SetMessage(text); })); return; }
        rawMessage=text; message.Text = T(text);

    }
    /// <summary>
    /// Replaces the whole text of the session or active notebook view.
    /// </summary>
    void SetCoordinates(string text) { SetCoordinates(sessionCoordinatesPath ?? coordinateNotebooks.ActivePath,text); }
    void SetCoordinates(string path,string text){
        if(IsDisposed) return;
        if(InvokeRequired) { BeginInvoke(new Action(delegate { SetCoordinates(path,text); })); return; }
        // Ignored for a path with no view and while busy.
        if(!coordinateViews.ContainsKey(path) || busy)return;
        bool unsaved=editedCoordinates.Contains(path);
        // If the notebook had unsaved user edits, they are saved but not overwritten by the
        // incoming text.
        if(!TrySaveCoordinateEdits() || unsaved)return;
        coordinateTexts[path]=text??"";coordinateErrors.Remove(path);RefreshCoordinateView(path);
        // Moves the caret to the start and scrolls there, since notes are newest first.
        coordinateViews[path].SelectionStart=0;coordinateViews[path].ScrollToCaret();
    }

    /// <summary>
    /// Enables or disables the controls as a group; patch sub-options also need ApplyPatches.
    /// </summary>
    void SetBusy(bool value) {
        busy=value;
        play.Enabled=importFile.Enabled=importFolder.Enabled=saveZip.Enabled=saveFolder.Enabled=applyPatches.Enabled=!value;
        repairSaves.Enabled=exploration.Enabled=explorationWasd.Enabled=randomPortraits.Enabled=mods.Enabled=!value && options.ApplyPatches;
        // Going idle clears the session target and re-runs the selection change, so the shown
        // notebook is reread and stored as active.
        if(!value){sessionCoordinatesPath=null;CoordinateSelectionChanged();}else RefreshCoordinateSelection();
    }
    /// <summary>
    /// Runs work on a background thread, so the process can exit without waiting for it, and sends
    /// its result back to the UI thread.
    /// </summary>
    void StartWork(Func<int> work,bool browserSession=false) {
        if (busy || !TrySaveCoordinateEdits()) return;
        // Ignored while busy or if pending edits cannot be saved; otherwise clears any earlier
        // close request before marking the window busy.
        browserSessionActive = browserSession; browserClosing=false; SetBusy(true);
        // On completion a requested close is carried out now that busy is false, and a non-zero
        // result shows the current status in a warning box; nothing runs if the form is already
        // disposed.
        new Thread(delegate() { int result=work(); if(!IsDisposed) BeginInvoke(new Action(delegate { SetBusy(false); browserSessionActive=false; if(browserClosing){Close(); return;} if(result!=0)MessageBox.Show(this,message.Text,"AL-MARS",MessageBoxButtons.OK,MessageBoxIcon.Warning); })); }){ IsBackground=true }.Start();
    }
    /// <summary>
    /// Imports a game from a file or folder path; any exception becomes the status text and a
    /// result of 1.
    /// </summary>
    void Import(string path) {
        StartWork(delegate { try { GameImport.Prepare(options.Root,path,SetMessage); SetMessage("Game imported. Press PLAY to start."); return 0; } catch (Exception ex) { SetMessage(ex.Message); return 1; } },false);
    }
    /// <summary>
    /// Save import also gets the ApplyPatches setting, and the object it returns is shown as text.
    /// </summary>
    void ImportSaves(string path) {
        StartWork(delegate { try { SetMessage(GameImport.ImportSaves(options.Root,path,SetMessage,options.ApplyPatches).ToString()); return 0; } catch (Exception ex) { SetMessage(ex.Message); return 1; } },false);
    }

    /// <summary>
    /// Starts one game run with a copy of the options, so the portrait map and resolved notebook
    /// path set here never change the window's own settings.
    /// </summary>
    internal static int RunGame(PlayOptions options,Action<string> report,Func<bool> cancellation=null) {
        try {
            options = options.LaunchCopy();
            // A shuffled portrait map is made only when both patches and random scientists are on.
            options.PortraitMap = options.ApplyPatches && options.RandomPortraits ? PortraitShuffle.Create() : null;
            // An empty notebook path falls back to the active notebook of a freshly opened
            // CoordinateNotebooks; any other path is made absolute.
            options.CoordinateFile=string.IsNullOrEmpty(options.CoordinateFile) ? new CoordinateNotebooks(options.Root).ActivePath : Path.GetFullPath(options.CoordinateFile);
            // The extension check ignores case, so .txt and .TXT both pass.
            if(!string.Equals(Path.GetExtension(options.CoordinateFile),".TXT",StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("Coordinate notebooks must be TXT files.");
            // Only the history notebook may be missing on disk; any other missing file stops the
            // run.
            if(!File.Exists(options.CoordinateFile) && !SameCoordinatePath(options.CoordinateFile,CoordinateNotes.HistoryPath(Path.GetFullPath(options.Root))))
                throw new FileNotFoundException("Coordinate TXT file not found.",options.CoordinateFile);
            // The existing notes are pushed to the Coordinates callback only when no
            // AppendCoordinate callback is set.
            if(options.Coordinates!=null && options.AppendCoordinate==null) options.Coordinates(string.Join("\r\n",CoordinateNotes.LoadHistory(options.CoordinateFile)));
            // Browser mode goes to Patcher, a debug probe with patches to GamePatcher, and
            // everything else to RamPlay.
            if(options.Browser)return new Patcher().Run(options,report,cancellation);
            if(options.DebugProbe && options.ApplyPatches)return new GamePatcher().Run(options,report);
            return new RamPlay().Run(options,report);
        } catch (Exception ex) { report("ERROR: "+ex.Message); return 1; }
    }
}
