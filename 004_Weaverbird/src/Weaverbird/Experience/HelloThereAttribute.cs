/*
 * Assembly-level attribute that holds one message string, set through the constructor and readable
 * or replaceable through Message.
 */
using System;

namespace Weaverbird.Experience
{
    [AttributeUsage(System.AttributeTargets.Assembly)]
    public sealed class HelloThereAttribute : Attribute
    {
        private string _message;
        public HelloThereAttribute(string message)
        {
            _message = message;
        }
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }
    }
}
