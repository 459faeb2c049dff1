using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using GhRegistrator.Properties;

namespace GhRegistrator
{
    internal static class GhHelper
    {
        #region Implementation

        /// <summary>
        /// WasContained means the path was found; ChangedStream means the node text was rewritten
        /// and the file must be saved.
        /// </summary>
        private struct Results{
            public bool ChangedStream {get;set;}
            public bool WasContained {get;set;}
        }

        /// <summary>
        /// Local two-argument Func so the operations can be passed as a predicate to Perform.
        /// </summary>
        internal delegate TResult Func<T1, T2, TResult>(T1 a, T2 b);

        // This function adds a path to an assembly folder that may contain Weaverbird Grasshopper components.
        private static Results Add(XmlNode x, string val)
        {
            string containedFolders = x.InnerText;

            Results res = new Results();

            if (!string.IsNullOrEmpty(containedFolders))
            {
                // Split conatained folders
                string[] folders = containedFolders.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < folders.Length; i++)
                {
                    try
                    {
                        // Entries are normalised with GetFullPath before comparing, so relative
                        // entries still match; entries it rejects are skipped.
                        if (Path.GetFullPath(folders[i]).Equals(val, StringComparison.OrdinalIgnoreCase))
                        {
                            // Path was already contained.
                            res.WasContained = true;
                        }
                    }
                    catch (ArgumentException) { }
                    catch (NotSupportedException) { }
                }
            }

            // Appends with a trailing separator, e.g. "C:\A|" plus "C:\B" gives "C:\A|C:\B|"; a
            // missing trailing bar is added first.
            if (!res.WasContained)
            {
                // Path was not contained, and so we add a segment.
                if (string.IsNullOrEmpty(x.InnerText))
                    x.InnerText = val + "|";
                else if (x.InnerText[x.InnerText.Length - 1] == ('|'))
                    x.InnerText = x.InnerText + val + "|";
                else
                    x.InnerText = x.InnerText + "|" + val + "|";

                res.ChangedStream = true;
            }

            return res;
        }

        // This function checks whether a path to an assembly folder is already contained in the xml.
        private static Results Check(XmlNode x, string val)
        {
            string containedFolders = x.InnerText;

            Results res = new Results();

            if (!string.IsNullOrEmpty(containedFolders))
            {
                // Split conatained folders
                string[] folders = containedFolders.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < folders.Length; i++)
                {
                    try
                    {
                        if (Path.GetFullPath(folders[i]).Equals(val, StringComparison.OrdinalIgnoreCase))
                        {
                            res.WasContained = true;
                        }
                    }
                    catch (ArgumentException) { }
                    catch (NotSupportedException) { }
                }
            }

