// The host's part, a stand-in for the CAD host program of the old SDK: its steps, used by the program and by the
// tests. Make the application live, load the plug-in as the host loads one and register its commands; read an OBJ
// file into the document; run a command with scripted answers; tell what the document holds and write it to an OBJ
// file; unload the plug-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using RMA.OpenNURBS;
using RMA.Rhino;

namespace RhinoHost
{
    public sealed class PlugInHost
    {
        /// <summary>The plug-in the host loads, beside this program.</summary>
        public const string PlugInFile = "Weaverbird.dll";

        public MRhinoApp App { get; private set; }
        public MRhinoPlugIn PlugIn { get; private set; }

        /// <summary>What OnLoadPlugIn returned: 1 when loaded; below 0 when it failed, and no command is registered.</summary>
        public int LoadResult { get; private set; }

        public MRhinoDoc Document
        {
            get { return App.ActiveDoc(); }
        }

        public static PlugInHost Load()
        {
            return Load(Path.Combine(Path.GetDirectoryName(typeof(PlugInHost).Assembly.Location), PlugInFile));
        }

        /// <summary>
        /// Loads a plug-in as the host does. The application and its document live first, as the plug-in takes them
        /// when its types are first used. Then the one plug-in class is created, OnLoadPlugIn is called, and every
        /// public non-abstract command class is created and registered under its English name; one whose name or id
        /// is taken is left out, and the command line says so.
        /// </summary>
        public static PlugInHost Load(string path)
        {
            var host = new PlugInHost { App = RhUtil.RhinoApp() };
            Type[] types = Assembly.LoadFrom(path).GetExportedTypes();
            host.PlugIn = (MRhinoPlugIn)Activator.CreateInstance(types.Single(t => Creatable(t, typeof(MRhinoPlugIn))));
            host.LoadResult = host.PlugIn.OnLoadPlugIn();
            if (host.LoadResult < 0)
                return host;
            foreach (Type type in types.Where(t => Creatable(t, typeof(MRhinoCommand))))
            {
                var command = (MRhinoCommand)Activator.CreateInstance(type);
                if (!host.App.RegisterCommand(command))
                    host.App.Print(string.Format("{0} ({1}) is not registered: its name or id is taken.\n", command.EnglishCommandName(), type.FullName));
            }
            return host;
        }

        private static bool Creatable(Type type, Type baseType)
        {
            return type.IsSubclassOf(baseType) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null;
        }

        /// <summary>As the host closes: the plug-in is told it is unloaded.</summary>
        public void Unload()
        {
            PlugIn.OnUnloadPlugIn();
        }

        /// <summary>The command line's text since it was last taken.</summary>
        public string TakeCommandLine()
        {
            string text = App.CommandHistoryWindowText();
            App.ClearCommandHistoryWindowText();
            return text;
        }

        /// <summary>
        /// Reads a Wavefront OBJ file into the active document as the host imports one. The faces of each group
        /// ("g" or "o" starts one) make one mesh object holding the vertices they use; a face of five or more corners
        /// becomes a fan of triangles, as a mesh holds only triangles and quads. A vertex given with a colour
        /// ("v x y z r g b", each from 0 to 1) colours the mesh, whose other vertices are black. The faces of a group
        /// whose name starts with "brep" make instead one polysurface of planar faces, as a user joins one from
        /// planar surfaces, faces that share two consecutive corners sharing the edge between them. Each "l" record
        /// makes one curve: a line for two points, else a polyline, closed when it ends where it starts. Texture and
        /// normal indices are ignored. Returns the objects added, in the order their records end.
        /// </summary>
        public IList<MRhinoObject> ReadObj(string path)
        {
            var added = new List<MRhinoObject>();
            var vertices = new List<double[]>();
            var faces = new List<int[]>();
            string group = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string[] parts = raw.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                switch (parts[0])
                {
                    case "v":
                        vertices.Add(parts.Skip(1).Take(6).Select(Number).ToArray());
                        break;
                    case "f":
                        faces.Add(Indices(parts, vertices.Count));
                        break;
                    case "l":
                        added.Add(Document.AddCurveObject(Curve(Indices(parts, vertices.Count), vertices)));
                        break;
                    case "g":
                    case "o":
                        AddGroup(group, faces, vertices, added);
                        group = parts.Length > 1 ? parts[1] : "";
                        break;
                }
            }
            AddGroup(group, faces, vertices, added);
            return added;
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        /// <summary>Zero-based vertex indices; OBJ counts from 1, and a negative index counts back from the last vertex read.</summary>
        private static int[] Indices(string[] parts, int vertexCount)
        {
            return parts.Skip(1).Select(p => int.Parse(p.Split('/')[0], CultureInfo.InvariantCulture))
                .Select(k => k < 0 ? vertexCount + k : k - 1).ToArray();
        }

