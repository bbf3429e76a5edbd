using System;
using System.IO;

namespace EmulatorPatch
{
    /// <summary>
    /// Identifies the user's AL.EXE from the memory patch manifest, prepares and runs the browser
    /// session, and replaces files for the launcher's settings, notebooks and saves.
    /// </summary>
    sealed partial class Patcher
    {
        /// <summary>
        /// Moves source onto destination, replacing an existing destination in one step.
        /// </summary>
        internal static void MoveFileReplacing(string source, string destination)
        {
            if (File.Exists(destination)) File.Replace(source, destination, null);
            else File.Move(source, destination);
        }

        internal static string GetExecutableId(byte[] executable, PlayOptions options)
        {
            throw new NotImplementedException("Issue 3: Patcher.GetExecutableId.");
        }
    }
}
