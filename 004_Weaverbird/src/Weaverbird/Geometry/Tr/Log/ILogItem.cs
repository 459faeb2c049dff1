using System;
using Weaverbird.Geometry.Tr.Log;

namespace Weaverbird.Geometry.Tr.Log
{
    /// <summary>
    /// Defines one log item.
    /// </summary>
    public interface ILogItem
    {
        DateTime Time { get; }
        LogLevel Level { get; }
        string Message { get; }
        string Info { get; }
    }
}
