using System;
using System.Runtime.Serialization;
using Weaverbird.Experience;
using System.Globalization;
using System.Security.Permissions;
namespace Weaverbird.Experience.Exceptions
{
    /// <summary>
    /// Both the log level and the audience are fixed. "Split" becomes "Split - This call is not
    /// currently supported".
    /// </summary>
    [Serializable]
	public sealed class WbIndeterminedException : NotSupportedException, IWbException
    {
        /// <summary>
        /// This call is not currently supported
        /// </summary>
        private const string errorAbstract = "This call is not currently supported";
		public WbIndeterminedException(string gerneralError, Exception exception)
            : base(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", gerneralError, errorAbstract), exception)
        {
        }
		public WbIndeterminedException(string gerneralError)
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
        private WbIndeterminedException(SerializationInfo info, StreamingContext context) 
            : base(info, context) 
        { 
            // No other custom properties to deserialize. 
        }

        /// <summary>
        /// Always Note for the developer audience, and there is no setter.
        /// </summary>
        public LogLevel LogLevel
        {
            get { return LogLevel.Note; }
        }
        public LogTarget LogTarget
        {
            get { return LogTarget.Developer; }
        }

        public static WbIndeterminedException MakeOne(string msg)
        {
            return new WbIndeterminedException(msg);
        }
    }
}
