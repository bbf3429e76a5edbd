/*
 * Keeps an English inventory of game problems the launcher corrects or guards against, and
 * presents it in three forms: a plain-text report, a grid window where selecting a row shows that
 * entry's detail and evidence, and a separate window explaining the optional mods. Entries live in
 * the static array All, and its order sets the order of both the report and the grid. Display
 * swaps in a French title and detail, taken from a table keyed by the English title, when the
 * language code is "fr"; evidence stays in English. Report always reads the English entries
 * directly, while both windows take a language code in their constructors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Plain holder for one inventory entry. The four public fields are set by the constructor. The
/// shared instances in KnownBugs.All reach callers by reference, so writing to a field changes that
/// entry everywhere it is later shown or reported.
/// </summary>
internal sealed class KnownBug
{
    /// <summary>
    /// Status is a short category label such as "Fixed by AL-MARS". Title is both the shown heading
    /// and the lookup key into the French table. Detail explains the entry, and Evidence is free
    /// text that every language shows unchanged.
    /// </summary>
    public string Status, Title, Detail, Evidence;
    /// <summary>
    /// Arguments are stored without checks. Report calls ToUpperInvariant on Status, so any entry
    /// placed in All needs a non-null Status.
    /// </summary>
    public KnownBug(string status, string title, string detail, string evidence)
    { Status = status; Title = title; Detail = detail; Evidence = evidence; }
}

internal static class KnownBugs
{
    /// <summary>
    /// Returns the entry to show for a language code. Any code other than "fr", including null,
    /// gets back the same shared instance that was passed in. For French, a new KnownBug is built,
    /// so the English entry in All is never modified. An entry whose title has no French key is
    /// also returned as-is.
    /// </summary>
    public static KnownBug Display(KnownBug bug, string language)
    {
        // The != comparison is an exact, case-sensitive string match, so "FR" or "fr-FR" fall
        // through to the English entry.
        if (language != "fr") return bug;
        string[] value;
        // The English title is the key. If a title in All is edited without changing its key here,
        // that entry silently shows in English, both title and detail, while its status is still
        // localised in the other branch.
        if (!French.TryGetValue(bug.Title, out value)) return bug;
        // value[0] is the French title and value[1] the French detail, so every table entry needs
        // at least two strings or this throws IndexOutOfRangeException. Status goes through the
        // launcher's shared text lookup instead of this table, and Evidence is copied over
        // untouched.
        return new KnownBug(LauncherText.Translate(bug.Status, language), value[0], value[1], bug.Evidence);
    }

    /// <summary>
    /// Builds the whole inventory as one English string whatever the UI language, because it reads
    /// All directly instead of going through Display. Every line ends in CRLF, and each block,
    /// header, entries and footer, is separated by a blank line.
    /// </summary>
    public static string Report()
    {
        StringBuilder report = new StringBuilder();
        // The header is the title line, a blank line, then four one-line notes on editions,
        // default options, controls and scope, and finally another blank line before the first
        // entry.
        report.Append("AL-MARS - KNOWN BUGS AND PATCH COVERAGE\r\n\r\n");
        report.Append("English floppy 1.01 / CD 1.10. Documented inventory; not exhaustive.\r\n");
        report.Append("Apply patches is checked by default in both play modes. Uncheck it to disable AL-MARS game hooks and automatic save repairs.\r\n");
        report.Append("The exploration day setting is enabled by default. The saved WASD / ZQSD checkbox enables the same physical controls for QWERTY and AZERTY keyboards.\r\n");
        report.Append("Includes the official Sierra update and AL-MARS corrections. A full campaign has not been validated.\r\n\r\n");
        // Writes one block per entry, in All order. For the first entry, the block opens with
        // "FIXED BY AL-MARS - Biote attacks read beyond the damage table", then the detail on its
        // own line, then a line starting "Evidence: ", then a blank line. ToUpperInvariant keeps
        // the status casing independent of the machine's current culture.
        foreach (KnownBug bug in All)
            report.Append(bug.Status.ToUpperInvariant() + " - " + bug.Title + "\r\n" + bug.Detail + "\r\nEvidence: " + bug.Evidence + "\r\n\r\n");
        // The footer notes follow the last entry's blank line directly, with no heading of their
        // own.
        report.Append("Manual saves only. Browser synchronization copies saves; it does not create in-game autosaves.\r\n");
        report.Append("Historical sound-driver, SMARTDrive, Cyrix and MSCDEX issues in Sierra's READMEs are environment limitations, not additional game-code fixes.\r\n");
        return report.ToString();
    }

    // French title and detail of English entries, keyed by the English title.
    // Evidence stays in English; entries without a key are returned unchanged.
    private static readonly Dictionary<string, string[]> French = new Dictionary<string, string[]>
    {
    { "Biote attacks read beyond the damage table", new[] {
      "Les attaques de biotes lisent après la table de dégâts",
      "Une attaque réussie de 200 à 255 biotes sans champ de force opérationnel sélectionnait une ligne après SENTCMBT.DAT. Le correctif utilise la dernière ligne disponible : humains 55 %, robots 25 %, support vital 20 %, véhicules amarrés 15 %, bâtiments 20 %, avant arrondis et sélections natifs. La probabilité de réussite, le hasard et la comptabilisation des biotes sont conservés. Éditions anglaises 1.01 et CD 1.10, correctifs activés, modes natifs et navigateur."} },
    { "Colony founded on cursor sector instead of vessel sector", new[] {
      "Colonie fondée sur la case du curseur au lieu de celle du vaisseau",
      "Le déplacement du curseur Mercator avec les flèches ou WASD avant la fondation pouvait enregistrer la colonie sur la case du curseur tout en marquant celle du vaisseau. Un secteur important pouvait être affecté et la descente pouvait provoquer Unable to locate required site record! La routine commune utilise maintenant la case du vaisseau pour enregistrer la colonie, conformément au contrôle de constructibilité et au marqueur existants. Toutes les planètes des versions anglaises 1.01 et CD 1.10 sont couvertes en DOSBox natif et navigateur lorsque les correctifs sont activés, indépendamment de WASD. Les sauvegardes déjà corrompues ne sont pas réparées." } },
    { "Pipeline flies beyond destination after calendar-only days", new[] {
      "Un Pipeline dépasse sa destination après des jours sans simulation",
      "Certains écrans font avancer le calendrier sans diminuer le temps de trajet restant. Le calcul de position pouvait alors dépasser la destination, puis le retour automatique repartait de cette position erronée. Le correctif borne la progression à la fin du trajet dans les éditions anglaises 1.01 et CD 1.10, indépendamment de l’option du jour d’exploration. Le carburant, la cargaison et le compte à rebours sont conservés. Les trajets déjà corrompus dans une sauvegarde ne sont pas reconstruits." } },
    { "Message queue writes outside its slot", new[] {
      "La file de messages écrit hors de son emplacement",
      "Quand la file est pleine, le dernier message peut être écrit au mauvais endroit. Le correctif répare les deux champs de destination dans les éditions anglaises 1.01 et CD 1.10, dans tous les modes de jeu." } },
    { "Production completes too quickly after resuming", new[] {
      "La production finit trop vite après une reprise",
      "La reprise d’une activité remet son temps restant à un. Le correctif préserve le compte à rebours. Il ne couvre pas tous les abus possibles des usines." } },
    { "Human crew reconciliation after upgrades and Mass Driver selection", new[] {
      "Calcul des équipages après amélioration et sélection d’un Mass Driver",
      "Le calcul de population charge la définition de l’installation avant de choisir son amélioration. La production ne réserve des humains que pour les usines et les vraies recettes 4 à 11 ; une destination Mass Driver ou une technologie de laboratoire n’est pas une recette. Les déficits de logement restent visibles. Pour les éditions anglaises 1.01 et CD 1.10 avec correctifs activés. Le calcul des robots est conservé." } },
    { "Human deficit becomes 9,999 available", new[] {
      "Un déficit humain devient 9 999 personnes disponibles",
      "Le bilan prévisionnel conserve le solde humain négatif au lieu de le traiter comme un stock non signé plafonné à 9 999. Les réservations nécessitant des humains sont refusées si le solde est insuffisant ; celles sans humains vérifient toujours les robots. Pour les éditions anglaises 1.01 et CD 1.10 avec correctifs activés." } },
    { "Occupied habitat dismantling without relocation space", new[] {
      "Démantèlement d’un habitat occupé sans place de relogement",
      "Le démantèlement est refusé si les autres habitats ne peuvent pas accueillir les résidents, sans modifier le monde ou les compteurs d’équipage. Un démantèlement accepté garde le relogement et le délai d’origine. Cette protection empêche une nouvelle demande dangereuse ; elle ne répare pas les logements déjà invalides et ne prétend pas corriger la cause de l’ancien abus de récupération répétée d’humains." } },
    { "Mass Driver crash and incorrect costs", new[] {
      "Plantage et coûts incorrects des Mass Drivers",
      "Une destination était traitée comme un numéro de produit pour calculer les coûts. Le correctif sépare les Mass Drivers des coûts de produits et vérifie les limites des tables." } },
    { "Mass Driver deliveries stall", new[] {
      "Livraisons des Mass Drivers bloquées",
      "Une destination sélectionnait le compte à rebours de production. Le correctif utilise le cycle de l’installation pour toutes les destinations. Les compteurs erronés des sauvegardes reconnues sont aussi réparés, avec conservation des originaux." } },
    { "Division by zero in affected cost routines", new[] {
      "Division par zéro dans certains calculs de coûts",
      "Des protections couvrent deux divisions des coûts par tour et l’affichage concerné des coûts d’installation. Tous les autres sites de division n’ont pas été examinés." } },
    { "In-flight vehicle teleports on mission change", new[] {
      "Téléportation d’un véhicule en vol lors d’un changement de mission",
      "Passer un véhicule en trajet à la mission Probe vers la même destination utilisait le raccourci d’orbite. Le correctif maintient le trajet et recalcule la route depuis la position actuelle." } },
    { "Old saves retain bad Mass Driver counters", new[] {
      "Compteurs Mass Driver erronés dans d’anciennes sauvegardes",
      "Les sauvegardes disquette et CD reconnues sont vérifiées à l’importation et avant de jouer, avec correctifs activés. Les Mass Drivers opérationnels et en ligne dont le compteur est nul ou excessif retrouvent le cycle INST.DAT (normalement 6). Les originaux restent dans SAVES/BACKUP. RÉPARER lance aussi cette vérification immédiatement. Les compteurs normaux, autres installations et phases de construction, amélioration ou démantèlement sont conservés." } },
    { "Exploration runs at double speed", new[] {
      "Double vitesse pendant l’exploration",
      "Maintenir l’avance à la souris et la flèche avant déclenche deux répétitions indépendantes. AL-MARS donne la priorité à la touche avant et ignore les commandes souris en double ; appuyer sur la touche quand la souris avance déjà n’ajoute pas de pas initial. Souris seule et clavier seul conservent leur cadence. Corrigé dans DOSBox et le navigateur avec les correctifs activés. Le retrait du jour ajouté par secteur est une option distincte." } },
    { "Exploration advances days without other activity", new[] {
      "L’exploration avance les jours sans autre activité",
      "Le sélecteur de surface ajoute un jour sans exécuter les étapes normales de simulation. Le retrait de ce jour est activé par défaut. Décoche l’option ou utilise --exploration-day-cost pour retrouver le comportement original. Les préférences sont respectées. Tours normaux, trajets, sondes, carburant, cargaison et science sont conservés." } },
    { "WASD navigation (interfaces and exploration)", new[] {
      "WASD / ZQSD (interfaces et exploration)",
      "La case WASD / ZQSD, cochée par défaut, active les mêmes positions physiques pour les claviers QWERTY et AZERTY. Décoche-la pour conserver les commandes d’origine. Dans les trois modes DOSBox, ces touches doublent les flèches dans les cartes, listes, rapports et sélecteurs. En exploration, W ou Z avance, A ou Q tourne à gauche, D à droite et S recule sans changer le cap. Maintenir avant ou S avec gauche/droite combine déplacement et rotation ; avant et S ensemble annulent le déplacement. Les flèches, la saisie des noms et Alt+S restent disponibles. Le choix est mémorisé séparément du jour d’exploration et conservé quand les correctifs sont désactivés." } },
    { "Technical issues in original version 1.00", new[] {
      "Problèmes techniques de la version originale 1.00",
      "La mise à jour officielle Sierra 1.01 est intégrée. Un jeu anglais original 1.00 reconnu est mis à jour automatiquement à l’importation ou à la préparation, avant les correctifs AL-MARS. Le résultat doit correspondre à l’empreinte 1.01 attendue. La source est conservée et l’exécutable original sauvegardé dans GAME/INSTALLED/UPDATES. Les versions 1.01 et CD 1.10 ignorent cette étape." } }
    };

    /// <summary>
    /// The list of entries. The readonly modifier fixes only the array reference; its elements can
    /// still be replaced. Each Title here currently has a matching key in French, and Report and
    /// the grid both walk this array from first to last. A new entry therefore appears in both
    /// places in the position where it is inserted, and shows in English until a French key with
    /// the same title is added.
    /// </summary>
    public static readonly KnownBug[] All = new[]
    {
        new KnownBug("Fixed by AL-MARS", "Biote attacks read beyond the damage table",
            "A successful attack by 200 to 255 biotes without an operational force field selected a row beyond SENTCMBT.DAT. The patch uses the last available row: humans 55%, robots 25%, life support 20%, docked vehicles 15%, buildings 20%, before native rounding and selection. Attack success chance, random stream and biote accounting are preserved. English 1.01 and CD 1.10, patches enabled, native and browser modes.",
            "biote-damage-cap-analysis.md; 2,048 isolated CD attack comparisons and exact lookup blocks in both editions; 112 launcher selector checks. Real CD DOSBox-X attack by 255 biotes from an explicitly prepared save: native damage row 19 at turn 52 (biote255-dos-20261027c). This does not validate natural campaign creation of that group."),
        new KnownBug("Fixed by AL-MARS", "Colony founded on cursor sector instead of vessel sector",
            "Moving the Mercator cursor with arrows or WASD before founding a colony could store the colony on the cursor sector while marking the vessel sector. This could affect an important sector and cause Unable to locate required site record! on descent. The common foundation routine now uses the vessel sector for the colony record, matching its existing eligibility check and map marker. Applies to all planets in English 1.01 and CD 1.10 in desktop DOSBox and browser mode when patches are enabled, independently of the WASD option. Previously corrupted saves are not repaired.",
            "hermes-foundation-analysis.md; todo-20261022/foundation-fix/foundation-regression.json (7,488 isolated x86 cases, both editions). Original CD 1.10 DOSBox reproduction captured. Fixed DOSBox-X foundation and descent verified on Hermes with WASD and Gaea with original arrows (WASD disabled); persistent objects unchanged across all 288 and 432 sectors respectively. Browser production engine: foundation, descent and native save/reload verified in CD 1.10 on Hermes (browser-parity-20261028/BROWSER-P-FOUNDATION-RESULTS.json) and floppy 1.01 on Gaea (BROWSER-Q-101-RESULTS.json)."),
        new KnownBug("Fixed by AL-MARS", "Pipeline flies beyond destination after calendar-only days",
            "Some screens advance the calendar without reducing remaining travel time. Position interpolation could then overshoot the destination, and the automatic Pipeline return started from that invalid position. The patch bounds progress at the route endpoint in English 1.01 and CD 1.10, independently of the exploration day option. Fuel, cargo and countdown behavior are retained. Already corrupted saved routes are not reconstructed.",
            "Local verification: pipeline-drift-analysis.md; test_pipeline_drift.py. Original x86 reproduces a 2-turn Pipeline becoming a 34-turn return without a mission change; the patch retains 2 turns. Stationary orbital callbacks; not a full interactive campaign validation."),
        new KnownBug("Fixed by AL-MARS", "Message queue writes outside its slot",
            "A full message queue can write the last message into the wrong memory area. The patch fixes both destination fields. Enabled for English 1.01 and CD 1.10 in both play modes.",
            "Local analysis: message-queue-fix.md; memory-patches.json; message-queue-fix-report.json."),
        new KnownBug("Fixed by AL-MARS", "Production completes too quickly after resuming",
            "Reinitializing an activity sets its remaining time to one. The patch preserves the countdown. It does not claim to fix every possible factory exploit.",
            "Local analysis: production-fix-report.json; memory-hooks-validation.json."),
        new KnownBug("Fixed by AL-MARS", "Human crew reconciliation after upgrades and Mass Driver selection",
            "The population reconciliation now loads the current installation definition before selecting its upgrade. Production crew is counted only for factories and real recipes 4 through 11; a Mass Driver destination or laboratory technology is not a recipe. Existing housing deficits remain visible. Applies to English 1.01 and CD 1.10 when patches are enabled; robot accounting is unchanged.",
            "Local evidence: crew-memory-validation.json; Decompiled/Documentation/phase6-equipages-restauration.md; Decompiled/Documentation/phase8-equipages-habitats.md."),
        new KnownBug("Fixed by AL-MARS", "Human deficit becomes 9,999 available",
            "A negative free-human balance is preserved by the forecast instead of being treated as an unsigned stock and capped at 9,999. Crew reservations requiring humans are refused while the balance is insufficient; zero-human requests still check robots normally. Applies to English 1.01 and CD 1.10 when patches are enabled.",
            "Local evidence: human-deficit-validation.json; Decompiled/Documentation/phase8-equipages-habitats.md."),
        new KnownBug("Included protection", "Occupied habitat dismantling without relocation space",
            "The dismantle command refuses an occupied habitat when other habitats lack room for its residents, without changing the world or crew counters. Accepted dismantles retain the original relocation and countdown. This prevents an unsafe new request; it does not repair already invalid housing or claim a root-cause fix for the historical repeated human pickup exploit.",
            "Local evidence: habitat-dismantle-guard-validation.json; Decompiled/Documentation/phase8-equipages-habitats.md."),
        new KnownBug("Fixed by AL-MARS", "Mass Driver crash and incorrect costs",
            "A destination is treated as a product number when calculating costs. The patch separates Mass Drivers from product costs and checks table bounds.",
            "Local hooks: memory-hooks-validation.json. Independent root-cause analysis: https://code.example/contributor/alien-legacy-alfix"),
        new KnownBug("Fixed by AL-MARS", "Mass Driver deliveries stall",
            "A destination is used to select the production countdown. The patch uses the installation cycle for every destination. Bad counters already stored in recognized saves are now repaired with an original backup.",
            "Local hooks: memory-hooks-validation.json. Independent analysis: https://code.example/contributor/alien-legacy-alfix"),
        new KnownBug("Fixed by AL-MARS", "Division by zero in affected cost routines",
            "Guards protect two per-turn cost divisions and the affected installation cost display. Other division sites have not all been audited.",
            "Local analysis: memory-patches.json; memory-hooks-validation.json."),
        new KnownBug("Fixed by AL-MARS", "In-flight vehicle teleports on mission change",
            "Changing a travelling vehicle to Probe at the same destination used the orbit shortcut. The patch keeps the vehicle travelling and recalculates its route from its current position.",
            "Local analysis: teleport-analysis.md; teleport-fix-validation.json; teleport-101-duration-validation.json. Controlled instruction tests; not a complete campaign validation."),
        new KnownBug("Fixed by AL-MARS", "Old saves retain bad Mass Driver counters",
            "Recognized floppy and CD saves are checked on save import and before play. Operating, online Mass Drivers with zero or excessive counters are reset to the INST.DAT cycle (normally 6). Original files are kept in SAVES/BACKUP. REPAIR SAVES also runs the check immediately. Normal counters, other installations and construction/upgrade/dismantling phases stay unchanged.",
            "Local evidence: save-import-validation.json; native readers 4f130/3a848/2ea38 (floppy) and Decompiled/Saves/Decoded/schema.json (CD). Both layouts cover all 50 world records. Earlier repair: https://code.example/contributor/alien-legacy-alfix"),
        new KnownBug("Fixed by AL-MARS", "Exploration runs at double speed",
            "Holding the mouse forward control and the forward arrow key runs two independent input repeat paths. The original input loops reproduce twice as many movement commands when both paths are due. AL-MARS gives the active forward key priority and ignores duplicate mouse forward commands; pressing the key while the same mouse control is already held adds no extra initial step. Mouse alone and keyboard alone retain their original cadence. Enabled automatically in DOSBox and browser modes. Removing the extra day per sector remains a separate option.",
            "User reproduction report, 11 October 2026. Local decompilation: exploration-input-decompiled.c; exploration-input-original.asm. Tests: exploration-input-validation.json, both editions (34 original combined steps, 17 corrected, 17 keyboard alone), staggered timers, releases and relocated images; original movement and fuel comparisons in both editions. UI selection/rendering are controlled; a full interactive exploration mission is still to validate."),
        new KnownBug("Optional correction", "Exploration advances days without other activity",
            "Confirmed surface-selector call to the forced clock: it adds one day without running the normal simulation stages. 'Remove the extra day when exploring a surface sector' is enabled by default in DOSBox and browser modes. Uncheck it or use --exploration-day-cost to restore the original behavior; saved preferences are respected. Normal turns, ship travel/probe calls, fuel, cargo and science are preserved.",
            "Local evidence: exploration-day-cost-validation.json (72 isolated x86 cases, both editions); exploration-population-analysis.md. Historical report: Jordan Ellery, FAQ section 2.3.1: https://gamefaqs.gamespot.com/pc/564666-alien-legacy/faqs/1907"),
        new KnownBug("Optional controls", "WASD navigation (interfaces and exploration)",
            "The WASD / ZQSD checkbox is checked by default and enables the same physical positions for QWERTY and AZERTY keyboards. Uncheck it to keep the original controls. All three DOSBox play formats add these keys to arrow-driven maps, lists, reports and selectors. In exploration, W or Z advances, A or Q turns left, D turns right and S backs up without changing heading. Hold forward or S with left/right to combine movement and turning; forward and S together cancel translation. Original arrows, editable text and Alt+S save remain available. The layout is saved independently of the exploration day setting and retained while Apply patches is off.",
            "Local evidence: interaction-validation/README.md; exploration-wasd-validation.json; memory-patches.json. Original UI/input instructions verified in both editions; layout selection checks: LauncherWindowValidation.cs and PatchOptionsValidation.cs."),
        new KnownBug("Official update included", "Technical issues in original version 1.00",
            "The unmodified Sierra 1.01 updater is embedded in AL-MARS. A recognized original English 1.00 game is updated automatically during import or preparation, before the AL-MARS corrections run. The resulting executable must match the expected 1.01 fingerprint. The source remains unchanged and the original executable is backed up under GAME/INSTALLED/UPDATES. Games already in 1.01 or CD 1.10 skip this update.",
            "Sierra official 1.01 Install Utilities README, introduction and sections 1, 4 and 5; official-101-update-validation.json.")
    };
}

/// <summary>
/// Window that lists every entry of All in a two-column grid (status, title) and shows the selected
/// entry's detail and evidence in a read-only text box below. Each row carries its displayed
/// KnownBug in Tag, so the detail pane reads from the row itself and never looks the entry up
/// again.
/// </summary>
internal sealed class KnownBugsWindow : Form
{
    /// <summary>
    /// Read-only grid with single full-row selection. Each row's Tag holds the KnownBug shown in
    /// that row, in the window's language.
    /// </summary>
    private readonly DataGridView grid;
    /// <summary>
    /// Shows the selected row's detail, a blank line and its evidence, or empty text when no row is
    /// selected.
    /// </summary>
    private readonly TextBox detail;
    /// <summary>
    /// The language code defaults to English. The same code is passed to Display for each entry, to
    /// the control and header translation, and to the "Evidence: " prefix, so all text in the
    /// window follows one language.
    /// </summary>
    public KnownBugsWindow(string language = "en")
    {
        Text = "AL-MARS - Known bugs and patch coverage";
        // ClientSize is the inner drawing area, while MinimumSize limits the outer window
        // including its borders. The minimum keeps the shrinking grid from collapsing when the
        // user makes the window smaller.
        ClientSize = new Size(940, 660); MinimumSize = new Size(850, 600); StartPosition = FormStartPosition.CenterParent;
        // Child controls take this font and these colours unless they set their own. The grid and
        // text box therefore restate only the colours that differ, and the heading sets a larger
        // bold font.
        BackColor = Color.FromArgb(22, 23, 26); ForeColor = Color.FromArgb(236, 233, 225); Font = new Font("Segoe UI", 10F);
        // UseMnemonic is off, so the ampersand in the heading is drawn literally instead of being
        // treated as an access-key marker and hidden.
        Controls.Add(new Label { Text = "Known bugs & patch coverage", UseMnemonic = false, Location = new Point(24, 20), Size = new Size(890, 30), Font = new Font("Segoe UI", 17F, FontStyle.Bold) });
        Controls.Add(new Label { Text = "Corrections included in AL-MARS. Select an item for details.", Location = new Point(24, 59), Size = new Size(890, 27) });
        grid = new DataGridView();
        // The grid is the only control anchored to both top and bottom, so resizing the window
        // gives the grid all the extra height, or takes it away.
        grid.Location = new Point(24, 95); grid.Size = new Size(892, 347); grid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        grid.ReadOnly = true; grid.AllowUserToAddRows = false; grid.AllowUserToDeleteRows = false; grid.AllowUserToResizeRows = false; grid.RowHeadersVisible = false;
        // AllCells row sizing, combined with the wrapping cell style set below, lets long titles
        // wrap onto several lines and makes each row as tall as its text.
        grid.MultiSelect = false; grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect; grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
        grid.BackgroundColor = BackColor; grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        grid.DefaultCellStyle.BackColor = Color.FromArgb(32, 34, 38); grid.DefaultCellStyle.ForeColor = ForeColor; grid.DefaultCellStyle.SelectionBackColor = Color.FromArgb(83, 65, 56);
        // EnableHeadersVisualStyles must be false for the header colours to take effect; with
        // visual styles on, the system theme draws the headers instead.
        grid.DefaultCellStyle.WrapMode = DataGridViewTriState.True; grid.EnableHeadersVisualStyles = false; grid.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(47, 49, 54); grid.ColumnHeadersDefaultCellStyle.ForeColor = ForeColor;
        // With Fill sizing, the weights split the width in proportion. On the 892-pixel grid, 33
        // and 67 give roughly 294 and 598 pixels, less borders and any scroll bar.
        grid.Columns.Add("status", "Patch status"); grid.Columns.Add("bug", "Issue"); grid.Columns[0].FillWeight = 33; grid.Columns[1].FillWeight = 67;
        // Sorting is disabled so the rows always stay in the order of All.
        foreach (DataGridViewColumn column in grid.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
        Controls.Add(grid);
        detail = new TextBox();
        // Anchored to bottom, left and right but not top, so the box keeps its 137-pixel height
        // and follows the bottom edge while the grid above it stretches.
        detail.Location = new Point(24, 458); detail.Size = new Size(892, 137); detail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        // Multiline with a vertical scroll bar, because some entries' detail plus evidence runs
        // longer than the box can show.
        detail.Multiline = true; detail.ReadOnly = true; detail.ScrollBars = ScrollBars.Vertical; detail.BackColor = Color.FromArgb(32, 34, 38); detail.ForeColor = ForeColor; detail.BorderStyle = BorderStyle.FixedSingle;
        Controls.Add(detail);
        // The footer label is anchored to the bottom like the detail box, so both move together
        // when the window is resized.
        Controls.Add(new Label { Text = "Manual saves. Mass Driver counters are repaired with backups; other corrupted state stays unchanged.", Location = new Point(24, 610), Size = new Size(892, 38), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right });
        // The handler is attached before any row exists, so adding rows and the initial selection
        // below may raise it. That is harmless, because it only rewrites the detail text from the
        // current selection.
        grid.SelectionChanged += delegate
        {
            // The as cast yields null for a missing or non-KnownBug Tag, so the pane is emptied
            // instead of throwing. The Count check covers the moment when the selection is
            // cleared.
            KnownBug selected = grid.SelectedRows.Count > 0 ? grid.SelectedRows[0].Tag as KnownBug : null;
            // The format is Detail, a blank line, then the localised "Evidence: " prefix and the
            // evidence text. The same expression is repeated for the first row at the end of the
            // constructor, so a format change must be made in both places.
            detail.Text = selected == null ? "" : selected.Detail + Environment.NewLine + Environment.NewLine + LauncherText.Translate("Evidence: ", language) + selected.Evidence;
        };
        // Runs while the grid still has no rows, so entry text is never passed through it; entries
        // are localised by Display in the loop below.
        LauncherText.TranslateControls(this, language);
        // Column header text is passed through the same lookup individually, turning "Patch
        // status" and "Issue" into the window's language.
        foreach (DataGridViewColumn column in grid.Columns) column.HeaderText = LauncherText.Translate(column.HeaderText, language);
        // Builds one row per entry in All order. Display returns the shared instance in English or
        // a fresh copy in French, and that object is what the row stores.
        foreach (KnownBug rawBug in KnownBugs.All)
        {
            KnownBug bug = KnownBugs.Display(rawBug, language);
            // Rows.Add returns the new row's index, which is used to attach the entry as Tag and
            // colour the text. Every row gets the same green, whatever its status.
            int row = grid.Rows.Add(bug.Status, bug.Title); grid.Rows[row].Tag = bug; grid.Rows[row].DefaultCellStyle.ForeColor = Color.FromArgb(152, 211, 163);
        }
        // This guard only matters if All is empty, in which case the detail pane stays blank.
        if (grid.Rows.Count > 0)
        {
            // Setting CurrentCell moves the grid's current position to the first row, and Selected
            // highlights it. The detail is then written directly, so the pane is filled even if
            // this selection raises no SelectionChanged event.
            grid.CurrentCell = grid.Rows[0].Cells[0]; grid.Rows[0].Selected = true;
            // The direct cast cannot fail here, because the loop above gave every row a KnownBug
            // Tag.
            KnownBug bug = (KnownBug)grid.Rows[0].Tag; detail.Text = bug.Detail + Environment.NewLine + Environment.NewLine + LauncherText.Translate("Evidence: ", language) + bug.Evidence;
        }
    }
}

/// <summary>
/// Fixed help window describing the optional mods. It chooses between two built-in texts by
/// language and does not use KnownBugs or the launcher text lookup.
/// </summary>
internal sealed class ModsWindow : Form
{
    /// <summary>
    /// Only the exact code "fr" selects French; any other code, including null, shows the English
    /// texts.
    /// </summary>
    public ModsWindow(string language = "en")
    {
        bool fr = language == "fr";
        Text = fr ? "AL-MARS - Modifications Mods" : "AL-MARS - Mods explained";
        // The client area is 760 by 520, and the minimum outer size keeps the text box and Close
        // button from running into each other.
        ClientSize = new Size(760, 520); MinimumSize = new Size(620, 430); StartPosition = FormStartPosition.CenterParent;
        BackColor = Color.FromArgb(22, 23, 26); ForeColor = Color.FromArgb(236, 233, 225); Font = new Font("Segoe UI", 10F);
        // Anchored left and right so the heading stretches with the window width.
        Controls.Add(new Label { Text = fr ? "Mods : les modifications" : "Mods: what changes", Location = new Point(24, 20), Size = new Size(712, 38), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Font = new Font("Segoe UI", 17F, FontStyle.Bold) });
        // Both texts hold the same five sections in the same order, separated by blank lines. They
        // use CRLF breaks because a multiline TextBox only breaks lines on CRLF.
        string text = fr ?
            "RESSOURCES À DESTINATION\r\nDans les missions Transport et Pipeline, affiche les stocks de ressources de la destination sélectionnée. Éditions disquette 1.01 et CD 1.10, en DOSBox et dans le navigateur.\r\n\r\nSECTEURS VERTS\r\nColore en vert les secteurs déjà visités sans ressources ni technologies actuellement accessibles. Les indices et les robots ne comptent pas. Édition CD 1.10, en DOSBox et dans le navigateur.\r\n\r\nCLASSEMENT DES COLONIES\r\nDes flèches blanches apparaissent sur la colonie survolée pour changer son ordre dans les listes. Éditions 1.01 et 1.10, en DOSBox et dans le navigateur.\r\n\r\nBOUTON COLONIES\r\nAjoute un bouton Colonies dans l’écran d’un véhicule pour ouvrir directement la liste des colonies. Éditions 1.01 et 1.10, en DOSBox et dans le navigateur.\r\n\r\nACTIVATION\r\nAppliquer les correctifs et Mods sont cochés par défaut. Tu peux décocher Mods ; le choix est mémorisé."
            :
            "DESTINATION RESOURCES\r\nIn Transport and Pipeline missions, displays resource stocks at the selected destination. Floppy 1.01 and CD 1.10 editions, in DOSBox and browser mode.\r\n\r\nGREEN SECTORS\r\nColors previously visited sectors green when they have no currently accessible resources or technologies. Clues and robots do not count. CD 1.10 edition, in DOSBox and browser mode.\r\n\r\nCOLONY ORDER\r\nWhite arrows appear on the hovered colony to change its position in the lists. Editions 1.01 and 1.10, in DOSBox and browser mode.\r\n\r\nCOLONIES BUTTON\r\nAdds a Colonies button to the vehicle screen to open the colony list directly. Editions 1.01 and 1.10, in DOSBox and browser mode.\r\n\r\nENABLING MODS\r\nApply patches and Mods are checked by default. You can uncheck Mods; your choice is remembered.";
        // Anchored on all four sides, so the text area takes all extra space. AccessibleName gives
        // screen readers a label, since no label control is tied to this box.
        Controls.Add(new TextBox { Text = text, AccessibleName = fr ? "Explication des modifications" : "Mods explanation", Location = new Point(24, 72), Size = new Size(712, 372), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, BackColor = Color.FromArgb(32, 34, 38), ForeColor = ForeColor, BorderStyle = BorderStyle.FixedSingle });
        // The DialogResult of Cancel makes a click end the window with Cancel when it is shown
        // modally. The button is anchored bottom-right, so it tracks that corner on resize.
        Button close = new Button { Text = fr ? "Fermer" : "Close", DialogResult = DialogResult.Cancel, Location = new Point(606, 464), Size = new Size(130, 34), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, FlatStyle = FlatStyle.Flat, BackColor = Color.FromArgb(47, 49, 54), ForeColor = ForeColor };
        // CancelButton maps the Escape key to the same button, and ActiveControl gives that button
        // the initial focus rather than the text box.
        Controls.Add(close); CancelButton = close; ActiveControl = close;
    }
}
