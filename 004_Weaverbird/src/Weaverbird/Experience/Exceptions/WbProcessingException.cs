using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
namespace Weaverbird.Experience.Exceptions
{
    /// <summary>
    /// This is the only exception here whose hint can be replaced by the caller, through the
    /// (message, hint) constructor.
    /// </summary>
    [Serializable]
    public sealed class WbProcessingException : ApplicationException, IWbException
    {
        /// <summary>
        /// Weaverbird was unable to produce a valid result because of this
        /// </summary>
        private const string errorAbstract = "Weaverbird was unable to produce a valid result because of this";
        /// <summary>
        /// Defaults are Exception for the debugger audience. Both can be changed through the
        /// properties below.
        /// </summary>
        private LogLevel logLevel = LogLevel.Exception;
        private LogTarget logTarget = LogTarget.Debugger;
		public WbProcessingException(string gerneralError, Exception exception)
            : base(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", gerneralError, errorAbstract), exception)
        {
        }
        public WbProcessingException(string message, string hint)
            :base(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", message, hint))
        {
        }
		/// <summary>
		/// Chains to the (message, hint) constructor with the standard abstract. "Weld" becomes
		/// "Weld - Weaverbird was unable to produce a valid result because of this".
		/// </summary>
		public WbProcessingException(string gerneralError)
            : this(gerneralError, errorAbstract)

        {
        }
        /// <summary>
        /// Initializes a new instance of the Exception class with serialized data. 
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo 
        /// that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext 
        /// that contains contextual information about the source or destination.</param>
        private WbProcessingException(SerializationInfo info, StreamingContext context) 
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

        public static WbProcessingException MakeOne(string msg)
        {
            return new WbProcessingException(msg);
        }
    }
}
