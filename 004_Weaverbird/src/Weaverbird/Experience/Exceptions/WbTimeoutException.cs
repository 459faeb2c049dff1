using System;
using System.Runtime.Serialization;
using Weaverbird.Experience;
using System.Globalization;
using System.Security.Permissions;
namespace Weaverbird.Experience.Exceptions
{
    /// <summary>
    /// Both the log level and the audience are fixed. The message always ends with the hint about
    /// prolonging the timeout through _WbOption.
    /// </summary>
    [Serializable]
	public sealed class WbTimeoutException : TimeoutException, IWbException
    {
        /// <summary>
        /// You can easily prolongue the timeout with the _WbOption command, then Timeout.
        /// </summary>
        private const string errorAbstract = "You can easily prolongue the timeout with the _WbOption command, then Timeout.";
		public WbTimeoutException(string gerneralError, Exception exception)
            : base(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", gerneralError, errorAbstract), exception)
        {
        }
		public WbTimeoutException(string gerneralError)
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
        private WbTimeoutException(SerializationInfo info, StreamingContext context) 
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
    }
}
