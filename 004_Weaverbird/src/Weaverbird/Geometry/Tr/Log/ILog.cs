using System.Collections.Generic;
using Weaverbird.Geometry.Tr.Log;

namespace Weaverbird.Geometry.Tr.Log
{
    /// <summary>
    /// Log of triangulation operations.
    /// </summary>
    /// <typeparam name="T">Class that implements ILogItem.</typeparam>
    public interface ILog<T> where T : ILogItem
    {
        System.Collections.Generic.IList<T> Data { get; }
        /// <summary>
        /// This is the triangulation's own LogLevel, not the Experience one.
        /// </summary>
        LogLevel Level { get; }
        /// <summary>
        /// Adds a new item to the log.
        /// </summary>
        /// <param name="item">The item to add.</param>
        void Add(T item);

        /// <summary>
        /// Clear all log items.
        /// </summary>
        void Clear();

        /// <summary>
        /// Add info to log.
        /// </summary>
        void Info(string message);

        /// <summary>
        /// Add error to log.
        /// </summary>
        void Error(string message, string info);

        /// <summary>
        /// Add warning to log
        /// </summary>
        void Warning(string message, string info);
    }
}
