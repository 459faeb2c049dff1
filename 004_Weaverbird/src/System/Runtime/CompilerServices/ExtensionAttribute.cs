/*
 * Supplies the attribute type that the C# compiler applies to extension methods, their classes and
 * their assemblies.
 */
using System;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class ExtensionAttribute : Attribute
    {        
        public ExtensionAttribute()
        {
        }
    }
}
