using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Weaverbird.Experience;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.Storage
{
    /// <summary>
    /// A document held in memory: geometries in the order they were added, each under its own
    /// guid. Files are read and written as OBJ.
    /// </summary>
    public class Document : IDocumentBase
    {
        private const string ObjFilter = "Wavefront OBJ (*.obj)|*.obj";

        private readonly Dictionary<Guid, AttributedGeometry> geometries = new Dictionary<Guid, AttributedGeometry>();
        private readonly List<Guid> order = new List<Guid>();
        private string location = string.Empty;
        private string name = string.Empty;
        private string notes = string.Empty;

        public Document()
        {
        }

        public Document(IGeometry geometry)
        {
            Add(geometry);
        }

        public override int Count
        {
            get { return order.Count; }
        }

        public override bool IsValid
        {
            get
            {
                foreach (Guid id in order)
                {
                    if (!geometries[id].Geometry.IsValid)
                        return false;
                }
                return true;
            }
        }

        public override string Location
        {
            get { return location; }
            set { location = value; }
        }

        public override string Name
        {
            get { return name; }
            set { name = value; }
        }

        public override string Notes
        {
            get { return notes; }
            set { notes = value; }
        }

        /// <summary>
        /// The fields sent along with the document when it is reported.
        /// </summary>
        public NameValueCollection Data
        {
            get
            {
                NameValueCollection data = new NameValueCollection();
                data.Add("name", name);
                data.Add("location", location);
                data.Add("notes", notes);
                data.Add("count", Count.ToString());
                return data;
            }
        }

        public override AttributedGeometry this[Guid id]
        {
            get { return geometries[id]; }
        }

        public override AttributedGeometry this[int index]
        {
            get { return geometries[order[index]]; }
        }

        public override Guid Add(IGeometry geometry)
        {
            AttributedGeometry attributed = new AttributedGeometry(geometry);
            geometries.Add(attributed.Id, attributed);
            order.Add(attributed.Id);
            return attributed.Id;
        }

        /// <summary>
        /// Adds the other document's geometries, each under a new guid; returns the last one.
        /// </summary>
        public override Guid Add(IDocument document)
        {
            Guid last = Guid.Empty;
            foreach (Guid id in new List<Guid>(document.GetGuidEnumerable()))
            {
                last = Add(document[id].Geometry);
            }
            return last;
        }

        public override void Clear()
        {
            geometries.Clear();
            order.Clear();
        }

        public override bool Contains(Guid id)
        {
            return geometries.ContainsKey(id);
        }

        public override IEnumerable<Guid> GetGuidEnumerable()
        {
            return order;
        }

        public override bool Remove(Guid id)
        {
            order.Remove(id);
            return geometries.Remove(id);
        }

        public override void Replace(Guid id, IGeometry geometry)
        {
            geometries[id] = new AttributedGeometry(geometry, geometries[id].Attribute);
        }

        /// <summary>
        /// Writes a zip archive holding one entry: the notes as comment lines, then the meshes as
        /// OBJ.
        /// </summary>
        public void WriteCompressed(Stream stream, string entryName)
        {
            using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                using (Stream entry = archive.CreateEntry(entryName).Open())
                {
                    StreamWriter writer = new StreamWriter(entry);
                    foreach (string line in notes.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        writer.WriteLine("# " + line.TrimEnd('\r'));
                    }
                    writer.Flush();
                    List<IGeometry> contents = new List<IGeometry>();
                    foreach (Guid id in order)
                    {
                        contents.Add(geometries[id].Geometry);
                    }
                    ObjDocumentFormat.GroupingInstance.WriteGeometries(AsWeshes(contents), entry);
                }
            }
        }

        /// <summary>
        /// Asks for a file and writes the meshes among the geometries to it as OBJ. Returns how
        /// many were written, or -1 when the dialog is cancelled; path receives the chosen file.
        /// </summary>
        public static int PromptSaveAs(IEnumerable<IGeometry> geometries, string title, ref string path)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = title;
                dialog.Filter = ObjFilter;
                dialog.DefaultExt = "obj";
                if (!string.IsNullOrEmpty(path))
                {
                    dialog.FileName = path;
                }
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return -1;
                }
                path = dialog.FileName;
            }
            List<IGeometry> weshes = AsWeshes(geometries);
            ObjDocumentFormat.GroupingInstance.WriteToFile(weshes, path);
            int count = 0;
            foreach (IGeometry geometry in weshes)
            {
                if (geometry is IWrapperWesh<Wesh, Wb3fPoint>)
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Asks for OBJ files, starting in the folder of the reference document, and adds their
        /// meshes to the target. Returns how many files were read, or -1 when the dialog is
        /// cancelled; names receives the files read. A file that cannot be read is logged.
        /// </summary>
        public static int PromptOpenFileAndInsert(IDocument target, IDocument reference, out string[] names)
        {
            string[] files;
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = ObjFilter;
                dialog.Multiselect = true;
                if (reference != null && !string.IsNullOrEmpty(reference.Location))
                {
                    dialog.InitialDirectory = Path.GetDirectoryName(reference.Location);
                }
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    names = new string[0];
                    return -1;
                }
                files = dialog.FileNames;
            }
            List<string> read = new List<string>();
            foreach (string file in files)
            {
                try
                {
                    using (FileStream stream = File.OpenRead(file))
                    {
                        target.Add(ObjDocumentFormat.GroupingInstance.ReadDocument(stream));
                    }
                    read.Add(file);
                }
                catch (Exception ex)
                {
                    WbLog.Instance.Add(ex);
                }
            }
            names = read.ToArray();
            return names.Length;
        }

        /// <summary>
        /// Meshes that are not a Wesh are copied into one, so the OBJ writer takes them.
        /// </summary>
        private static List<IGeometry> AsWeshes(IEnumerable<IGeometry> geometries)
        {
            List<IGeometry> result = new List<IGeometry>();
            foreach (IGeometry geometry in geometries)
            {
                IReadOnlyWesh<Wb3fPoint> wesh = geometry as IReadOnlyWesh<Wb3fPoint>;
                if (wesh != null && !(geometry is IWrapperWesh<Wesh, Wb3fPoint>))
                {
                    result.Add(new Wesh(wesh));
                }
                else
                {
                    result.Add(geometry);
                }
            }
            return result;
        }
    }
}
