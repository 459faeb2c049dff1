using System;
using System.Runtime.Serialization;
using Weaverbird.Experience;
using System.Globalization;
using System.Security.Permissions;
namespace Weaverbird.Experience.Exceptions
{
    /// <summary>
    /// Both the log level and the audience are fixed. "Bad face" becomes "Bad face - This
    /// geometrical requirement is unhandled or unworkable."
    /// </summary>
    [Serializable]
	public sealed class WbGeometryException : ArgumentException, IWbException
    {
        /// <summary>
        /// This geometrical requirement is unhandled or unworkable.
        /// </summary>
        private const string errorAbstract = "This geometrical requirement is unhandled or unworkable.";
		public WbGeometryException(string gerneralError, Exception exception)
            : base(String.Format(CultureInfo.InvariantCulture, "{0} - {1}", gerneralError, errorAbstract), exception)
        {
        }
		public WbGeometryException(string gerneralError)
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
        private WbGeometryException(SerializationInfo info, StreamingContext context) 
            : base(info, context) 
        { 
            // No other custom properties to deserialize. 
        }

        /// <summary>
        /// Always Warning for the newbee audience, and there is no setter.
        /// </summary>
        public LogLevel LogLevel
        {
            get { return LogLevel.Warning; }
        }
        public LogTarget LogTarget
        {
            get { return LogTarget.Newbee; }
        }

        public static WbGeometryException MakeOne(string msg)
        {
            return new WbGeometryException(msg);
        }
    }
}
