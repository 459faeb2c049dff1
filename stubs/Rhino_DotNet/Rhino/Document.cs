// Stand-in for the old CAD SDK's application, document and document objects (RMA.Rhino): MRhinoApp, MRhinoDoc and
// its object table, the object classes, object references, the object iterator and RhUtil. The document holds its
// objects for real (add, look up, replace, delete, select, ids); printing goes to the console. Only the members the
// plug-in calls, plus the few a host program needs to register and run commands (marked "For host programs").
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using RMA.OpenNURBS;

namespace RMA.Rhino
{
    public static class RhUtil
    {
        private static MRhinoApp app;

        /// <summary>The one application, created with an empty active document on first use.</summary>
        public static MRhinoApp RhinoApp()
        {
            return app ?? (app = new MRhinoApp());
        }

        /// <summary>Reads a circle from the answer queue: a centre point, then a radius (a number, a point on the circle, or Diameter=d).</summary>
        public static IRhinoCommand.result RhinoGetCircle(MArgsRhinoGetCircle args, ref OnCircle circle)
        {
            return args.Get(ref circle);
        }

        /// <summary>The point of the brep's faces nearest p, with the point's plane coordinates on its face in s and t.</summary>
        public static bool RhinoBrepClosestPoint(IOnBrep brep, IOn3dPoint p, OnCOMPONENT_INDEX ci, ref double s, ref double t, On3dPoint closest)
        {
            V3 point;
            int face;
            if (!((OnBrep)brep).ClosestPoint(new V3(p), out point, out face, out s, out t))
            {
                return false;
            }
            closest.Set(point.X, point.Y, point.Z);
            return true;
        }
    }

    public class MRhinoApp
    {
        private MRhinoDoc activeDoc = new MRhinoDoc();
        private readonly StringBuilder history = new StringBuilder();
        private readonly Dictionary<string, MRhinoCommand> commands = new Dictionary<string, MRhinoCommand>(StringComparer.OrdinalIgnoreCase);
        private MRhinoCommand runningCommand;

        internal MRhinoApp() { }

        public MRhinoDoc ActiveDoc() { return activeDoc; }

        /// <summary>Writes to the console and keeps the text in the command history.</summary>
        public void Print(string s)
        {
            history.Append(s);
            Console.Out.Write(s);
            Console.Out.Flush();
        }

        /// <summary>For host programs: everything printed since the history was last cleared.</summary>
        public string CommandHistoryWindowText() { return history.ToString(); }

        public void ClearCommandHistoryWindowText() { history.Length = 0; }

        public void GetApplicationName(ref On3dmApplication app)
        {
            if (app == null)
            {
                app = new On3dmApplication();
            }
            app.m_application_name = "Old SDK host stand-in";
            app.m_application_details = "English Undefined, build " + BuildTime().ToString("yyyyMMdd");
        }

        /// <summary>The date this stand-in assembly was built (its file's time).</summary>
        public void GetBuildDate(ref string date)
        {
            date = BuildTime().ToString("yyyy-MM-dd");
        }

        public void Wait(uint ms)
        {
            Thread.Sleep((int)Math.Min(ms, int.MaxValue));
        }

        /// <summary>
        /// Runs a macro: words separated by blanks. "!" (cancel the running command) has nothing to cancel here;
        /// "New" (with or without a leading "_") makes a new empty active document; a registered command's name runs
        /// that command, with the words up to the next command name queued as its answers. False at an unknown command.
        /// </summary>
        public bool RunScript(string script, int echoMode)
        {
            if (echoMode != 0)
            {
                Print(script + "\n");
            }
            string[] words = script.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < words.Length; i++)
            {
                string name = words[i].TrimStart('_');
                if (words[i] == "!")
                {
                    continue;
                }
                if (string.Equals(name, "New", StringComparison.OrdinalIgnoreCase))
                {
                    activeDoc = new MRhinoDoc();
                    continue;
                }
                if (FindCommand(name) == null)
                {
                    Print(string.Format("Unknown command: {0}\n", words[i]));
                    return false;
                }
                while (i + 1 < words.Length && words[i + 1] != "!" && FindCommand(words[i + 1].TrimStart('_')) == null
                    && !string.Equals(words[i + 1].TrimStart('_'), "New", StringComparison.OrdinalIgnoreCase))
                {
                    AnswerQueue.Enqueue(words[++i]);
                }
                RunCommand(name);
            }
            return true;
        }

