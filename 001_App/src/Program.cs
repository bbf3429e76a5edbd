/*
 * Parses command-line switches into PlayOptions and a few nullable overrides, then takes one path:
 * write a bug report, import or repair saves, run the game from the console, render a PNG preview
 * of the launcher, or open the launcher. Saved preferences load before the overrides apply. A
 * named mutex derived from the root folder limits each folder to one instance on every path after
 * the bug report. Errors go to the console in game mode and to a translated message box otherwise.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

// Command-line options run the game or its tools directly; without them the launcher window opens.
static class Program{
 [STAThread]static int Main(string[] args) {
  var options=new PlayOptions();
  // The nullable flags stay null unless a switch sets them, so only switches actually given
  // override saved preferences.
  bool gameMode=args.Length>0;int consumed=0;string language=null,navigation=null;bool? noDayCost=null,patches=null,randomPortraits=null,mods=null;Mutex singleInstance=null;bool ownsInstance=false;
  try {
   for(int i=0;i<args.Length;i++){
    switch(args[i]){
     case "--root":options.Root=Path.GetFullPath(args[++i]);break;
     case "--input":options.Input=args[++i];break;
     case "--game":options.Game=args[++i];break;
     case "--iso":options.Iso=args[++i];break;
     case "--session":options.Session=args[++i];break;
     case "--coordinates-file":options.CoordinateFile=Path.GetFullPath(args[++i]);break;
     case "--probe":options.Probe=true;break;
     case "--prepare-only":options.PrepareOnly=true;break;
     case "--headless-probe":options.HeadlessProbe=options.Probe=true;break;
     case "--probe-seconds":options.ProbeSeconds=int.Parse(args[++i]);break;
     case "--ui-preview":options.Preview=args[++i];break;
     // Only --language adds to consumed, two for the switch and its value, so a lone language
     // still opens the launcher: for "--language fr", Length 2 minus consumed 2 leaves gameMode
     // false.
     case "--language":language=LauncherText.ValidateLanguage(args[++i].ToLowerInvariant());consumed+=2;break;
     case "--browser":options.Browser=true;break;
     case "--dosbox-074":options.ClassicDosbox=true;break;
     case "--debug-probe":options.DebugProbe=options.Probe=true;break;
     case "--exploration-no-day-cost":noDayCost=true;break;
     case "--exploration-day-cost":noDayCost=false;break;
     case "--exploration-wasd":navigation="qwerty";break;
     case "--exploration-azerty":
     case "--exploration-zqsd":navigation="azerty";break;
     case "--original-exploration-keys":navigation="original";break;
     case "--random-portraits":randomPortraits=true;break;
     case "--original-portraits":randomPortraits=false;break;
     case "--mods":mods=true;break;
     case "--no-mods":mods=false;break;
     case "--apply-patches":patches=true;break;
     case "--no-patches":patches=false;break;
     case "--import-saves":options.SavesInput=args[++i];break;
     case "--repair-saves":options.RepairSaves=true;break;
     case "--bugs-report":options.BugsReport=args[++i];break;
     default:throw new ArgumentException("Unknown option: "+args[i]);
    }
   }
   // The report is written before preferences load and before the instance lock, so it works while
   // another instance runs.
   if(options.BugsReport!=null){File.WriteAllText(options.BugsReport,KnownBugs.Report(),new UTF8Encoding(false));return 0;}
   gameMode=args.Length>consumed;
   // Preferences load first and the command-line values below overwrite them; moving this line
   // later would let stored settings win.
   options.LoadPreferences();
   if(language!=null)options.Language=language;
   if(noDayCost.HasValue)options.ExplorationNoDayCost=noDayCost.Value;
   // "original" goes through SelectNavigation(false) and then also clears ExplorationWasd.
   if(navigation!=null){options.SelectNavigation(navigation=="azerty");if(navigation=="original")options.ExplorationWasd=false;}
   if(patches.HasValue)options.ApplyPatches=patches.Value;
   if(randomPortraits.HasValue)options.RandomPortraits=randomPortraits.Value;
   if(mods.HasValue)options.Mods=mods.Value;
   string instanceHash;
   // The full root path is upper-cased before hashing, so differently cased spellings of one
   // folder share one mutex name.
   using(var sha=SHA256.Create())instanceHash=BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFullPath(options.Root).ToUpperInvariant()))).Replace("-","");
   singleInstance=new Mutex(false,"Local\\AL-MARS-"+instanceHash);
   // WaitOne(0) never blocks; a mutex abandoned by a holder that exited without releasing it is
   // taken over as owned.
   try{ownsInstance=singleInstance.WaitOne(0);}catch(AbandonedMutexException){ownsInstance=true;}
   if(!ownsInstance)throw new IOException("AL-MARS is already running from this folder.");
   if(options.SavesInput!=null){Console.WriteLine(GameImport.ImportSaves(options.Root,options.SavesInput,Console.WriteLine,options.ApplyPatches));return 0;}
   if(options.RepairSaves){Console.WriteLine(GameImport.RepairSaves(options.Root,Console.WriteLine));return 0;}
   if(gameMode&&options.Preview==null){
    return PlayWindow.RunGame(options,Console.WriteLine,null);
   }
   Application.EnableVisualStyles();Application.SetCompatibleTextRenderingDefault(false);
   // Preferences are written here only when --language was given.
   if(language!=null)options.SavePreferences();
   using(var window=new PlayWindow(options)){
    if(options.Preview!=null){
     // The preview pumps pending messages once instead of running the message loop, then captures
     // the window to the PNG path and exits.
     window.Show();Application.DoEvents();
     using(var bitmap=new Bitmap(window.Width,window.Height)){
      window.DrawToBitmap(bitmap,new Rectangle(0,0,bitmap.Width,bitmap.Height));
      bitmap.Save(options.Preview,System.Drawing.Imaging.ImageFormat.Png);
     }
     return 0;
    }
    Application.Run(window);
   }
   return 0;
  } catch(Exception ex) {
   if(gameMode){Console.WriteLine(ex.Message);if(options.Preview!=null)File.WriteAllText(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(options.Preview)),"PREVIEW-ERROR.TXT"),ex.ToString());}
   else MessageBox.Show(LauncherText.Translate(ex.Message,options.Language),"AL-MARS",MessageBoxButtons.OK,MessageBoxIcon.Error);
   return 1;
  } finally{
   // The mutex is released only if this process acquired it, and disposed whenever it was created.
   if(ownsInstance)singleInstance.ReleaseMutex();
   if(singleInstance!=null)singleInstance.Dispose();
  }
 }
}