        private void AddGroup(string group, List<int[]> faces, List<double[]> vertices, List<MRhinoObject> added)
        {
            if (faces.Count == 0)
                return;
            if (group.StartsWith("brep", StringComparison.Ordinal))
            {
                var used = faces.SelectMany(face => face).Distinct().ToList();
                var points = used.Select(k => Point(vertices[k])).ToList();
                added.Add(Document.AddBrepObject(new OnBrep(points, faces.Select(face => face.Select(k => used.IndexOf(k)).ToArray()).ToList())));
                faces.Clear();
                return;
            }
            var mesh = new OnMesh(faces.Count, vertices.Count, false, false);
            var local = new Dictionary<int, int>();
            int f = 0;
            foreach (int[] face in faces)
            {
                int[] v = face.Select(k => LocalVertex(mesh, local, k, vertices[k])).ToArray();
                if (v.Length == 4)
                    mesh.SetQuad(f++, v[0], v[1], v[2], v[3]);
                else
                    for (int k = 1; k + 1 < v.Length; k++)
                        mesh.SetTriangle(f++, v[0], v[k], v[k + 1]);
            }
            if (local.Keys.Any(k => vertices[k].Length == 6))
            {
                mesh.m_C.SetCount(local.Count);
                foreach (var pair in local)
                {
                    double[] p = vertices[pair.Key];
                    if (p.Length == 6)
                        mesh.m_C[pair.Value] = new OnColor(ColorByte(p[3]), ColorByte(p[4]), ColorByte(p[5]));
                }
            }
            added.Add(Document.AddMeshObject(mesh));
            faces.Clear();
        }

        private static int LocalVertex(OnMesh mesh, Dictionary<int, int> local, int k, double[] p)
        {
            int i;
            if (!local.TryGetValue(k, out i))
            {
                i = local.Count;
                local.Add(k, i);
                mesh.SetVertex(i, p[0], p[1], p[2]);
            }
            return i;
        }

        private static int ColorByte(double unit)
        {
            return (int)Math.Round(unit * 255.0);
        }

        private static OnCurve Curve(int[] indices, List<double[]> vertices)
        {
            if (indices.Length == 2)
                return new OnLineCurve(Point(vertices[indices[0]]), Point(vertices[indices[1]]));
            var points = new On3dPointArray(indices.Length);
            foreach (int k in indices)
                points.Append(vertices[k][0], vertices[k][1], vertices[k][2]);
            return new OnPolylineCurve(points);
        }

        private static On3dPoint Point(double[] p)
        {
            return new On3dPoint(p[0], p[1], p[2]);
        }

        /// <summary>
        /// Runs a registered command on the active document as the host does, its prompts taking the answers in
        /// order (see AnswerQueue: an option "Name" or "Name=Value", a number, a point "x,y,z", "Enter", "Cancel",
        /// objects "@id,..."); here objects can also be given by their numbers in Describe, as "@1,2". An object
        /// prompt with no answer left takes every object it accepts. Answers left over are dropped, and the command
        /// line says so.
        /// </summary>
        public IRhinoCommand.result Run(string command, params string[] answers)
        {
            AnswerQueue.Clear();
            AnswerQueue.Enqueue(answers.Select(ObjectIds).ToArray());
            IRhinoCommand.result result = App.RunCommand(command);
            if (AnswerQueue.Count > 0)
            {
                App.Print(string.Format("({0} answer{1} not taken)\n", AnswerQueue.Count, AnswerQueue.Count == 1 ? " was" : "s were"));
                AnswerQueue.Clear();
            }
            return result;
        }

        /// <summary>"@1,2" as "@id,id" of the first and second objects; any other answer as it is.</summary>
        private string ObjectIds(string answer)
        {
            if (!answer.StartsWith("@"))
                return answer;
            var objects = Objects();
            var ids = new List<string>();
            foreach (string number in answer.Substring(1).Split(','))
            {
                int n;
                if (!int.TryParse(number, NumberStyles.None, CultureInfo.InvariantCulture, out n) || n < 1 || n > objects.Count)
                    return answer;
                ids.Add(objects[n - 1].ModelObjectId().ToString());
            }
            return "@" + string.Join(",", ids);
        }

        /// <summary>The objects of the active document, in table order.</summary>
        public IList<MRhinoObject> Objects()
        {
            using (var iterator = new MRhinoObjectIterator(Document,
                IRhinoObjectIterator.object_state.normal_objects | IRhinoObjectIterator.object_state.locked_objects | IRhinoObjectIterator.object_state.hidden_objects,
                IRhinoObjectIterator.object_category.active_objects))
            {
                return iterator.Cast<MRhinoObject>().ToList();
            }
        }

