using System;

namespace Weaverbird.Experience
{
    /// <summary>
    /// LogLevel specified, the logs selectively are made available, with these priorities
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Ordered by priority, from None, the lowest, to Exception.
        /// </summary>
        None, Note, Information, Warning, Exception
    }
    /// <summary>
    /// LogTarget specified, the logs selectively are made available, with these activation states
    /// </summary>
    public enum LogTarget
    {
        /// <summary>
        /// The extremes reach every listener, from the lowest setting to the highest; the gaps
        /// leave room for levels in between.
        /// </summary>
        EveryOne = Int32.MinValue,
        Newbee = -100,
        User = 0,
        Expert = 30,
        Debugger = 100,
        Developer = 1000,  
        AllKnowing = Int32.MaxValue 
    }
    /// <summary>
    /// The keys used in dictionaries to regirst filenames
    /// </summary>
    public enum FileName
    {
        ImageTarget,
        DownloadTarget
    }
}
