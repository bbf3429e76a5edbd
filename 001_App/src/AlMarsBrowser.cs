/*
 * Two cooperating pieces run a DOS game from a local folder. BrowserServer is a loopback-only HTTP
 * server on a random port and a random path prefix: it serves the page, game bundle, zipped saves
 * and script or wasm assets, and accepts browser POSTs for pings, coordinate snapshots, log lines,
 * save uploads and an exit request. Its Run loop polls the listener and hands each connection to
 * the thread pool, sharing the activity timestamp and finished flag with Serve. RamPlay prepares
 * the game, hashes AL.EXE, writes an emulator config, starts the emulator and attaches
 * MemoryPatcher to it. It then either runs a short launch check and kills the process, or polls
 * coordinate rings until the game exits, rechecking the AL.EXE hash at each stage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.IO.Compression;
using EmulatorPatch;

/// <summary>
/// One instance serves one session: construct it, hand Url to the browser, call Run until it
/// returns, then Dispose.
/// </summary>
internal sealed class BrowserServer:IDisposable{
 private readonly TcpListener listener;private readonly string runtime,bundle,saves,prefix,host,language;
 /// <summary>
 /// finished is set by Serve after an exit request or by Dispose, and ends the Run loop; disposed
 /// stops Note from writing once the log writer is closed.
 /// </summary>
 private readonly Action<Byte[]> coordinateCapture;private readonly StreamWriter log;private readonly object logLock=new object();private volatile bool finished,disposed;public readonly string Url;
 /// <summary>
 /// Refreshed only by requests that pass the Host and prefix check; Run stops after 3 minutes with
 /// no such request.
 /// </summary>
 private DateTime activity=DateTime.UtcNow;
 /// <summary>
 /// A null capture callback disables the coordinates route and renders the page placeholder as "0".
 /// </summary>
 public BrowserServer(string assets,string gameBundle,string saveDirectory,string logPath,string uiLanguage="en",Action<Byte[]> capture=null){
  coordinateCapture=capture;
  language=LauncherText.ValidateLanguage(uiLanguage);runtime=Path.GetFullPath(assets);bundle=gameBundle;saves=saveDirectory;Directory.CreateDirectory(saves);
  // Port 0 lets the OS choose a free port, and the listener binds to loopback only.
  log=new StreamWriter(logPath,false,new UTF8Encoding(false));listener=new TcpListener(IPAddress.Loopback,0);listener.Start();
  int port=((IPEndPoint)listener.LocalEndpoint).Port;host="127.0.0.1:"+port;prefix="/"+Guid.NewGuid().ToString("N")+"/";Url="http://"+host+prefix;
 }
 public void Run(){Run(null);}
 public void Run(Func<bool> cancellation){
  // The loop ends on the finished flag, on 3 idle minutes, or when the optional cancellation
  // callback returns true.
  while(!finished && (DateTime.UtcNow-activity).TotalMinutes<3 && (cancellation==null || !cancellation())){
   // Pending is polled instead of blocking in AcceptTcpClient, so the stop conditions are
   // rechecked at least every 50 ms.
   if(!listener.Pending()){Thread.Sleep(50);continue;}
   // Connections are served concurrently on pool threads, so Serve and Note may run in parallel.
   TcpClient client=listener.AcceptTcpClient();ThreadPool.QueueUserWorkItem(delegate{Serve(client);});
  }
  Note("Session stopped.");
 }
 /// <summary>
 /// Checking disposed under the same lock Dispose takes means no write reaches a closed writer.
 /// </summary>
 private void Note(string message){lock(logLock){if(disposed)return;log.WriteLine(DateTime.UtcNow.ToString("o")+" "+message);log.Flush();}}
 /// <summary>
 /// Reads one byte at a time up to LF and drops CR. A line that reaches 8193 stored bytes throws.
 /// </summary>
 private static string ReadLine(Stream stream){
  var bytes=new List<Byte>();int item;
  while((item=stream.ReadByte())>=0 && item!=10){
   if(item!=13)bytes.Add((Byte)item);
   if(bytes.Count>8192)throw new InvalidDataException("HTTP line too long.");
  }
  // Null means the stream ended before any byte. A blank line returns "", which ends the header
  // loop in Serve.
  if(item<0 && bytes.Count==0)return null;return Encoding.ASCII.GetString(bytes.ToArray());
 }
 /// <summary>
 /// Builds the zip in memory. leaveOpen keeps the MemoryStream usable after the archive is
 /// disposed, and the archive must be disposed first so its directory is written before ToArray.
 /// </summary>
 private byte[] SavedGamesBundle(){
  using(var output=new MemoryStream()){using(var archive=new ZipArchive(output,ZipArchiveMode.Create,true)){
   archive.CreateEntry("AL/");archive.CreateEntry("AL/SAVES/");
   foreach(string file in Directory.GetFiles(saves)){
    string name=Path.GetFileName(file).ToUpperInvariant();
    // For example "game1.sav" becomes "GAME1.SAV" and is included, while "LONGNAME1.SAV" (nine
    // characters before the dot) or a reparse point is skipped.
    if(!Regex.IsMatch(name,"^[A-Z0-9_-]{1,8}\\.SAV$") ||
     (File.GetAttributes(file)&FileAttributes.ReparsePoint)!=0) continue;
    using(FileStream source=File.OpenRead(file)){
     // Empty files and files over 4 MiB are left out of the bundle.
     if(source.Length<=0L||source.Length>4194304L)continue;
     using(Stream entry=archive.CreateEntry("AL/SAVES/"+name,CompressionLevel.Optimal).Open())source.CopyTo(entry);
    }
   }
  }return output.ToArray();}
 }
 /// <summary>
 /// Parses one request per connection (Connection: close), rejects wrong hosts or prefixes, then
 /// dispatches GET and POST routes. Failures are logged, and no reply is sent.
 /// </summary>
 private void Serve(TcpClient client){
  bool stop=false;
  // Receive and send timeouts keep a stalled client from holding a pool thread indefinitely.
  try{using(client){client.ReceiveTimeout=15000;client.SendTimeout=30000;using(NetworkStream stream=client.GetStream()){
   string request=ReadLine(stream);if(request==null)return;string[] parts=request.Split(' ');
   // The request line must split into exactly method, path and version.
   if(parts.Length!=3)throw new InvalidDataException("Invalid HTTP request.");
   var headers=new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
   // The header budget counts characters without CR/LF, starting from the request line, up to
   // 16384.
   int headerBytes=request.Length;string line;
   while(!String.IsNullOrEmpty(line=ReadLine(stream))){
    if((headerBytes+=line.Length)>16384)throw new InvalidDataException("HTTP headers too long.");
    int separator=line.IndexOf(':');if(separator<=0)throw new InvalidDataException("Invalid HTTP header.");
    // A repeated header name overwrites the earlier value, with names matched case-insensitively.
    headers[line.Substring(0,separator)]=line.Substring(separator+1).Trim();
   }
   if(!headers.TryGetValue("Host",out var requestHost)||requestHost!=host||!parts[1].StartsWith(prefix,StringComparison.Ordinal)){
    Respond(stream,403,"text/plain",Encoding.UTF8.GetBytes("Forbidden"));return;
   }activity=DateTime.UtcNow;string relative=parts[1].Substring(prefix.Length);
   // Any query string is dropped before routing.
   if(relative.IndexOf('?')>=0)relative=relative.Substring(0,relative.IndexOf('?'));
   // The GET routes are the page, the game bundle, the saves zip built fresh per request, and
   // single-segment assets whose names match letters, digits, "_" or "-" with a .js or .wasm
   // extension, so no slash or "..".
   if(parts[0]=="GET"){
    // The page template receives the prefix, the validated language and the capture flag.
    if(relative==""){string page=File.ReadAllText(Path.Combine(runtime,"INDEX.HTML")).Replace("@@BASE@@",prefix).Replace("@@LANGUAGE@@",language).Replace("@@COORDINATE_CAPTURE@@",coordinateCapture==null?"0":"1");Respond(stream,200,"text/html; charset=utf-8",Encoding.UTF8.GetBytes(page));}
    else if(relative=="game.jsdos")RespondFile(stream,bundle,"application/octet-stream");
    else if(relative=="saves.jsdos"){byte[] archive=SavedGamesBundle();Respond(stream,200,"application/octet-stream",archive);}
    else if(relative.StartsWith("assets/",StringComparison.Ordinal) && Regex.IsMatch(relative.Substring(7),"^[A-Za-z0-9_-]+\\.(js|wasm)$")){string file=Path.Combine(runtime,relative.Substring(7));if(File.Exists(file))RespondFile(stream,file,file.EndsWith(".wasm",StringComparison.OrdinalIgnoreCase)?"application/wasm":"text/javascript");else Respond(stream,404,"text/plain",Encoding.UTF8.GetBytes("Not found"));}
    else Respond(stream,404,"text/plain",Encoding.UTF8.GetBytes("Not found"));
   }else if(parts[0]=="POST"){
    // Every POST, even ping, needs a Content-Length from 0 to 4194304; otherwise it throws and is
    // only logged.
    if(!headers.TryGetValue("Content-Length",out string length) || !Int32.TryParse(length,out var n) || n<0 || n>4194304)throw new InvalidDataException("Invalid browser upload length.");
    // Reads until exactly n bytes arrive; an early end of stream throws.
    byte[] body=new byte[n];int read=0,count;while(read<n && (count=stream.Read(body,read,n-read))>0)read+=count;if(read!=n)throw new EndOfStreamException("Incomplete browser upload.");
    // Origin is only compared when the browser sends it, and this happens after the body is fully
    // read.
    if(headers.TryGetValue("Origin",out string origin) && origin!="http://"+host){Respond(stream,403,"text/plain",Encoding.UTF8.GetBytes("Forbidden"));return;}
    // Ping has no action; it only refreshes activity and gets the standard success reply.
    if(relative=="ping"){}
    else if(relative=="coordinates"){
     if(coordinateCapture==null){Respond(stream,403,"text/plain",Encoding.UTF8.GetBytes("Coordinate capture is disabled"));return;}
     // The snapshot must have exactly this byte length, or it is refused with 400.
     if(n!=1812){Respond(stream,400,"text/plain",Encoding.UTF8.GetBytes("Invalid browser coordinate snapshot"));return;}
     // The callback runs on the pool thread serving this connection.
     coordinateCapture(body);
    }
    else if(relative=="log"){if(n>16384)throw new InvalidDataException("Browser log too long.");Note(Encoding.UTF8.GetString(body).Replace('\r',' ').Replace('\n',' '));}
    else if(relative=="finish"){Note("Browser requested exit.");}
    else if(relative.StartsWith("save/",StringComparison.Ordinal)){string name=relative.Substring(5).ToUpperInvariant();if(!Regex.IsMatch(name,"^[A-Z0-9_-]{1,8}\\.SAV$") || body.Length==0)throw new InvalidDataException("Invalid save upload.");string target=Path.Combine(saves,name),temp=target+"."+Guid.NewGuid().ToString("N")+".TMP";try{File.WriteAllBytes(temp,body);Patcher.MoveFileReplacing(temp,target);}finally{if(File.Exists(temp))File.Delete(temp);}Note("Save synchronized: "+name+" ("+n+" bytes).");}
    else{Respond(stream,404,"text/plain",Encoding.UTF8.GetBytes("Not found"));return;}
    // Ping, coordinates, log, finish and save reach this reply. A save is written to a unique .TMP
    // beside its target and moved over it, with the temp deleted in finally. Oversized logs and
    // invalid save names throw before any reply.
    Respond(stream,200,"application/json",Encoding.UTF8.GetBytes("{\"ok\":true}"));
    // The flag is raised only after the reply is written, so the browser receives its answer
    // before the loop stops.
    if(relative=="finish")stop=true;
   }else Respond(stream,405,"text/plain",Encoding.UTF8.GetBytes("Method not allowed"));
  }}}catch(Exception ex){if(!finished)Note("HTTP error: "+ex.Message);}
  // Setting finished outside the using block means the connection is already closed when Run sees
  // it.
  if(stop)finished=true;
 }
 /// <summary>
 /// Any code other than 200, 404, 400 or 403 gets the "Method Not Allowed" text. The COOP and COEP
 /// headers make the page cross-origin isolated in browsers.
 /// </summary>
 private static void Header(Stream stream,int code,string type,long length){
  string status=code==200?"OK":code==404?"Not Found":code==400?"Bad Request":code==403?"Forbidden":"Method Not Allowed";
  byte[] h=Encoding.ASCII.GetBytes("HTTP/1.1 "+code+" "+status+"\r\nContent-Type: "+type+"\r\nContent-Length: "+length+"\r\nConnection: close\r\nCache-Control: no-store\r\nX-Content-Type-Options: nosniff\r\nCross-Origin-Opener-Policy: same-origin\r\nCross-Origin-Embedder-Policy: require-corp\r\n\r\n");stream.Write(h,0,h.Length);
 }
 private static void Respond(Stream stream,int code,string type,byte[] data){Header(stream,code,type,data.Length);stream.Write(data,0,data.Length);}
 /// <summary>
 /// Content-Length comes from the file length at open time, and the file is then streamed.
 /// </summary>
 private static void RespondFile(Stream stream,string path,string type){using(FileStream file=File.OpenRead(path)){Header(stream,200,type,file.Length);file.CopyTo(stream);}}
 /// <summary>
 /// Run exits at its next check; the log is closed under the lock so a concurrent Note either
 /// finishes first or sees disposed.
 /// </summary>
 public void Dispose(){finished=true;listener.Stop();lock(logLock){disposed=true;log.Dispose();}}
}

/// <summary>
/// Runs one emulator session for the game and returns an exit code; log and status are set per Run
/// call and used by Note.
/// </summary>
internal sealed class RamPlay{
 private StreamWriter log;private Action<string> status;
 [DllImport("kernel32.dll",CharSet=CharSet.Unicode)]static extern uint GetShortPathName(string path,StringBuilder result,uint size);
 /// <summary>
 /// Converts a path to its Windows short form for DOS mount lines. A zero result (failure) or one
 /// not below the capacity (the buffer was too small) falls back to the long path.
 /// </summary>
 private static string DosPath(string path){
  var value=new StringBuilder(4096);uint result=GetShortPathName(path,value,(uint)value.Capacity);
  string dos=result>0 && result<value.Capacity?value.ToString():path;
  // Non-ASCII, quotes and line breaks are rejected because the path is embedded in a quoted config
  // line.
  foreach(char c in dos)if(c>127)throw new IOException("The game path needs an ASCII-compatible Windows short name. Move AL-MARS to a simple path such as C:\\AL-MARS.");
  if(dos.IndexOf('"')>=0 || dos.IndexOf('\r')>=0 || dos.IndexOf('\n')>=0)throw new IOException("Unsupported game path.");
  return dos;
 }
 /// <summary>
 /// Lowercase hex SHA-256 of the bytes, comparable with HashFile's output.
 /// </summary>
 private static string Digest(byte[] bytes){using(var sha=SHA256.Create())return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-","").ToLowerInvariant();}
 private static string HashFile(string path){using(FileStream stream=File.OpenRead(path))using(SHA256 sha=SHA256.Create())return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-","").ToLowerInvariant();}
 /// <summary>
 /// visible=false writes only to the log; when no log is open yet, only the status callback sees
 /// the text.
 /// </summary>
 private void Note(string text,bool visible=true){if(log!=null){log.WriteLine(DateTime.UtcNow.ToString("o")+" "+text);log.Flush();}if(visible && status!=null)status(text);}
 /// <summary>
 /// The classic flag changes the window size and CPU type and leaves out keys only the default
 /// runtime uses. The autoexec mounts the game folder as C:, then runs AL.EXE and exits the
 /// emulator.
 /// </summary>
 private static string Config(PreparedGame game,PlayOptions options){
  bool classic=options.ClassicDosbox;
  var text=new StringBuilder("[sdl]\nfullscreen=false\nusescancodes=true\nfullresolution=desktop\nwindowresolution="+(classic?"800x600":"original")+"\noutput="+(options.HeadlessProbe?"surface":"openglnb")+"\nautolock=true\n[render]\naspect=true\nscaler=none\n"+(classic?"":"doublescan=false\n")+"[dosbox]\nmachine=svga_s3\nmemsize=32\n"+(classic?"":"working directory option=noprompt\nfastbioslogo=true\nstartbanner=false\n")+"[cpu]\ncore=normal\ncputype="+(classic?"486_slow":"486")+"\ncycles=23000\ncycleup=1000\ncycledown=1000\n[mixer]\nnosound="+(options.Probe?"true":"false")+"\nrate=44100\nblocksize=2048\nprebuffer=50\n[sblaster]\nsbtype=sb16\nsbbase=220\nirq=7\ndma=1\nhdma=5\nsbmixer=true\noplmode=auto\noplemu=default\noplrate=44100\n[midi]\nmpu401=none\nmididevice=none\n[dos]\nxms=true\nems=true\numb=true\nkeyboardlayout=us\n"+(classic?"":"startcmd=false\nhard drive data rate limit=0\nfloppy drive data rate limit=0\n")+"[autoexec]\nmount c \""+DosPath(game.GameDirectory)+"\"\n");
  // An ISO image takes precedence over a CD folder; with neither, no D: drive is mounted.
  if(!String.IsNullOrEmpty(game.IsoPath))text.Append("imgmount d \""+DosPath(game.IsoPath)+"\" -t iso\n");
  else if(!String.IsNullOrEmpty(game.CdDirectory))text.Append("mount d \""+DosPath(game.CdDirectory)+"\" -t cdrom -label AL_CD_V110\n");
  text.Append("c:\nAL.EXE\nexit\n");return text.ToString();
 }
 /// <summary>
 /// Returns 0 on success and 1 on any error; every failure is reported through Note rather than
 /// thrown.
 /// </summary>
 public int Run(PlayOptions options,Action<string> report){
  Process process=null;string target=null,digest=null,activeRuntime=options.ClassicDosbox?"DOSBox 0.74-3":"DOSBox-X";int code=1;status=report;
  // Command-line game and ISO paths override what preparation found.
  try{PreparedGame game=GameImport.Prepare(Path.GetFullPath(options.Root),options.Input,report);
   if(options.Game!=null)game.GameDirectory=Path.GetFullPath(options.Game);
   if(options.Iso!=null)game.IsoPath=Path.GetFullPath(options.Iso);
   target=GameImport.Target(game.GameDirectory,"AL.EXE");
   // The digest is taken once and rechecked after preparation, before launch, after memory
   // verification, at session end and in finally.
   byte[] bytes=File.ReadAllBytes(target);digest=Digest(bytes);string version=Patcher.GetExecutableId(bytes,options);
   if(options.ApplyPatches)SaveRepairer.RepairDirectory(game.GameDirectory,version,report);
   // No log file is open on this path, so the notes go only to the status callback.
   if(options.PrepareOnly){if(HashFile(target)!=digest)throw new IOException("AL.EXE changed during preparation.");Note("Game ready for "+activeRuntime+": version "+version+". Saves stay in the game's original folder.");code=0;}
   else{
    string runtimeExe=options.ClassicDosbox?"DOSBOX074/DOSBOX.EXE":"DOSBOX/DOSBOX-X.EXE";string runtime=GameImport.Target(Path.GetFullPath(options.Root),runtimeExe);if(!File.Exists(runtime))throw new FileNotFoundException(runtimeExe.Replace('/','\\')+" is missing. Use the complete AL-MARS package.");
    // Without an explicit session folder a new GUID-named folder under the temp path is used;
    // config and logs go there.
    string session=options.Session==null?Path.Combine(Path.GetTempPath(),"AL-MARS",Guid.NewGuid().ToString("N")):Path.GetFullPath(options.Session);Directory.CreateDirectory(session);log=new StreamWriter(Path.Combine(session,"PLAY.LOG"),false,new UTF8Encoding(false));
    Note("Runtime "+activeRuntime+"; game version "+version,false);Note("Original SHA-256 "+digest,false);Note(options.ApplyPatches?"Native executable: original AL.EXE; fixes apply only to the owned emulator's RAM.":"Native executable: original AL.EXE; Apply patches is off. No RAM fixes or automatic save repairs.",false);
    Note("Exploration artificial day: "+(options.ApplyPatches && options.ExplorationNoDayCost?"removed":"original behavior"),false);Note("Keyboard navigation: "+(options.ApplyPatches && options.NavigationEnabled?options.NavigationName+"; original arrows retained":"disabled; original keys"),false);
    File.WriteAllText(Path.Combine(session,"LAUNCH.CONF"),Config(game,options),Encoding.ASCII);
    if(HashFile(target)!=digest)throw new IOException("AL.EXE changed before launch.");
    string arguments="-conf LAUNCH.CONF -noconsole"+(options.ClassicDosbox?"":" -fastlaunch"+(options.HeadlessProbe?" -silent":""));
    var start=new ProcessStartInfo(runtime,arguments){WorkingDirectory=session,UseShellExecute=false,CreateNoWindow=true,WindowStyle=options.HeadlessProbe?ProcessWindowStyle.Hidden:ProcessWindowStyle.Normal};
    // Removing an inherited SDL_VIDEODRIVER keeps a normal launch from picking up a dummy driver.
    if(options.HeadlessProbe)start.EnvironmentVariables["SDL_VIDEODRIVER"]="dummy";else start.EnvironmentVariables.Remove("SDL_VIDEODRIVER");
    if(options.Probe)start.EnvironmentVariables["SDL_AUDIODRIVER"]="dummy";
    Note("Starting Alien Legacy with "+activeRuntime+"...");process=Process.Start(start);if(process==null)throw new IOException(activeRuntime+" did not start.");
    // With patches on, RAM fixes are applied; with patches off and probe mode, only the original
    // signatures are checked; otherwise probe stays null and memory is not touched.
    MemoryPatcher.PatchResult probe=options.ApplyPatches?MemoryPatcher.PatchProcessSafely(process,target,options,delegate(string text){Note(text,false);}):(options.Probe?MemoryPatcher.PatchProcessUnverified(process,target,options,delegate(string text){Note(text,false);}):null);
    if(probe!=null && probe.Version!=version)throw new IOException("The game version changed during memory verification.");
    if(HashFile(target)!=digest)throw new IOException("AL.EXE changed during memory verification.");
    if(probe!=null)Note((options.ApplyPatches?"RAM fixes verified: "+probe.BlockCount:"Original RAM signatures verified: "+probe.Segments.Count)+"; code physical address "+probe.SegmentBaseOffset.ToString("X")+"; RAM host address "+probe.AddressBase.ToString("X"),false);
    Note("Alien Legacy is running. Close the game window to return.");
    if(options.Probe){
     // Polls every 200 ms for up to 20 s until the BIOS video mode reads 0x13.
     var verifyTimer=Stopwatch.StartNew();byte mode=0;
     while(verifyTimer.ElapsedMilliseconds<20000){
      if(process.HasExited)throw new IOException(activeRuntime+" exited before the game entered graphics mode.");
      mode=MemoryPatcher.ReadVideoMode(process,probe);if(mode==0x13)break;Thread.Sleep(200);
     }if(mode!=0x13)throw new IOException("The game did not reach its expected graphics mode during the launch check.");
     // Clamped to 1 through 5 seconds: ProbeSeconds 0 gives 1 and 10 gives 5. The process must
     // still be running at the end.
     int checkSeconds=Math.Max(1,Math.Min(5,options.ProbeSeconds));
     if(process.WaitForExit(checkSeconds*1000))throw new IOException(activeRuntime+" exited during the launch check.");
     mode=MemoryPatcher.ReadVideoMode(process,probe);MemoryPatcher.RewriteSegments(process,probe);
     if(options.ApplyPatches){
      // Both coordinate rings must read back during the check; the displayed ring must have the
      // expected raw length.
      byte[] ring=MemoryPatcher.ReadCoordinateNotes(process,probe);if(ring==null)throw new IOException("Coordinate ring remained busy during the launch check.");Note("Coordinate monitor readback verified: "+ring.Length+" bytes.",false);
      byte[] displayedRing=MemoryPatcher.ReadRawRing(process,probe);if(displayedRing==null||displayedRing.Length!=CoordinateNotes.RawRingBytes)throw new IOException("Displayed coordinate ring was not verified.");Note("Displayed coordinate readback verified: "+displayedRing.Length+" bytes.",false);
     }
     Note("Post-launch BIOS video mode: "+mode.ToString("X2"),false);if(mode!=0x13)throw new IOException("The game did not reach its expected graphics mode during the launch check.");
     Note(options.ApplyPatches?"Launch check passed: all RAM fixes verified and game graphics mode 13 reached.":"Launch check passed: original RAM signatures unchanged and game graphics mode 13 reached. No fixes applied.",false);
     // The probe process is killed here, so its exit code is not checked.
     process.Kill();process.WaitForExit();
    }
    else{
     CoordinateNotes coordinates=null;
     // Coordinate tracking exists only with patches on; a constructor failure is logged and
     // tracking stays off.
     try{coordinates=options.ApplyPatches?new CoordinateNotes(GameImport.Target(game.GameDirectory,"QUEUETXT.DAT"),String.IsNullOrEmpty(options.CoordinateFile)?CoordinateNotes.HistoryPath(options.Root):options.CoordinateFile,options.AppendCoordinate):null;}catch(Exception ex){Note("Coordinate notes unavailable: "+ex.Message,false);}
     // Waits for exit in 250 ms steps, reading both rings each time.
     while(!process.WaitForExit(250)){
      if(coordinates==null)continue;
      // On a read error the loop ends if the process has exited or exits within 1 s; otherwise
      // tracking stops but waiting continues.
      try{
       byte[] ring=MemoryPatcher.ReadCoordinateNotes(process,probe);
       // The change flag is set if either ring gives Observe something new, and only then are the
       // callback and COORDINATES.TXT updated.
       bool changed=ring!=null && coordinates.Observe(ring);
       byte[] displayed=MemoryPatcher.ReadRawRing(process,probe);
       if(displayed!=null)changed|=coordinates.Observe(displayed);
       if(changed){
        if(options.Coordinates!=null)options.Coordinates(coordinates.Display);
        Note("Latest coordinates read: "+coordinates.Display,false);File.WriteAllText(Path.Combine(session,"COORDINATES.TXT"),coordinates.Display,new UTF8Encoding(false));
       }
      }catch(Exception ex){if(process.HasExited || process.WaitForExit(1000))break;Note("Coordinate notes stopped: "+ex.Message,false);coordinates=null;}
     }
     // The final display is passed once more after the game exits.
     if(coordinates!=null && options.Coordinates!=null)options.Coordinates(coordinates.Display);
     // A nonzero emulator exit code counts as a failed session.
     if(process.ExitCode!=0)throw new IOException(activeRuntime+" exited with code "+process.ExitCode+".");
    }
    if(HashFile(target)!=digest)throw new IOException("AL.EXE changed during this session.");Note("Session finished. AL.EXE is unchanged.");code=0;
   }
  }catch(Exception ex){Note("ERROR: "+ex.Message);code=1;}
  finally{
   // Any still-running emulator is killed on every exit path; a failure to stop it sets code 1.
   if(process!=null){try{if(!process.HasExited){process.Kill();process.WaitForExit();}}catch(Exception ex){Note("ERROR: "+activeRuntime+" could not stop: "+ex.Message);code=1;}process.Dispose();}
   // The hash check runs even after earlier errors, so a changed AL.EXE always yields code 1.
   if(digest!=null)try{if(HashFile(target)!=digest)throw new IOException("AL.EXE changed; the original was not replaced by the launcher.");}catch(Exception ex){Note("ERROR: "+ex.Message);code=1;}
   if(log!=null){log.Dispose();log=null;}
  }
  return code;
 }
}