        /// <summary>One line per object of the active document, numbered in table order: its kind, size and id.</summary>
        public IList<string> Describe()
        {
            IList<MRhinoObject> objects = Objects();
            return objects.Select((o, i) => string.Format("{0}. {1}{2} ({3})", i + 1, Describe(o.Geometry()), o.IsSelected() ? ", selected" : "", o.ModelObjectId())).ToList();
        }

        public static string Describe(IOnGeometry geometry)
        {
            var mesh = geometry as IOnMesh;
            if (mesh != null)
                return string.Format("mesh, {0} vertices, {1} faces ({2} quads, {3} triangles), {4}", mesh.VertexCount(), mesh.m_F.Count(), mesh.QuadCount(), mesh.TriangleCount(), mesh.IsClosed() ? "closed" : "open");
            var curve = geometry as IOnCurve;
            if (curve != null)
                return string.Format("curve, {0} points{1}, {2}", CurvePoints(curve).Count, curve.IsPolyline() > 0 ? "" : " sampled", curve.IsClosed() ? "closed" : "open");
            var point = geometry as IOnPoint;
            if (point != null)
                return "point " + Coordinates(",", point.point.x, point.point.y, point.point.z);
            return geometry.ObjectType().ToString();
        }

        /// <summary>A polyline's points; any other curve sampled at 64 equal steps of its domain.</summary>
        public static IList<On3dPoint> CurvePoints(IOnCurve curve)
        {
            var points = new List<On3dPoint>();
            if (curve.IsPolyline() > 0)
            {
                OnNurbsCurve nurbs = curve.NurbsCurve();
                for (int i = 0; i < nurbs.CVCount(); i++)
                {
                    var p = new On3dPoint();
                    nurbs.GetCV(i, ref p);
                    points.Add(p);
                }
                return points;
            }
            double t0 = 0, t1 = 0;
            curve.GetDomain(ref t0, ref t1);
            const int steps = 64;
            for (int i = 0; i <= steps; i++)
            {
                var p = new On3dPoint();
                curve.EvPoint(t0 + (t1 - t0) * i / steps, ref p);
                points.Add(p);
            }
            return points;
        }

        /// <summary>
        /// Writes the geometry of the active document's objects to a Wavefront OBJ file, each object as an "o" of its
        /// own: meshes as faces (with vertex colours, when they have them, as "v x y z r g b"), curves as "l"
        /// polylines, points as "p"; other objects are left out. Returns how many were written.
        /// </summary>
        public int WriteObj(string path)
        {
            int written = 0, offset = 1;
            using (var w = new StreamWriter(path))
            {
                foreach (MRhinoObject obj in Objects())
                {
                    var points = new List<string>();
                    var records = new List<string>();
                    IOnGeometry geometry = obj.Geometry();
                    var mesh = geometry as IOnMesh;
                    var curve = geometry as IOnCurve;
                    var point = geometry as IOnPoint;
                    if (mesh != null)
                    {
                        for (int i = 0; i < mesh.m_V.Count(); i++)
                            points.Add(Coordinates(" ", mesh.m_V[i].x, mesh.m_V[i].y, mesh.m_V[i].z)
                                + (mesh.HasVertexColors() ? " " + Coordinates(" ", mesh.m_C[i].Red() / 255.0, mesh.m_C[i].Green() / 255.0, mesh.m_C[i].Blue() / 255.0) : ""));
                        for (int i = 0; i < mesh.m_F.Count(); i++)
                        {
                            IOnMeshFace face = mesh.m_F[i];
                            int corners = face.IsTriangle() ? 3 : 4;
                            records.Add("f " + string.Join(" ", Enumerable.Range(0, corners).Select(k => (face.get_vi(k) + offset).ToString(CultureInfo.InvariantCulture))));
                        }
                    }
                    else if (curve != null)
                    {
                        points.AddRange(CurvePoints(curve).Select(p => Coordinates(" ", p.x, p.y, p.z)));
                        records.Add("l " + string.Join(" ", Enumerable.Range(offset, points.Count).Select(k => k.ToString(CultureInfo.InvariantCulture))));
                    }
                    else if (point != null)
                    {
                        points.Add(Coordinates(" ", point.point.x, point.point.y, point.point.z));
                        records.Add("p " + offset.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                        continue;
                    w.WriteLine("o " + obj.ObjectType() + "_" + (written + 1));
                    foreach (string p in points)
                        w.WriteLine("v " + p);
                    foreach (string r in records)
                        w.WriteLine(r);
                    offset += points.Count;
                    written++;
                }
            }
            return written;
        }

        /// <summary>Each coordinate in its shortest form that reads back the same (float or double).</summary>
        private static string Coordinates(string separator, object x, object y, object z)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:R}{3}{1:R}{3}{2:R}", x, y, z, separator);
        }
    }
}
