using System;
using System.Runtime.Serialization;
using Weaverbird.Experience;
using System.Globalization;
using System.Security.Permissions;
namespace Weaverbird.Experience.Exceptions
{
    /// <summary>
    /// Message format is "{0}. {1}.", so "Mesh offset" becomes "Mesh offset. This operation is not
    /// supported in this release."
    /// </summary>
    [Serializable]
	public sealed class WbConsideredImplementationException : NotImplementedException, IWbException
    {
        /// <summary>
        /// This operation is not supported in this release
        /// </summary>
        private const string errorAbstract = "This operation is not supported in this release";
        /// <summary>
        /// Defaults are Warning for the expert audience. Both can be changed through the properties
        /// below.
        /// </summary>
        private LogLevel logLevel = LogLevel.Warning;
        private LogTarget logTarget = LogTarget.Expert;
		public WbConsideredImplementationException(string gerneralError, Exception exception)
            : base(String.Format(CultureInfo.InvariantCulture, "{0}. {1}.", gerneralError, errorAbstract), exception)
        {
        }
		public WbConsideredImplementationException(string gerneralError)
            : base(String.Format(CultureInfo.InvariantCulture, "{0}. {1}.", gerneralError, errorAbstract))
        {
        }
        /// <summary>
        /// Initializes a new instance of the Exception class with serialized data. 
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo 
        /// that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext 
        /// that contains contextual information about the source or destination.</param>
        private WbConsideredImplementationException(SerializationInfo info, StreamingContext context) 
            : base(info, context) 
        { 
            // No other custom properties to deserialize. 
        }

        public LogLevel LogLevel
        {
            get { return logLevel; }
            set { logLevel = value; }
        }
        public LogTarget LogTarget
        {
            get { return logTarget; }
            set { logTarget = value; }
        }

        public static WbConsideredImplementationException MakeOne(string msg)
        {
            return new WbConsideredImplementationException(msg);
        }
    }
}
