using System;
using System.Collections.Generic;
using Weaverbird.Geometry;
using Weaverbird.Storage;

namespace Weaverbird.Experience
{
    /// <summary>
    /// The documents of the host programs using the core, and what those programs told about
    /// themselves.
    /// </summary>
    public static class WbApplication
    {
        private static readonly object sync = new object();

        private static readonly Dictionary<Guid, IDocument> documents = new Dictionary<Guid, IDocument>();

        private static string[] usingApplication = new string[4];

        public static IDictionary<Guid, IDocument> Documents
        {
            get { return documents; }
        }

        /// <summary>
        /// A second document under the same id replaces the first.
        /// </summary>
        public static void AddDocument(Guid id, IDocument document)
        {
            lock (sync)
            {
                documents[id] = document;
            }
        }

        public static void AddToAllDocuments(IGeometry geometry)
        {
            lock (sync)
            {
                foreach (IDocument document in documents.Values)
                {
                    document.Add(geometry);
                }
            }
        }

        public static void RedrawAllDocuments()
        {
            lock (sync)
            {
                foreach (IDocument document in documents.Values)
                {
                    document.UpdateView();
                }
            }
        }

        /// <summary>
        /// Four descriptions of the host, e.g. language, licence or server, application and build;
        /// GetUsingApplication returns them in the same order.
        /// </summary>
        public static void RegisterUsingApplication(string first, string second, string third, string fourth)
        {
            usingApplication = new string[] { first, second, third, fourth };
        }

        public static void GetUsingApplication(out string first, out string second, out string third, out string fourth)
        {
            string[] registered = usingApplication;
            first = registered[0];
            second = registered[1];
            third = registered[2];
            fourth = registered[3];
        }
    }
}
