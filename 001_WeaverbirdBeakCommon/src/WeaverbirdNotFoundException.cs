/*
 * File-not-found exception whose Message always prefixes the supplied text with a fixed
 * Weaverbird-not-found notice.
 */
using System.IO;

internal class WeaverbirdNotFoundException : FileNotFoundException
{
    public WeaverbirdNotFoundException(string message)
        : base(message)
    {
    }

    public override string Message
    {
        get { return "Weaverbird cannot be found - " + base.Message; }
    }
}
