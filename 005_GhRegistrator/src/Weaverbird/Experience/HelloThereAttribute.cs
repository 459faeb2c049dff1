/*
 * Defines an attribute that can only be placed on an assembly and carries one text message, set by
 * its constructor and read or replaced through Message.
 */
using System;

namespace Weaverbird.Experience
{
    [System.Reflection.Obfuscation(Exclude=true, StripAfterObfuscation = true, ApplyToMembers = true)]
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class HelloThereAttribute : Attribute
    {
        public HelloThereAttribute(string message)
        {
            this._message = message;
        }

        string _message;

        public string Message { get { return this._message; } set { this._message = value;} }
    }
}
