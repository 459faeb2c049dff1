// Stand-in for the old CAD SDK's UI classes (RMA.UI): the options dialog page base and the toolbar manager with its
// collections and toolbars. The manager really reads toolbar files, in the plain text format described on
// MRhinoUiToolBarManager.ReadFile, and keeps the open collections. Only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace RMA.UI
{
    /// <summary>Base of a plug-in's page in the options dialog; there is no dialog here to show it in.</summary>
    public class MRhinoOptionsDialogPage
    {
        public MRhinoOptionsDialogPage() { }
    }

    public class MRhinoUiToolBar
    {
        internal readonly string name;
        internal readonly List<string> buttons = new List<string>();
        internal bool visible;

        internal MRhinoUiToolBar(string name)
        {
            this.name = name;
        }

        public bool IsToolBarVisible() { return visible; }
    }

    /// <summary>The toolbars read from one file.</summary>
    public class MRhinoUiToolBarCollection
    {
        internal readonly string fileName;
        internal string alias;
        internal readonly List<MRhinoUiToolBar> toolBars = new List<MRhinoUiToolBar>();

        internal MRhinoUiToolBarCollection(string fileName)
        {
            this.fileName = fileName;
            alias = Path.GetFileNameWithoutExtension(fileName);
        }

        public string FileName() { return fileName; }
        public string Alias() { return alias; }

        /// <summary>The position of the toolbar with that name (any case), or -1.</summary>
        public int FindToolBar(string name)
        {
            return toolBars.FindIndex(t => string.Equals(t.name, name, StringComparison.OrdinalIgnoreCase));
        }

        public MRhinoUiToolBar ToolBar(int i)
        {
            return i >= 0 && i < toolBars.Count ? toolBars[i] : null;
        }
    }

    public static class MRhinoUiToolBarManager
    {
        private static readonly List<MRhinoUiToolBarCollection> collections = new List<MRhinoUiToolBarCollection>();

        public static int CollectionCount() { return collections.Count; }

        public static MRhinoUiToolBarCollection GetCollection(int i)
        {
            return i >= 0 && i < collections.Count ? collections[i] : null;
        }

        /// <summary>The open collection read from that file (full paths compared), or with that alias (any case).</summary>
        public static MRhinoUiToolBarCollection Collection(string path, bool byAlias)
        {
            return collections.Find(c => byAlias
                ? string.Equals(c.alias, path, StringComparison.OrdinalIgnoreCase)
                : string.Equals(Path.GetFullPath(c.fileName), Path.GetFullPath(path), StringComparison.Ordinal));
        }

        public static bool CloseCollection(int i, bool prompt)
        {
            if (i < 0 || i >= collections.Count)
            {
                return false;
            }
            collections.RemoveAt(i);
            return true;
        }

        public static bool ShowToolBar(MRhinoUiToolBar tb, bool show, bool redraw)
        {
            tb.visible = show;
            return true;
        }

        /// <summary>
        /// Reads a toolbar file and opens it as a collection. The file is plain text, one entry a line; blank lines
        /// and lines starting with ';' or '#' are skipped:
        /// <code>
        /// Alias=Weaverbird        the collection's alias (before the first toolbar; default: the file name without extension)
        /// [Default]               starts the toolbar named Default
        /// Visible=Yes             shows that toolbar when the file is read with showToolBars (default No)
        /// Button=wbCatmullClark   a button of that toolbar, running the given command macro
        /// </code>
        /// With closeSameFile, a collection already open from the same file is closed first; without it, reading a file
        /// already open fails. With reportErrors, lines that cannot be read are printed. False when the file is missing
        /// or already open, or holds no toolbar.
        /// </summary>
        public static bool ReadFile(string path, bool showToolBars, bool closeSameFile, bool reportErrors)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            MRhinoUiToolBarCollection open = Collection(path, false);
            if (open != null)
            {
                if (!closeSameFile)
                {
                    return false;
                }
                collections.Remove(open);
            }
            MRhinoUiToolBarCollection collection = new MRhinoUiToolBarCollection(Path.GetFullPath(path));
            MRhinoUiToolBar toolBar = null;
            string[] lines = File.ReadAllLines(path);
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    toolBar = new MRhinoUiToolBar(line.Substring(1, line.Length - 2).Trim());
                    collection.toolBars.Add(toolBar);
                    continue;
                }
                int eq = line.IndexOf('=');
                string key = eq < 0 ? string.Empty : line.Substring(0, eq).Trim();
                string value = eq < 0 ? string.Empty : line.Substring(eq + 1).Trim();
                if (toolBar == null && key.Equals("Alias", StringComparison.OrdinalIgnoreCase))
                {
                    collection.alias = value;
                }
                else if (toolBar != null && key.Equals("Visible", StringComparison.OrdinalIgnoreCase))
                {
                    toolBar.visible = showToolBars && value.Equals("Yes", StringComparison.OrdinalIgnoreCase);
                }
                else if (toolBar != null && key.Equals("Button", StringComparison.OrdinalIgnoreCase))
                {
                    toolBar.buttons.Add(value);
                }
                else if (reportErrors)
                {
                    RMA.Rhino.RhUtil.RhinoApp().Print(string.Format("{0}({1}): cannot read \"{2}\"\n", path, n + 1, line));
                }
            }
            if (collection.toolBars.Count == 0)
            {
                return false;
            }
            collections.Add(collection);
            return true;
        }
    }
}
