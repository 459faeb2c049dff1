/*
 * Declares an attribute that can be applied only to an assembly and carries one text message,
 * which is settable after construction.
 */
using System;
using System.Reflection;

namespace WeaverBird.Experience
{
    [Obfuscation(Exclude = true, StripAfterObfuscation = true, ApplyToMembers = true)]
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class HelloThereAttribute : Attribute
    {
        private string _message;

        /// <summary>
        /// The message is stored as given, with no check for null or empty.
        /// </summary>
        public HelloThereAttribute(string message)
        {
            _message = message;
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }
    }
}
