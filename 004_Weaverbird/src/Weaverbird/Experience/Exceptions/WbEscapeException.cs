using System;
using System.Runtime.Serialization;
using Weaverbird.Experience;
using System.Globalization;
using System.Security.Permissions;
namespace Weaverbird.Experience.Exceptions
{
    /// <summary>
    /// Both the log level and the audience are fixed. Message format is "{0} - {1}", so the hint
    /// about Level=1 always follows the caller's text.
    /// </summary>
    [Serializable]
    public sealed class WbEscapeException : TimeoutException, IWbException
    {
        /// <summary>
        /// If the operation is taking too long, try using Level=1, or choose another threading mode.
        /// </summary>
        private const string errorAbstract = "If the operation is taking too long, try using Level=1, or choose another threading mode.";
		public WbEscapeException(string gerneralError, Exception exception)
            : base(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", gerneralError, errorAbstract), exception)
        {
        }
		public WbEscapeException(string gerneralError)
            : base(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", gerneralError, errorAbstract))
        {
        }
        /// <summary>
        /// Initializes a new instance of the Exception class with serialized data. 
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo 
        /// that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext 
        /// that contains contextual information about the source or destination.</param>
        private WbEscapeException(SerializationInfo info, StreamingContext context) 
            : base(info, context) 
        { 
            // No other custom properties to deserialize. 
        }

        /// <summary>
        /// Always Information for the newbee audience, and there is no setter.
        /// </summary>
        public LogLevel LogLevel
        {
            get { return LogLevel.Information; }
        }
        public LogTarget LogTarget
        {
            get { return LogTarget.Newbee; }
        }

        public static WbEscapeException MakeOne(string msg)
        {
            return new WbEscapeException(msg);
        }
    }
}
