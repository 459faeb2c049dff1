using Weaverbird.Experience;

namespace Weaverbird.Experience.Exceptions
{
    /// <summary>
    /// The contract for Exceptions to carry leveled information.
    /// </summary>
    public interface IWbException
    {
        /// <summary>
        /// The level of the informae attribute is designed to describe the exception to loggers
        /// and exception handlers
        /// </summary>
        LogLevel LogLevel {get;}
        /// <summary>
        /// The level of the target attribute is designed to switch the message on or off depending
        /// on whatever the listener have been set to.
        /// </summary>
        LogTarget LogTarget {get;}
    }
}
