using System;
using System.Drawing;
using System.IO;

namespace Weaverbird.Experience
{
    /// <summary>
    /// Version, folders and addresses of the running core. Nothing here goes to the network.
    /// </summary>
    public static class WbSystemProperties
    {
        public const string WebHome = "http://www.weaverbird.example/weaverbird/";

        public const string WebUpdateUrl = WebHome + "update/";

        public static WbVersion WbVersion
        {
            get { return new WbVersion(typeof(WbSystemProperties).Assembly.GetName().Version); }
        }

        /// <summary>
        /// Bytes currently allocated by the managed heap.
        /// </summary>
        public static long TotalMemory
        {
            get { return GC.GetTotalMemory(false); }
        }

        /// <summary>
        /// The folder of the core assembly.
        /// </summary>
        public static string FolderInstall
        {
            get { return Path.GetDirectoryName(typeof(WbSystemProperties).Assembly.Location); }
        }

        /// <summary>
        /// A per-user folder that can be written to, created on first use.
        /// </summary>
        public static string FolderWritable
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), WbStatic.SingleFolderName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// The 32-bit program files folder; where the system has none, the plain one.
        /// </summary>
        public static string ProgramFilesx86
        {
            get
            {
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
                return string.IsNullOrEmpty(folder) ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) : folder;
            }
        }

        /// <summary>
        /// The web address of a help page, e.g. "wbLoop.html".
        /// </summary>
        public static string ResAddressOf(string html)
        {
            return WebHome + html;
        }

        /// <summary>
        /// The 24 by 24 icon of a component or command type; the art is not shipped, so the image
        /// is blank.
        /// </summary>
        public static Bitmap GetImageFor(string typeName)
        {
            return new Bitmap(24, 24);
        }
    }
}