        /// <summary>For host programs: adds a command under its English name; false when that name or id is taken.</summary>
        public bool RegisterCommand(MRhinoCommand command)
        {
            string name = command.EnglishCommandName();
            foreach (MRhinoCommand c in commands.Values)
            {
                if (c.CommandUUID() == command.CommandUUID())
                {
                    return false;
                }
            }
            if (commands.ContainsKey(name))
            {
                return false;
            }
            commands.Add(name, command);
            return true;
        }

        /// <summary>For host programs: the registered command with that English name (any case), or null.</summary>
        public MRhinoCommand FindCommand(string englishName)
        {
            MRhinoCommand command;
            return commands.TryGetValue(englishName, out command) ? command : null;
        }

        /// <summary>
        /// For host programs: runs a registered command on the active document, telling the event watchers. Inside a
        /// running command only transparent commands run.
        /// </summary>
        public IRhinoCommand.result RunCommand(string englishName)
        {
            MRhinoCommand command = FindCommand(englishName);
            if (command == null)
            {
                Print(string.Format("Unknown command: {0}\n", englishName));
                return IRhinoCommand.result.failure;
            }
            if (runningCommand != null && !command.transparent)
            {
                Print(string.Format("{0} cannot run inside {1}.\n", englishName, runningCommand.EnglishCommandName()));
                return IRhinoCommand.result.cancel;
            }
            MRhinoCommand outer = runningCommand;
            runningCommand = command;
            try
            {
                MRhinoCommandContext context = new MRhinoCommandContext(activeDoc);
                MRhinoEventWatcher.Tell(w => w.OnBeginCommand(command, context));
                IRhinoCommand.result result = command.RunCommand(context);
                MRhinoEventWatcher.Tell(w => w.OnEndCommand(command, context, result));
                return result;
            }
            finally
            {
                runningCommand = outer;
            }
        }

