using System;

namespace EmulatorPatch
{
    /// <summary>
    /// Browser play: prepares the js-dos bundle and serves it to the browser.
    /// </summary>
    sealed partial class Patcher
    {
        internal int Run(PlayOptions options, Action<string> report, Func<bool> cancellation)
        {
            throw new NotImplementedException("Issue 8: Patcher.Run.");
        }
    }
}