            return res;
        }

        public static bool IsRegistered
        {
            get
            {
                // Both operands run the same check, so the result equals a single call.
                return GhHelper.Perform(SystemProperties.FolderInstall, Check) || GhHelper.Perform(SystemProperties.FolderInstall, Check);
            }
        }

        // This function applies the given operation to the assembly folders setting and saves the xml if it changed.
        private static bool Perform(string containedFolder, Func<XmlNode, string, Results> predicate)
        {
            try
            {

                // Nothing is created or read when there is no folder to look for.
                if (string.IsNullOrEmpty(containedFolder)) return false;

                if (!Directory.Exists(SystemProperties.GrasshopperSettingsFolder))
                {
                    // If the data folder is not found, we simply create it.
                    Directory.CreateDirectory(SystemProperties.GrasshopperSettingsFolder);
                }

                if (!File.Exists(SystemProperties.GrasshopperSettingsFile))
                {
                    // If the settings file is not found, we simply create it.
                    File.Create(SystemProperties.GrasshopperSettingsFile).Dispose();
                }

                //Get the xml
                string xm = File.ReadAllText(SystemProperties.GrasshopperSettingsFile);

                // An empty file would fail LoadXml, so a minimal document with an empty folders
                // item is used instead.
                if (string.IsNullOrEmpty(xm))
                {
                    // if the document is empty, we build up manually a fixed structure "settings" that contains a "folders" string.
                    xm =
                    "<Fragment name=\"Settings\">\n  <items count=\"1\">\n    <item name=\"Assemblies:Folders\" type_name=\"gh_string\" type_code=\"10\"></item>\n</items>\n</Fragment>";

                }
                XmlDocument doc = new XmlDocument();
                // No resolver, so external entities and DTDs in the settings file are never
                // fetched.
                doc.XmlResolver = null;
                doc.LoadXml(xm);
                // Gets all nodes
                XmlNodeList ns = doc.GetElementsByTagName("item");
                // When no matching item exists, one is added to the first items list before the
                // operation runs.
                Results res = default(Results);
                bool found = false;

                // We select the item named "Assemblies:Folders"
                foreach (XmlNode n in ns)
                {
                    XmlAttributeCollection attrs = n.Attributes;
                    // Every item with attributes must have a name attribute, otherwise Value
                    // throws and the catch returns false.
                    if (attrs != null && attrs.Count > 0)
                    {
                        // We found the right node.
                        if (attrs["name"].Value == "Assemblies:Folders")
                        {
                            res = predicate.Invoke(n, containedFolder);
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    XmlNodeList lists = doc.GetElementsByTagName("items");
                    if (lists.Count > 0)
                    {
                        XmlElement item = doc.CreateElement("item");
                        item.SetAttribute("name", "Assemblies:Folders");
                        item.SetAttribute("type_name", "gh_string");
                        item.SetAttribute("type_code", "10");
                        lists[0].AppendChild(item);
                        XmlAttribute count = lists[0].Attributes != null ? lists[0].Attributes["count"] : null;
                        int c;
                        if (count != null && int.TryParse(count.Value, out c))
                            count.Value = (c + 1).ToString();
                        res = predicate.Invoke(item, containedFolder);
                    }
                }
                // We test whether the xml was revisioned, in order to write only if so.
                if (res.ChangedStream)
                {
                    // The file is rewritten only when an operation changed the node text, so a
                    // plain check never touches it.
                    using (XmlWriter xw = XmlWriter.Create(SystemProperties.GrasshopperSettingsFile, new XmlWriterSettings()
                    {
                        CloseOutput = true,
                        Indent = true,
                        OmitXmlDeclaration = true
                    }))
                    {
                        doc.WriteTo(xw);
                        xw.Flush();
                    }
                }

                // Success covers both a change and a path that was already present, so repeating a
                // registration also returns true.
                return res.ChangedStream || res.WasContained;
            }
            catch
            {
                // Any failure, including malformed XML or access errors, is reported as false
                // rather than thrown.
                return false;
            }
        }

        #endregion


        // This function removes a path to an assembly folder from the xml.
        private static Results Remove(XmlNode x, string val)
        {
            string containedFolders = x.InnerText;

            Results res = new Results();
            string final = string.Empty;

            if (!string.IsNullOrEmpty(containedFolders))
            {
                // Split conatained folders
                string[] folders = containedFolders.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < folders.Length; i++)
                {
                    try
                    {
                        // Upper-case substring match, so any entry containing the value is
                        // dropped; with "Weaverbird" this removes every folder whose path contains
                        // that word.
                        if (Path.GetFullPath(folders[i]).ToUpperInvariant().Contains(val.ToUpperInvariant()))
                        {
                            // Path found and needs to be removed: we set the flag and avoid adding to new string.
                            res.WasContained = true;
                        }
                        else
                        {
                            // Kept entries are written back unnormalised, each followed by a bar;
                            // an entry GetFullPath rejects is left out of the rebuilt text.
                            final += folders[i] + "|";
                        }
                    }
                    catch (ArgumentException) { }
                    catch (NotSupportedException) { }
                }
            }

            if (res.WasContained)
            {
                // Path found and removed (final string formed)
                x.InnerText = final;
                // The node text is replaced only when something was removed, so an untouched list
                // is never written.
                res.ChangedStream = true;
            }



            return res;
        }

        public static bool AddRegistration()
        {
            bool res =  Perform(SystemProperties.FolderInstall, Add);
            return res;
        }

        public static bool DistroyRegistration()
        {
            // Removes by the word "Weaverbird" rather than the install folder, so registrations
            // from older install locations are removed as well.
            return Perform("Weaverbird", Remove);
        }        
    }
}