        private static DateTime BuildTime()
        {
            return File.GetLastWriteTime(typeof(MRhinoApp).Assembly.Location);
        }
    }

    public class MRhinoDocProperties
    {
        private On3dmNotes notes = new On3dmNotes();

        internal MRhinoDocProperties() { }

        public IOn3dmNotes Notes() { return notes; }

        /// <summary>Keeps a copy.</summary>
        public void SetNotes(IOn3dmNotes notes)
        {
            this.notes = new On3dmNotes(notes);
        }
    }

    /// <summary>
    /// A document: its object table in the order objects were added, the objects removed or replaced (kept as undo
    /// records until cleared), default attributes, notes and title. It is unsaved, so it has no path. Added geometry
    /// is copied, so the caller's object can be changed or disposed afterwards.
    /// </summary>
    public class MRhinoDoc
    {
        internal readonly List<MRhinoObject> objects = new List<MRhinoObject>();
        private readonly List<MRhinoObject> undoRecords = new List<MRhinoObject>();
        private readonly On3dmObjectAttributes defaultAttributes = new On3dmObjectAttributes();
        private readonly MRhinoDocProperties properties = new MRhinoDocProperties();
        private string title = "Untitled";

        /// <summary>New documents are in millimetres with an absolute tolerance of 0.001.</summary>
        private const double Tolerance = 0.001;

        internal MRhinoDoc() { }

        public double AbsoluteTolerance() { return Tolerance; }
        public IOn.unit_system UnitSystem() { return IOn.unit_system.millimeters; }
        public string GetPathName() { return string.Empty; }
        public string GetTitle() { return title; }
        public void SetTitle(string t) { title = t; }
        public MRhinoDocProperties Properties() { return properties; }

        public void GetDefaultObjectAttributes(ref On3dmObjectAttributes attr)
        {
            attr = new On3dmObjectAttributes(defaultAttributes);
        }

        // Nothing is drawn here, so there is no view to redraw or regenerate.
        public void Redraw() { }
        public void Regen() { }

        public void ClearUndoRecords() { undoRecords.Clear(); }

        // No undo command runs here, so there are never redo records.
        public void ClearRedoRecords() { }

        public MRhinoMeshObject AddMeshObject(IOnMesh mesh)
        {
            return AddMeshObject(mesh, null);
        }

        public MRhinoMeshObject AddMeshObject(IOnMesh mesh, IOn3dmObjectAttributes attr)
        {
            return Add(new MRhinoMeshObject(((OnGeometry)mesh).Duplicate()), attr);
        }

        public MRhinoCurveObject AddCurveObject(IOnCurve curve)
        {
            return Add(new MRhinoCurveObject(((OnGeometry)curve).Duplicate()), null);
        }

        /// <summary>Adds the full circle as an arc curve.</summary>
        public MRhinoCurveObject AddCurveObject(OnCircle circle)
        {
            return Add(new MRhinoCurveObject(new OnArcCurve(circle)), null);
        }

        public MRhinoCurveObject AddCurveObject(OnLine line)
        {
            return Add(new MRhinoCurveObject(new OnLineCurve(line.from, line.to)), null);
        }

        public MRhinoCurveObject AddCurveObject(OnPolyline pline)
        {
            return AddCurveObject(pline, null);
        }

        public MRhinoCurveObject AddCurveObject(OnPolyline pline, IOn3dmObjectAttributes attr)
        {
            return Add(new MRhinoCurveObject(new OnPolylineCurve(pline)), attr);
        }

        public MRhinoPointObject AddPointObject(IOn3dPoint point)
        {
            return Add(new MRhinoPointObject(new OnPoint(point)), null);
        }

        /// <summary>For host programs: adds a copy of the brep.</summary>
        public MRhinoBrepObject AddBrepObject(IOnBrep brep)
        {
            return Add(new MRhinoBrepObject(((OnGeometry)brep).Duplicate()), null);
        }

        /// <summary>Adds an object made outside the document, with its own attributes; false if it is already in one.</summary>
        public bool AddObject(MRhinoObject obj)
        {
            if (obj.document != null)
            {
                return false;
            }
            Enter(obj);
            return true;
        }

        private T Add<T>(T obj, IOn3dmObjectAttributes attr) where T : MRhinoObject
        {
            obj.attributes = new MRhinoObjectAttributes(attr ?? defaultAttributes);
            Enter(obj);
            return obj;
        }

        private void Enter(MRhinoObject obj)
        {
            obj.document = this;
            objects.Add(obj);
            MRhinoDoc doc = this;
            MRhinoEventWatcher.Tell(w => w.OnAddObject(ref doc, ref obj));
        }

        public MRhinoObject LookupObject(Guid id)
        {
            int i = IndexOf(id);
            return i < 0 ? null : objects[i];
        }

        /// <summary>
        /// Puts a new mesh object with a copy of the mesh in the referenced object's place: same id, same attributes,
        /// same position in the table. Null when the object is not in this document.
        /// </summary>
        public MRhinoMeshObject ReplaceObject(IRhinoObjRef objref, IOnMesh mesh)
        {
            int i = IndexOf(((MRhinoObject)objref.Object()).id);
            if (i < 0)
            {
                return null;
            }
            MRhinoObject old = objects[i];
            MRhinoMeshObject replacement = new MRhinoMeshObject(((OnGeometry)mesh).Duplicate());
            replacement.id = old.id;
            replacement.attributes = old.attributes;
            replacement.document = this;
            objects[i] = replacement;
            old.document = null;
            undoRecords.Add(old);
            MRhinoDoc doc = this;
            MRhinoObject newObject = replacement;
            MRhinoEventWatcher.Tell(w => w.OnReplaceObject(ref doc, ref old, ref newObject));
            return replacement;
        }

        public bool DeleteObject(IRhinoObjRef objref)
        {
            return DeleteObject(objref, false, false);
        }

        /// <summary>
        /// Removes the referenced object from the table; unless quiet, says so when it is not there. No object is
        /// ever locked or hidden here, so ignoreModes changes nothing.
        /// </summary>
        public bool DeleteObject(IRhinoObjRef objref, bool quiet, bool ignoreModes)
        {
            MRhinoObject obj = (MRhinoObject)objref.Object();
            int i = IndexOf(obj.id);
            if (i < 0)
            {
                if (!quiet)
                {
                    RhUtil.RhinoApp().Print("The object to delete is not in the document.\n");
                }
                return false;
            }
            obj = objects[i];
            objects.RemoveAt(i);
            obj.document = null;
            obj.selected = false;
            undoRecords.Add(obj);
            MRhinoDoc doc = this;
            MRhinoEventWatcher.Tell(w => w.OnDeleteObject(ref doc, ref obj));
            return true;
        }

        private int IndexOf(Guid id)
        {
            return objects.FindIndex(o => o.id == id);
        }
    }

    public interface IRhinoObject
    {
        int Select();
        IOn.object_type ObjectType();
        IOn3dmObjectAttributes Attributes();
        IOnGeometry Geometry();

        /// <summary>The same members and values as IOn.object_type.</summary>
        enum GEOMETRY_TYPE { point_object, curve_object, surface_object, brep_object, mesh_object, clipplane_object, text_dot }
    }

    public interface IRhinoObjRef
    {
        IRhinoObject Object();
    }

    public interface IRhinoTextDot : IRhinoObject
    {
        IOn3dPoint Point();
        string TextString();
    }

    /// <summary>An object: its geometry, attributes, id (fixed when it is made) and selection state.</summary>
    public class MRhinoObject : IRhinoObject
    {
        internal OnGeometry geometry;
        internal On3dmObjectAttributes attributes = new MRhinoObjectAttributes(new On3dmObjectAttributes());
        internal Guid id = Guid.NewGuid();
        internal MRhinoDoc document;
        internal bool selected;

        internal MRhinoObject(OnGeometry geometry)
        {
            this.geometry = geometry;
        }

        public Guid ModelObjectId() { return id; }
        public IOnGeometry Geometry() { return geometry; }
        public IOn3dmObjectAttributes Attributes() { return attributes; }
        public virtual IOn.object_type ObjectType() { return geometry.ObjectType(); }

        /// <summary>Selects the object: 1 when it is in a document, 0 (nothing selected) otherwise.</summary>
        public int Select()
        {
            selected = document != null;
            return selected ? 1 : 0;
        }

        /// <summary>For host programs: whether the object is selected.</summary>
        public bool IsSelected() { return selected; }
    }

    public class MRhinoMeshObject : MRhinoObject
    {
        internal MRhinoMeshObject(OnGeometry mesh) : base(mesh) { }
    }

    public class MRhinoCurveObject : MRhinoObject
    {
        internal MRhinoCurveObject(OnGeometry curve) : base(curve) { }
    }

    public class MRhinoPointObject : MRhinoObject
    {
        internal MRhinoPointObject(OnGeometry point) : base(point) { }
    }

    /// <summary>For host programs: an object holding a brep (see MRhinoDoc.AddBrepObject).</summary>
    public class MRhinoBrepObject : MRhinoObject
    {
        internal MRhinoBrepObject(OnGeometry brep) : base(brep) { }
    }

    /// <summary>A clipping plane; its geometry is the plane surface it is given.</summary>
    public class MRhinoClippingPlaneObject : MRhinoObject
    {
        public MRhinoClippingPlaneObject() : base(new OnPlaneSurface(OnPlane.World_xy)) { }

        public void SetPlaneSurface(OnPlaneSurface s)
        {
            geometry = s;
        }

        public override IOn.object_type ObjectType() { return IOn.object_type.clipplane_object; }
    }

    public class MRhinoTextDot : MRhinoObject, IRhinoTextDot
    {
        public MRhinoTextDot(MRhinoObjectAttributes attr) : base(new OnTextDot())
        {
            attributes = new MRhinoObjectAttributes(attr);
        }

        public static IRhinoTextDot ConstCast(IRhinoObject o)
        {
            return o as IRhinoTextDot;
        }

        public void SetPoint(IOn3dPoint p) { ((OnTextDot)geometry).point.Set(p.x, p.y, p.z); }
        public void SetTextString(string s) { ((OnTextDot)geometry).text = s; }
        public IOn3dPoint Point() { return ((OnTextDot)geometry).point; }
        public string TextString() { return ((OnTextDot)geometry).text; }
    }

    /// <summary>The geometry of a text dot: a point and its text.</summary>
    internal sealed class OnTextDot : OnGeometry
    {
        internal readonly On3dPoint point = new On3dPoint();
        internal string text = string.Empty;

        public override IOn.object_type ObjectType() { return IOn.object_type.text_dot; }

        internal override OnGeometry Duplicate()
        {
            OnTextDot copy = new OnTextDot();
            copy.point.Set(point.x, point.y, point.z);
            copy.text = text;
            return copy;
        }
    }

    public class MRhinoObjectAttributes : On3dmObjectAttributes
    {
        public MRhinoObjectAttributes(IOn3dmObjectAttributes src) : base(src) { }

        public OnColor m_color
        {
            set { color = value; }
        }

        public void SetColorSource(IOn.object_color_source s)
        {
            colorSource = s;
        }
    }

    /// <summary>A reference to an object as it was when picked; the document finds it again by its id.</summary>
    public class MRhinoObjRef : IRhinoObjRef
    {
        private readonly MRhinoObject obj;

        public MRhinoObjRef(IRhinoObject obj)
        {
            this.obj = (MRhinoObject)obj;
        }

        public Guid m_uuid { get { return obj.id; } }
        public int m_geometry_type { get { return (int)obj.ObjectType(); } }
        public IRhinoObject Object() { return obj; }
        public IOnGeometry Geometry() { return obj.geometry; }
        public IRhinoObject.GEOMETRY_TYPE GeometryType() { return (IRhinoObject.GEOMETRY_TYPE)(int)obj.ObjectType(); }
        public IOnMesh Mesh() { return obj.geometry as OnMesh; }
        public IOnCurve Curve() { return obj.geometry as OnCurve; }

        /// <summary>The brep, or a surface's brep form; null for other geometry.</summary>
        public IOnBrep Brep()
        {
            OnSurface surface = obj.geometry as OnSurface;
            return surface != null ? surface.BrepForm() : obj.geometry as OnBrep;
        }
    }

    public interface IRhinoObjectIterator
    {
        [Flags]
        enum object_state { normal_objects = 1, locked_objects = 2, hidden_objects = 4 }

        enum object_category { active_objects = 1 }
    }

    /// <summary>
    /// Walks a snapshot of a document's object table, taken when the iterator is made. No object is ever locked or
    /// hidden here, so every object is a normal active one: asking for normal objects gives them all, asking only for
    /// locked or hidden ones gives none.
    /// </summary>
    public class MRhinoObjectIterator : IEnumerable, IDisposable
    {
        private readonly List<MRhinoObject> snapshot;
        private int position;

        public MRhinoObjectIterator(IRhinoObjectIterator.object_state s, IRhinoObjectIterator.object_category c)
            : this(RhUtil.RhinoApp().ActiveDoc(), s, c)
        {
        }

        public MRhinoObjectIterator(MRhinoDoc doc, IRhinoObjectIterator.object_state s, IRhinoObjectIterator.object_category c)
        {
            snapshot = (s & IRhinoObjectIterator.object_state.normal_objects) != 0 ? new List<MRhinoObject>(doc.objects) : new List<MRhinoObject>();
        }

        public MRhinoObject First()
        {
            position = 0;
            return Next();
        }

        public MRhinoObject Next()
        {
            return position < snapshot.Count ? snapshot[position++] : null;
        }

        public IEnumerator GetEnumerator() { return snapshot.GetEnumerator(); }
        public void Dispose() { }
    }
}
