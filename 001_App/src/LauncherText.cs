/*
 * Translates English interface strings and message pieces into French for a Windows Forms
 * interface, and leaves them as they are for any other language. One ordinal dictionary holds
 * every English-to-French pair. A second list is built once from it when the type is initialized
 * and holds the keys allowed inside longer text, longest first. Translate first tries the whole
 * string against the dictionary, then scans it left to right, putting in the French for the
 * longest listed key found at each position and copying other characters unchanged.
 * TranslateControls applies Translate to a control and to every control nested under it, while
 * DefaultLanguage and ValidateLanguage supply and check the two codes, "fr" and "en".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

/// <summary>
/// Holds no instance state. Every member is static, and after type initialization the dictionary
/// and the key list are only read by the code shown, never modified.
/// </summary>
internal static class LauncherText
{
    /// <summary>
    /// Maps English text to French using ordinal comparison, so a match needs the exact characters
    /// and the same case: "Play" or "play" does not hit the "PLAY" entry. Leading and trailing
    /// spaces are part of a key, as in " saves; " or ". Use CD 1.10.", so a piece matches only when
    /// the caller joins it with the same spacing. A few entries map a string to itself, such as
    /// "WASD (QWERTY)". Each key may appear only once, because the collection initializer calls
    /// Add, which throws on a repeated key and makes the type's static initialization fail.
    /// </summary>
    private static readonly Dictionary<string, string> French = new Dictionary<string, string>(StringComparer.Ordinal)
    {
        { "Game", "Jeu" },
        { "Coordinates", "Coordonnées" },
        { "Donate · TipMars", "Faire un don · TipMars" },
        { "Could not open donation link: ", "Impossible d’ouvrir le lien de don : " },
        { "Random scientists", "Scientifiques aléatoires" },
        { "Bring your game. Play on this PC or in your browser.", "Importe ton jeu. Joue sur ce PC ou dans ton navigateur." },
        { "DROP YOUR ZIP, ISO OR GAME FOLDER HERE", "DÉPOSE TON ZIP, ISO OU DOSSIER DU JEU ICI" },
        { "IMPORT ZIP / ISO", "IMPORTER ZIP / ISO" }, { "IMPORT FOLDER", "IMPORTER DOSSIER" }, { "PLAY", "JOUER" },
        { "IMPORT SAVED GAMES", "IMPORTER DES SAUVEGARDES" }, { "SAVES FROM ZIP", "DEPUIS UN ZIP" }, { "SAVES FROM FOLDER", "DEPUIS UN DOSSIER" }, { "REPAIR SAVES", "RÉPARER" },
        { "Mass Driver repair runs with Apply patches. Originals are backed up.", "Les correctifs réparent les Mass Drivers. Les originaux sont conservés." },
        { "KNOWN BUGS / PATCH COVERAGE", "BUGS ET CORRECTIFS INCLUS" }, { "MODS / WHAT CHANGES", "MODS / LES MODIFICATIONS" },
        { "Apply patches", "Appliquer les correctifs" }, { "Remove the extra exploration day", "Retirer le jour ajouté à l’exploration" },
        { "WASD navigation (interfaces and exploration)", "WASD (interfaces et exploration)" }, { "WASD (QWERTY)", "WASD (QWERTY)" }, { "ZQSD (AZERTY)", "ZQSD (AZERTY)" },
        { "Game found. Press PLAY or import saved games.", "Jeu trouvé. Clique sur JOUER ou importe des sauvegardes." }, { "Import your ZIP, ISO or game folder above.", "Importe ton ZIP, ISO ou dossier du jeu ci-dessus." },
        { "LAST COORDINATES READ · DOSBOX", "DERNIÈRES COORDONNÉES LUES · DOSBOX" }, { "Last coordinates read", "Dernières coordonnées lues" },
        { "New TXT", "Nouveau TXT" }, { "Open TXT", "Ouvrir TXT" }, { "Close tab", "Fermer l’onglet" }, { "New coordinate file", "Nouveau fichier de coordonnées" },
        { "Open coordinate file", "Ouvrir un fichier de coordonnées" }, { "Text files (*.txt)|*.txt", "Fichiers texte (*.txt)|*.txt" },
        { "File: ", "Fichier : " }, { "Recording to: ", "Enregistrement : " }, { "Choose a coordinate notebook folder.", "Choisis un dossier pour les coordonnées." },
        { "Choose a coordinate TXT file.", "Choisis un fichier TXT de coordonnées." }, { "Invalid coordinate TXT path.", "Chemin du fichier TXT de coordonnées invalide." },
        { "Use a complete coordinate TXT path.", "Utilise le chemin complet du fichier TXT de coordonnées." },
        { "A relative coordinate TXT path must stay in the launcher folder.", "Un chemin TXT relatif doit rester dans le dossier du lanceur." },
        { "Coordinate notebooks must be TXT files.", "Les carnets de coordonnées doivent être des fichiers TXT." },
        { "Invalid coordinate notebook settings.", "Réglages des carnets de coordonnées invalides." }, { "Duplicate coordinate notebook path.", "Un fichier de coordonnées est présent en double." },
        { "Coordinate TXT file not found.", "Fichier TXT de coordonnées introuvable." }, { "This coordinate notebook is not open.", "Ce carnet de coordonnées n’est pas ouvert." },
        { "Choose the coordinate file before starting the game.", "Choisis le fichier de coordonnées avant de lancer le jeu." },
        { "This TXT already exists. Use Open TXT to keep its notes.", "Ce TXT existe déjà. Utilise Ouvrir TXT pour conserver ses notes." },
        { "Read advisor reports or exploration discoveries. Coordinates will appear here during native DOSBox play.", "Lis les rapports des conseillers ou les découvertes en exploration. Les coordonnées apparaîtront ici dans DOSBox." },
        { "English 1.01 / CD 1.10  ·  Saves shared by DOSBox and browser", "Jeu anglais 1.01 / CD 1.10  ·  Sauvegardes partagées avec le navigateur" },
        { "Import Alien Legacy", "Importer Alien Legacy" }, { "Game archives and CD images (*.zip;*.iso)", "Archives du jeu et images CD (*.zip;*.iso)" },
        { "Select the folder containing your Alien Legacy game", "Choisis le dossier contenant ton jeu Alien Legacy" }, { "Import Alien Legacy saves", "Importer des sauvegardes Alien Legacy" },
        { "Save archives (*.zip)", "Archives de sauvegardes (*.zip)" }, { "Select your SAVES folder or a folder containing saved games", "Choisis le dossier SAVES ou un dossier contenant des sauvegardes" },
        { "Import one game archive or folder at a time.", "Importe une archive ou un dossier du jeu à la fois." }, { "Import one save folder or ZIP at a time.", "Importe un dossier ou un ZIP de sauvegardes à la fois." },
        { "Setting applies to this session; could not save it: ", "Le réglage s’applique à cette session, mais sa sauvegarde a échoué : " },
        { "Closing the browser session...", "Fermeture de la session du navigateur…" }, { "Close the game and wait for this operation to finish before exiting.", "Ferme le jeu et attends la fin de l’opération avant de quitter." },
        { "Game imported. Press PLAY to start.", "Jeu importé. Clique sur JOUER pour commencer." }, { "Automatic coordinate notes require Apply patches.", "Les notes de coordonnées nécessitent les correctifs." },
        { "Automatic coordinate notes are available in native DOSBox play. No notes are captured in this mode.", "Les notes de coordonnées sont disponibles dans DOSBox. Ce mode ne les relève pas." },
        { "Session finished. Coordinates retained.", "Partie terminée. Coordonnées conservées." },
        { "No coordinates read in this session yet. Read advisor reports or exploration discoveries.", "Aucune coordonnée lue dans cette session. Lis les rapports des conseillers ou les découvertes en exploration." },
        { "Planet not specified in this message", "Planète non précisée dans ce message" }, { "Worlds mentioned: ", "Mondes mentionnés : " },
        { "Coordinate notes unavailable: ", "Notes de coordonnées indisponibles : " },
        { "Play Alien Legacy", "Jouer à Alien Legacy" }, { "Where would you like to play?", "Où veux-tu jouer ?" },
        { "DOSBox-X on this PC", "DOSBox-X sur ce PC" }, { "DOSBox 0.74-3 on this PC", "DOSBox 0.74-3 sur ce PC" }, { "In your browser", "Dans le navigateur" },
        { "All choices use your game, saves and selected fixes.", "Chaque mode utilise ton jeu, tes sauvegardes et les correctifs choisis." },
        { "AL-MARS - Known bugs and patch coverage", "AL-MARS - Bugs et correctifs inclus" }, { "Known bugs & patch coverage", "Bugs et correctifs inclus" },
        { "Corrections included in AL-MARS. Select an item for details.", "Correctifs inclus dans AL-MARS. Sélectionne une ligne pour les détails." },
        { "Patch status", "État du correctif" }, { "Issue", "Problème" }, { "Fixed by AL-MARS", "Corrigé par AL-MARS" }, { "Included protection", "Protection incluse" },
        { "Optional correction", "Correction facultative" }, { "Optional controls", "Commandes facultatives" }, { "Official update included", "Mise à jour officielle incluse" },
        { "Evidence: ", "Références : " },
        { "Manual saves. Mass Driver counters are repaired with backups; other corrupted state stays unchanged.", "Sauvegardes manuelles. Les compteurs Mass Driver sont réparés avec copie des originaux. Les autres données corrompues sont conservées." },
        { "ERROR: ", "ERREUR : " }, { "AL-MARS is already running from this folder.", "AL-MARS est déjà ouvert depuis ce dossier." },
        { "Import your game before repairing saves.", "Importe ton jeu avant de réparer les sauvegardes." }, { "Import your game before importing saves.", "Importe ton jeu avant d’importer les sauvegardes." },
        { "Select a save folder or a ZIP containing .SAV files.", "Choisis un dossier ou un ZIP contenant des fichiers .SAV." },
        { "No .SAV files were found in the selected folder or ZIP.", "Aucun fichier .SAV dans le dossier ou ZIP choisi." },
        { "Unsupported AL.EXE. Import the recognized original English 1.00, 1.01 or CD 1.10 edition. Original 1.00 is updated automatically with Sierra's official 1.01 patch.", "AL.EXE non pris en charge. Importe une édition anglaise originale reconnue : 1.00, 1.01 ou CD 1.10. La version 1.00 est mise à jour automatiquement avec le correctif officiel Sierra 1.01." },
        { "Unsupported AL.EXE. Import the original English 1.01 or CD 1.10 game.", "AL.EXE non pris en charge. Importe le jeu anglais original 1.01 ou CD 1.10." },
        { "Reading ZIP archive...", "Lecture de l’archive ZIP…" }, { "Copying the selected game folder...", "Copie du dossier du jeu…" }, { "Preparing the CD installation...", "Préparation de l’installation CD…" },
        { "Preparing the extracted CD media folder...", "Préparation du dossier CD extrait…" }, { "Extracted CD media ready for a virtual CD-ROM mount.", "Dossier CD prêt pour le lecteur CD-ROM virtuel." },
        { "Moving the existing game into GAME/INSTALLED...", "Déplacement du jeu dans GAME/INSTALLED…" }, { "Importing game files (", "Importation des fichiers du jeu (" }, { "Save ready: ", "Sauvegarde prête : " },
        { "Browser save moved to ", "Sauvegarde du navigateur déplacée vers " }, { "Original 1.00 executable will be kept in GAME/INSTALLED/UPDATES/SIERRA101.", "L’exécutable original 1.00 sera conservé dans GAME/INSTALLED/UPDATES/SIERRA101." },
        { "English ", "Jeu anglais " }, { " ready. Original executable and existing saves preserved.", " prêt. Exécutable original et sauvegardes conservés." },
        { " saves imported, ", " sauvegardes importées, " }, { " identical copies skipped, ", " copies identiques ignorées, " }, { " renamed. ", " renommées. " },
        { " Mass Driver counters repaired in ", " compteurs Mass Driver réparés dans " }, { " Mass Driver counters repaired", " compteurs Mass Driver réparés" },
        { " saves; ", " sauvegardes ; " }, { " files skipped. Originals kept in SAVES/BACKUP.", " fichiers ignorés. Originaux conservés dans SAVES/BACKUP." },
        { " (originals backed up)", " (originaux conservés)" }, { " files skipped during repair", " fichiers ignorés pendant la réparation" },
        { "Save repair unavailable: ", "Réparation des sauvegardes indisponible : " }, { "Preparing your game for the browser...", "Préparation du jeu pour le navigateur…" },
        { "Preparing browser CD files: ", "Préparation des fichiers CD pour le navigateur : " },
        { "Browser game prepared. All fixes verified.", "Jeu prêt pour le navigateur. Tous les correctifs sont vérifiés." },
        { "Browser game prepared without AL-MARS fixes. Original executable and LE header preserved.", "Jeu prêt pour le navigateur sans correctifs AL-MARS. Exécutable original et en-tête LE conservés." },
        { "AL-MARS fixes disabled. Automatic Mass Driver save repair skipped.", "Correctifs AL-MARS désactivés. Réparation automatique des Mass Drivers ignorée." },
        { "Opening Alien Legacy in your browser...", "Ouverture d’Alien Legacy dans ton navigateur…" },
        { "Browser session finished. Saves are kept in GAME\\INSTALLED\\SAVES.", "Session du navigateur terminée. Sauvegardes conservées dans GAME\\INSTALLED\\SAVES." },
        { "Game ready for ", "Jeu prêt pour " }, { "Game ready: version ", "Jeu prêt : version " },
        { ". Saves stay in the game's original folder.", ". Les sauvegardes restent dans le dossier du jeu." },
        { ". Saves remain in the game's original folder.", ". Les sauvegardes restent dans le dossier du jeu." },
        { "Starting Alien Legacy with ", "Démarrage d’Alien Legacy avec " }, { "Starting Alien Legacy...", "Démarrage d’Alien Legacy…" }, { "Alien Legacy is running. Close the game window to return.", "Alien Legacy est lancé. Ferme la fenêtre du jeu pour revenir." },
        { "Session finished. AL.EXE is unchanged.", "Session terminée. AL.EXE est inchangé." },
        { " is missing. Use the complete AL-MARS package.", " est introuvable. Utilise le paquet AL-MARS complet." },
        { " did not start.", " n’a pas démarré." }, { " exited with code ", " s’est fermé avec le code " }, { " could not stop: ", " n’a pas pu se fermer : " },
        { "Unsupported game path.", "Chemin du jeu non pris en charge." },
        { "Select the game ZIP, CD ISO, or an extracted game folder.", "Choisis le ZIP du jeu, l’ISO du CD ou un dossier du jeu extrait." },
        { "AL.EXE was not found in the selected game folder.", "AL.EXE est introuvable dans le dossier choisi." },
        { "Several copies of AL.EXE were found. Select the folder of one edition.", "Plusieurs AL.EXE trouvés. Choisis le dossier d’une seule édition." },
        { "The ZIP contains several AL.EXE files. Import one edition at a time.", "Le ZIP contient plusieurs AL.EXE. Importe une seule édition à la fois." },
        { "The ZIP must contain one AL.EXE game folder or one ISO image.", "Le ZIP doit contenir un dossier de jeu avec AL.EXE ou une image ISO." },
        { "The ZIP contains several ISO images. Import one CD edition at a time.", "Le ZIP contient plusieurs ISO. Importe une seule édition CD à la fois." },
        { "Several ZIP or ISO files are in GAME. Select the one to import.", "Plusieurs ZIP ou ISO dans GAME. Choisis celui à importer." },
        { "Several ISO images are in GAME. Keep one image for this CD installation.", "Plusieurs ISO dans GAME. Garde une seule image pour cette installation CD." },
        { "The selected folder contains several ISO images.", "Le dossier choisi contient plusieurs ISO." },
        { "This CD installation still needs its ISO image. Place the Alien Legacy CD ISO in GAME, or import the complete extracted CD tree.", "Cette installation CD nécessite son image ISO. Place l’ISO du CD Alien Legacy dans GAME ou importe le dossier CD extrait complet." },
        { "Browser mode requires your CD ISO or complete CD folder for version 1.10.", "Le navigateur nécessite l’ISO du CD ou son dossier complet pour la version 1.10." },
        { "The game installation is incomplete: missing ", "Installation du jeu incomplète : fichier manquant " },
        { ". Import the complete game ZIP or the CD ISO.", ". Importe le ZIP du jeu complet ou l’ISO du CD." },
        { "The 1.00 game is incomplete: missing ", "Jeu 1.00 incomplet : fichier manquant " },
        { ". Import the complete game folder or ZIP.", ". Importe le dossier ou ZIP du jeu complet." },
        { "The CD image is incomplete: missing ", "Image CD incomplète : fichier manquant " },
        { "INST.DAT is too short for the Mass Driver definition.", "INST.DAT est trop court pour la définition du Mass Driver." },
        { "The Mass Driver cycle is zero in INST.DAT.", "Le cycle Mass Driver est nul dans INST.DAT." },
        { "Unrecognized or incompatible save layout.", "Format de sauvegarde inconnu ou incompatible." }, { "Empty or oversized save: ", "Sauvegarde vide ou trop volumineuse : " },
        { "Incorrect save length: ", "Taille de sauvegarde incorrecte : " }, { "Truncated save: ", "Sauvegarde tronquée : " },
        { "Unknown or truncated Alien Legacy save: ", "Sauvegarde Alien Legacy inconnue ou tronquée : " },
        { "CD saves cannot be loaded in the floppy edition: ", "Les sauvegardes CD ne peuvent pas être chargées dans l’édition disquette : " },
        { ". Use CD 1.10.", ". Utilise le CD 1.10." }, { "No free name for imported saves.", "Aucun nom disponible pour les sauvegardes importées." },
        { "Too many entries in the save ZIP.", "Trop d’éléments dans le ZIP de sauvegardes." }, { "The ZIP exceeds the import safety limits.", "Le ZIP dépasse les limites d’importation." },
        { "Save ZIPs must not contain symbolic links.", "Les ZIP de sauvegardes ne doivent pas contenir de liens symboliques." },
        { "Save changed during inspection; repair skipped.", "La sauvegarde a changé pendant l’inspection ; réparation ignorée." },
        { "Oversized save.", "Sauvegarde trop volumineuse." }, { "Unsafe archive path: ", "Chemin d’archive interdit : " }, { "Unsafe archive filename: ", "Nom de fichier d’archive interdit : " },
        { "A file path leaves GAME.", "Un chemin de fichier sort de GAME." }, { "GAME must not contain a directory junction or symbolic link.", "GAME ne doit pas contenir de jonction ou lien symbolique." },
        { "GAME must not contain a symbolic link or directory junction.", "GAME ne doit pas contenir de lien symbolique ou jonction." },
        { "Cannot import through a symbolic link or directory junction.", "Importation impossible via un lien symbolique ou une jonction." },
        { "Two source files have the same destination: ", "Deux fichiers sources ont la même destination : " }, { "The import exceeds the 2 GB safety limit.", "L’importation dépasse la limite de 2 Go." },
        { "A directory conflicts with ", "Un dossier entre en conflit avec " }, { "GAME already contains a different ", "GAME contient déjà un autre " },
        { ". No existing file was overwritten. Use a separate AL-MARS folder for another edition.", ". Aucun fichier existant remplacé. Utilise un autre dossier AL-MARS pour une autre édition." },
        { "Incorrect source length: ", "Taille de fichier source incorrecte : " }, { "Truncated source file: ", "Fichier source tronqué : " },
        { "Too many game folders.", "Trop de dossiers de jeu." }, { "Too many source folders.", "Trop de dossiers sources." }, { "Too many game files.", "Trop de fichiers de jeu." },
        { "Game folders must not contain symbolic links or junctions.", "Les dossiers du jeu ne doivent pas contenir de liens symboliques ou jonctions." },
        { "Game files must not be symbolic links.", "Les fichiers du jeu ne doivent pas être des liens symboliques." },
        { "The ZIP contains too many entries.", "Le ZIP contient trop d’éléments." }, { "The ZIP has conflicting file names: ", "Noms de fichiers en conflit dans le ZIP : " },
        { "Incorrect ISO length in ZIP.", "Taille de l’ISO incorrecte dans le ZIP." }, { "Truncated ISO in ZIP.", "ISO tronqué dans le ZIP." },
        { "The image is not an ISO 9660 data CD.", "Cette image n’est pas un CD de données ISO 9660." }, { "A standard 2048-byte ISO 9660 image is required.", "Une image ISO 9660 standard avec secteurs de 2048 octets est requise." },
        { "A standard ISO 9660 image is required.", "Une image ISO 9660 standard est requise." }, { "An ISO extent lies outside the image.", "Une zone de l’ISO dépasse l’image." },
        { "An ISO extent is outside the image.", "Une zone de l’ISO dépasse l’image." }, { "The ISO image is truncated.", "L’image ISO est tronquée." },
        { "Truncated ISO.", "ISO tronqué." }, { "Truncated ISO file.", "Fichier ISO tronqué." }, { "Invalid ISO directory tree.", "Arborescence ISO invalide." },
        { "Invalid ISO directory record.", "Entrée de dossier ISO invalide." }, { "Invalid ISO filename.", "Nom de fichier ISO invalide." }, { "Multi-extent ISO files are not supported.", "Fichiers ISO à plusieurs zones non pris en charge." },
        { "Invalid ISO file extent.", "Zone de fichier ISO invalide." }, { "Too many ISO files.", "Trop de fichiers ISO." },
        { "Migration source leaves GAME.", "La source de migration sort de GAME." }, { "Migration conflict: ", "Conflit de migration : " },
        { " is already a file in INSTALLED. No files were moved.", " est déjà un fichier dans INSTALLED. Aucun fichier déplacé." },
        { "INSTALLED already contains ", "INSTALLED contient déjà " }, { ". No files were moved or overwritten.", ". Aucun fichier déplacé ou remplacé." },
        { "The installation exceeds the migration safety limits.", "L’installation dépasse les limites de migration." }, { "Too many files to migrate safely.", "Trop de fichiers à déplacer en sécurité." },
        { "GAME/INSTALLED must be a directory.", "GAME/INSTALLED doit être un dossier." }, { "No free name for the migrated browser save.", "Aucun nom disponible pour la sauvegarde du navigateur déplacée." },
        { "Browser runtime is missing ", "Le moteur du navigateur ne contient pas " }, { ". Use the complete AL-MARS package.", ". Utilise le paquet AL-MARS complet." },
        { "The original AL.EXE changed during preparation.", "L’original AL.EXE a changé pendant la préparation." }, { "Browser fix verification failed: ", "Échec de vérification d’un correctif navigateur : " },
        { "Browser fixes were not verified.", "Les correctifs du navigateur n’ont pas été vérifiés." }, { "Invalid exploration setting in OPTIONS.INI.", "Réglage d’exploration invalide dans OPTIONS.INI." },
        { "Invalid exploration-wasd setting in OPTIONS.INI.", "Réglage WASD invalide dans OPTIONS.INI." }, { "Invalid exploration-azerty setting in OPTIONS.INI.", "Réglage AZERTY invalide dans OPTIONS.INI." },
        { "Invalid apply-patches setting in OPTIONS.INI.", "Réglage des correctifs invalide dans OPTIONS.INI." },
        { "Applying Sierra's official update: 1.00 -> 1.01...", "Application de la mise à jour officielle Sierra : 1.00 -> 1.01…" },
        { "Official Sierra 1.01 update verified.", "Mise à jour officielle Sierra 1.01 vérifiée." }, { "Sierra 1.01 installed. Original 1.00 backed up in GAME/INSTALLED/UPDATES.", "Sierra 1.01 installé. Original 1.00 conservé dans GAME/INSTALLED/UPDATES." },
        { "The embedded official Sierra 1.01 update is missing.", "Mise à jour officielle Sierra 1.01 intégrée introuvable." }, { "The embedded official Sierra update failed verification.", "La vérification de la mise à jour officielle Sierra a échoué." },
        { "The official update requires the recognized original English 1.00 executable.", "La mise à jour officielle nécessite l’exécutable anglais original 1.00 reconnu." },
        { "DOSBOX/DOSBOX-X.EXE is required for the automatic Sierra 1.01 update.", "DOSBOX/DOSBOX-X.EXE est requis pour la mise à jour automatique Sierra 1.01." },
        { "Move AL-MARS to an ASCII-compatible path for the official Sierra update.", "Déplace AL-MARS vers un chemin compatible ASCII pour la mise à jour officielle Sierra." },
        { "The official Sierra update timed out. The original executable was preserved.", "La mise à jour Sierra a dépassé le délai. L’exécutable original est conservé." },
        { "The official Sierra update failed. The original executable was preserved.", "La mise à jour Sierra a échoué. L’exécutable original est conservé." },
        { "The official update did not produce the expected 1.01 executable. The original was preserved.", "La mise à jour n’a pas produit l’exécutable 1.01 attendu. L’original est conservé." },
        { "AL.EXE changed during the official update; no update was installed.", "AL.EXE a changé pendant la mise à jour officielle ; aucune mise à jour installée." },
        { "The original AL.EXE is not a recognized English 1.01 or CD 1.10 executable.", "L’original AL.EXE n’est pas un exécutable anglais 1.01 ou CD 1.10 reconnu." },
        { "Invalid memory patch manifest.", "Catalogue des correctifs mémoire invalide." }, { "The original executable has an incomplete memory signature.", "La signature mémoire de l’exécutable original est incomplète." },
        { "The original executable does not match its memory signature: ", "L’exécutable original ne correspond pas à sa signature mémoire : " },
        { "The memory patch manifest lacks a sufficiently specific complete image signature.", "Le catalogue ne contient pas une signature d’image complète assez précise." },
        { "The launched emulator process is no longer available.", "Le processus de l’émulateur lancé n’est plus disponible." }, { "Memory control is restricted to the emulator directly started by this launcher.", "L’accès mémoire est limité à l’émulateur démarré directement par ce lanceur." },
        { "The identified RAM is no longer private committed read/write memory.", "La mémoire identifiée n’est plus une zone privée accessible en lecture et écriture." },
        { "Invalid emulator RAM region.", "Zone mémoire de l’émulateur invalide." }, { "The emulator RAM scan exceeded its bounded memory budget.", "L’inspection de la mémoire de l’émulateur a dépassé sa limite." },
        { "No nontrivial memory signature is available.", "Aucune signature mémoire suffisamment précise disponible." },
        { "Several complete game images matched in the emulator RAM. No memory was changed.", "Plusieurs images complètes du jeu correspondent en mémoire. Aucune mémoire modifiée." },
        { "An emulator thread changed ownership during suspension.", "Un thread de l’émulateur a changé de propriétaire pendant sa suspension." },
        { "The emulator thread set did not stabilize. No memory was changed.", "Les threads de l’émulateur ne se sont pas stabilisés. Aucune mémoire modifiée." },
        { "An emulator thread could not be resumed.", "Un thread de l’émulateur n’a pas pu reprendre." },
        { "The emulator exited before the original game image could be verified.", "L’émulateur s’est fermé avant la vérification de l’image originale du jeu." },
        { "The complete original game image was not found in emulator RAM. No fixes were applied.", "L’image originale complète du jeu est introuvable en mémoire. Aucun correctif appliqué." },
        { "The emulator BIOS identity or game graphics mode changed before patching.", "L’identité du BIOS ou le mode graphique a changé avant la correction." },
        { "The complete game image or its unique location changed before patching. No memory was changed.", "L’image complète du jeu ou son emplacement unique a changé. Aucune mémoire modifiée." },
        { "Game memory changed before patching: ", "La mémoire du jeu a changé avant la correction : " },
        { "Memory readback failed: ", "La relecture mémoire a échoué : " }, { "Memory readback changed: ", "La relecture mémoire a changé : " },
        { "The original game image or its unique location changed during read-only verification.", "L’image originale ou son emplacement unique a changé pendant la vérification en lecture seule." },
        { "The memory result belongs to another emulator process.", "Le résultat mémoire appartient à un autre processus d’émulateur." },
        { "AL.EXE changed during preparation.", "AL.EXE a changé pendant la préparation." }, { "AL.EXE changed before launch.", "AL.EXE a changé avant le lancement." },
        { "AL.EXE changed during memory verification.", "AL.EXE a changé pendant la vérification mémoire." },
        { "AL.EXE changed during this session.", "AL.EXE a changé pendant cette session." },
        { "AL.EXE changed; the original was not replaced by the launcher.", "AL.EXE a changé ; le lanceur n’a pas remplacé l’original." },
        { "The game version changed during memory verification.", "La version du jeu a changé pendant la vérification mémoire." },
        { "Coordinate layout is missing.", "Définition des coordonnées introuvable." }, { "Unknown coordinate layout.", "Format de coordonnées inconnu." },
        { "Invalid message text table.", "Table de textes des messages invalide." }, { "Invalid message text index.", "Index de textes des messages invalide." },
        { "Incomplete message text index.", "Index de textes des messages incomplet." }, { "Message text offset out of range.", "Position de texte de message hors limites." },
        { "Invalid coordinate ring.", "Tampon de coordonnées invalide." }, { "The image is not the supported English 1.10 CD.", "Cette image n’est pas le CD anglais 1.10 pris en charge." },
        { "The ISO does not contain the expected Alien Legacy CD installation.", "L’ISO ne contient pas l’installation CD Alien Legacy attendue." },
        { "The ISO does not contain the Alien Legacy CD installation.", "L’ISO ne contient pas l’installation CD Alien Legacy." },
        { "The ISO in GAME is not the Alien Legacy CD.", "L’ISO dans GAME n’est pas le CD Alien Legacy." },
        { "The ISO does not match the supported CD edition.", "L’ISO ne correspond pas à l’édition CD prise en charge." },
        { "Browser game files must not use directory links.", "Les fichiers du jeu pour le navigateur ne doivent pas utiliser de liens de dossiers." },
        { "Browser game files must not use symbolic links.", "Les fichiers du jeu pour le navigateur ne doivent pas utiliser de liens symboliques." },
        { "A browser bundle file is outside the game folder.", "Un fichier du paquet navigateur est hors du dossier du jeu." },
        { "The browser copy has no bound LE header.", "La copie navigateur ne contient pas d’en-tête LE lié." },
        { "Unexpected LE code layout in browser copy.", "Organisation du code LE inattendue dans la copie navigateur." },
        { "Unexpected LE code object in browser copy.", "Objet de code LE inattendu dans la copie navigateur." },
        { "Browser routines exceed the existing code pages.", "Les routines du navigateur dépassent les pages de code existantes." },
        { "Browser code size was not verified.", "La taille du code du navigateur n’a pas été vérifiée." },
        { "The game path needs an ASCII-compatible Windows short name. Move AL-MARS to a simple path such as C:\\AL-MARS.", "Le chemin du jeu doit avoir un nom court Windows compatible ASCII. Déplace AL-MARS vers un chemin simple comme C:\\AL-MARS." },
        { "Choose --language fr or --language en.", "Choisis --language fr ou --language en." },
        { "The game exited before its memory image was loaded.", "Le jeu s’est fermé avant le chargement de son image mémoire." },
        { "The expected game code was not found. No fixes were applied.", "Le code attendu du jeu est introuvable. Aucun correctif appliqué." },
        { "The game did not reach its expected graphics mode during the launch check.", "Le jeu n’a pas atteint le mode graphique attendu pendant la vérification du lancement." },
        { "Coordinate ring remained busy during the launch check.", "Le tampon des coordonnées est resté occupé pendant la vérification du lancement." },
        { " exited before the game entered graphics mode.", " s’est fermé avant le passage du jeu en mode graphique." },
        { " exited during the launch check.", " s’est fermé pendant la vérification du lancement." },
        { "This AL.EXE is not supported. Use English 1.01 or CD 1.10. Version 1.00 requires the official 1.01 update first.", "AL.EXE non pris en charge. Utilise le jeu anglais 1.01 ou CD 1.10. La version 1.00 nécessite d’abord la mise à jour officielle 1.01." },
        { "DOSBOX\\DOSBOX-X.EXE is missing.", "DOSBOX\\DOSBOX-X.EXE est introuvable." }, { "More than one matching game image was found.", "Plusieurs images du jeu correspondent." },
        { "The memory write was not confirmed.", "L’écriture mémoire n’a pas été confirmée." },
        { "DOSBox-X did not connect. Check that the bundled emulator is present.", "DOSBox-X ne s’est pas connecté. Vérifie que l’émulateur intégré est présent." },
        { "DOSBox-X did not reach the game entry point.", "DOSBox-X n’a pas atteint le point d’entrée du jeu." }, { "AL.EXE changed on disk.", "AL.EXE a changé sur le disque." },
        { "Memory verification failed for ", "Échec de vérification mémoire pour " }, { ". The game was stopped.", ". Le jeu a été arrêté." },
        { "DOSBox-X memory control failed: ", "L’accès mémoire DOSBox-X a échoué : " }, { "Browser game ready. Bundle: ", "Jeu prêt pour le navigateur. Paquet : " },
        { "Launch probes use DOSBox. Use --browser --prepare-only to verify browser preparation.", "Les vérifications du lancement utilisent DOSBox. Utilise --browser --prepare-only pour vérifier la préparation du navigateur." },
    };
    /// <summary>
    /// Built once from French by SortedKeys. Static field initializers run in the order they are
    /// written, so French has to stay declared above this field; otherwise SortedKeys would read
    /// French before it exists. Readonly only stops the field from being reassigned. The list
    /// itself stays mutable, but no shown code changes it after it is built.
    /// </summary>
    private readonly static List<string> Keys = SortedKeys();

    /// <summary>
    /// Read fresh on every access from the calling thread's CurrentUICulture, not cached. Any
    /// French culture, such as fr-FR or fr-CA, gives the two-letter name "fr" and so yields "fr";
    /// every other culture yields "en". Both results pass ValidateLanguage.
    /// </summary>
    internal static string DefaultLanguage { get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? "fr" : "en"; } }
    /// <summary>
    /// Accepts exactly "fr" or "en" and returns the argument unchanged. The comparison is ordinal
    /// and case-sensitive, so "FR", "fr-FR" and null all throw. The exception message is itself a
    /// key in French, so passing it through Translate with "fr" gives the French wording.
    /// </summary>
    internal static string ValidateLanguage(string language) { if (language != "fr" && language != "en") throw new ArgumentException("Choose --language fr or --language en."); return language; }
    /// <summary>
    /// Builds the list of keys Translate may match inside a longer string. Keys of eight characters
    /// or fewer, such as "Game", "PLAY", "Issue" or "Jeu", are left out, so they are replaced only
    /// when they are a control's whole text. Without this rule, "Game" inside "Game found..." or
    /// inside a file name would be rewritten piece by piece. Short keys that end in a space, such as
    /// "ERROR: ", "File: ", "English " and " saves; ", are allowed back in, because they are pieces
    /// of longer messages, as in "ERROR: " + message.
    /// </summary>
    private static List<string> SortedKeys()
    {
        // A new list is filled here, so French itself is never reordered or changed by building
        // the substring keys.
        var keys = new List<string>();
        // As a worked case of the length rule, "Open TXT" has exactly eight characters and no
        // trailing space, so it is left out and translated only by the exact lookup. "Close tab"
        // has nine characters and is kept. Because every kept key is either longer than eight
        // characters or ends in a space, none is empty.
        foreach (string key in French.Keys) if (key.Length > 8 || key.EndsWith(" ")) keys.Add(key);
        // Sorts longest first, so the first key that matches at a position is the longest one
        // there. For "4 Mass Driver counters repaired in 2 saves; ", the key " Mass Driver
        // counters repaired in " is tried before " Mass Driver counters repaired" at index 1. The
        // result is "4 compteurs Mass Driver réparés dans 2 sauvegardes ; ". With the shorter key
        // tried first, " in " would be left in English. The sort is not stable, but two keys of
        // equal length can only both match at one position if they are identical, which the
        // dictionary forbids, so tie order never changes the output.
        keys.Sort(delegate(string a, string b) { return b.Length.CompareTo(a.Length); });
        // Returned once and stored in Keys, which Translate scans for every translated string that
        // misses the exact lookup.
        return keys;
    }
    /// <summary>
    /// Returns text in the requested language, built from dictionary entries and copied characters.
    /// It works on the whole string first and falls back to piece-by-piece replacement, so composed
    /// messages such as a prefix joined to a reason, or counts joined with fixed phrases, come out
    /// fully French when every piece is a key.
    /// </summary>
    internal static string Translate(string text, string language)
    {
        // Any language other than the ordinal string "fr" returns the text unchanged: "en", null,
        // "FR" and "fr-FR" alike. Null and empty text are returned as they are, so callers may
        // pass either. Because "en" performs no reverse mapping, text already turned into French
        // stays French.
        if (language != "fr" || string.IsNullOrEmpty(text)) return text;
        // The exact lookup runs before the substring pass. This is the only way keys of eight
        // characters or fewer (other than those ending in a space) are ever translated, and it
        // also avoids the scan for every fixed label.
        string exact; if (French.TryGetValue(text, out exact)) return exact;
        // The output starts empty and i marks the next unread character of text. Every character
        // of the input is either copied or consumed as part of exactly one matched key.
        var builder = new StringBuilder(); int i = 0;
        // The loop always ends, because each pass advances i either by one or by the length of a
        // matched key, and every key in Keys has at least one character.
        while (i < text.Length)
        {
            // Reset at each position, so a match found earlier never carries over to the next
            // index.
            string match = null;
            // Keys are tried in longest-first order and the first hit is taken. The bounds check
            // skips any key that would run past the end of text, so only a complete key can match.
            // There is no word-boundary test, so a kept key such as "Coordinates" also matches
            // inside other text: "Coordinates 5" becomes "Coordonnées 5". The cost is up to one
            // comparison per key at every unmatched position.
            foreach (string key in Keys)
                if (i + key.Length <= text.Length && string.CompareOrdinal(text, i, key, 0, key.Length) == 0) { match = key; break; }
            // An unmatched character is copied as is. A match appends its French value and jumps
            // past the whole key, and the appended French is never rescanned. Worked example: "12
            // saves imported, 3 identical copies skipped, 0 renamed. " copies "12", replaces "
            // saves imported, ", copies "3", replaces " identical copies skipped, ", copies "0"
            // and replaces " renamed. ". The result is "12 sauvegardes importées, 3 copies
            // identiques ignorées, 0 renommées. ".
            if (match == null) builder.Append(text[i++]);
            else { builder.Append(French[match]); i += match.Length; }
        }
        // When nothing matched, the result equals the input character for character. For "ERROR:
        // Oversized save." the trace is: the exact lookup fails, "ERROR: " matches at index 0 and
        // becomes "ERREUR : ", then "Oversized save." matches at index 7. The result is "ERREUR :
        // Sauvegarde trop volumineuse.".
        return builder.ToString();
    }
    /// <summary>
    /// Walks the control tree depth first. A control's own text is handled before its children, and
    /// the recursion goes as deep as the controls are nested. Only Text and AccessibleName are
    /// touched. Calling it with "en" leaves every value as it is, because Translate returns its
    /// input unchanged for any language but "fr".
    /// </summary>
    internal static void TranslateControls(Control control, string language)
    {
        // Text is always assigned, even when Translate returns the same string. A whole-control
        // label such as "PLAY" is found by the exact lookup. A label like "File:
        // C:\notes\Game.txt" gets only its "File: " prefix replaced, because "Game" is not among
        // the substring keys.
        control.Text = Translate(control.Text, language);
        // AccessibleName is rewritten only when it is set. Translate would return null unchanged
        // anyway, and an empty string passes through as it is.
        if (control.AccessibleName != null) control.AccessibleName = Translate(control.AccessibleName, language);
        // Recurses into every direct child. The walk only changes text and never adds or removes
        // controls, so it does not alter the Controls collection it is enumerating.
        foreach (Control child in control.Controls) TranslateControls(child, language);
    }
}
