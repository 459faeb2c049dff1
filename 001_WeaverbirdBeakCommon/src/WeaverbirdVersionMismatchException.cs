/*
 * FileNotFoundException subclass whose Message always puts a fixed version-mismatch notice before
 * the given text.
 */
using System.IO;

internal class WeaverbirdVersionMismatchException : FileNotFoundException
{
	public WeaverbirdVersionMismatchException(string message) : base(message)
	{
	}

	public override string Message {
		get {
			return "Weaverbird's main file version is different that the one installed in Grasshopper - " + base.Message;
		}
	}
}
