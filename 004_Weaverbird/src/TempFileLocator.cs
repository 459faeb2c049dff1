/*
 * Resolves file paths under a fixed-named subfolder of the system temp path.
 */
using System.IO;
using Weaverbird.Experience;

internal static class TempFileLocator
{
    // Fields
    private static string[] fileNames = new string[] { "ie1awny5.tmp", "b1a4g6kl.tmp" };

    // Methods
    public static string GetFilePath(FileName fileName)
    {
        // The enum's integer value indexes fileNames, so any value other than 0 or 1 throws
        // IndexOutOfRangeException.
        return Path.Combine(TempDirectory, fileNames[(int) fileName]);
    }

    // Properties
    public static string TempDirectory
    {
        get
        {
            return Path.Combine(Path.GetTempPath(), "{3EA9E8B1-8D36-EA10-1F03-0C2AA74A6C56}");
        }
    }
}
