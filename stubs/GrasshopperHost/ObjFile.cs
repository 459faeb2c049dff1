// The host's part, a stand-in for the visual-programming host program: reads the user's geometry from
// a Wavefront OBJ file into the host's types (a mesh, curves, lines or a Turtle mesh) and writes
// results back to one.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Rhino.Geometry;
using Turtle;

namespace GrasshopperHost
{
    public sealed class ObjFile
    {
        /// <summary>Vertices, then faces and polylines ("l") as zero-based vertex indices.</summary>
        public readonly List<Point3d> Vertices = new List<Point3d>();
        public readonly List<int[]> Faces = new List<int[]>();
        public readonly List<int[]> Polylines = new List<int[]>();

        /// <summary>The colour of each vertex given with one ("v x y z r g b", each from 0 to 1), else null.</summary>
        public readonly List<Color?> Colors = new List<Color?>();

        /// <summary>
        /// The groups ("g" or "o" starts one) that hold faces or polylines, in file order, each holding the
        /// vertices they use; empty when the file has no group.
        /// </summary>
        public readonly List<ObjFile> Groups = new List<ObjFile>();

        /// <summary>Reads v, f, l, g and o records; texture and normal indices (a/b/c) are ignored.</summary>
        public static ObjFile Read(string path)
        {
            var obj = new ObjFile();
            int faces = 0, polylines = 0;
            bool grouped = false;
            foreach (var raw in File.ReadAllLines(path))
            {
                var parts = raw.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                if (parts[0] == "v")
                {
                    obj.Vertices.Add(new Point3d(Number(parts[1]), Number(parts[2]), Number(parts[3])));
                    obj.Colors.Add(parts.Length >= 7 ? Color.FromArgb(ColorByte(parts[4]), ColorByte(parts[5]), ColorByte(parts[6])) : (Color?)null);
                }
                else if (parts[0] == "f" || parts[0] == "l")
                {
                    // OBJ counts from 1; a negative index counts back from the last vertex read.
                    var indices = parts.Skip(1).Select(p => int.Parse(p.Split('/')[0], CultureInfo.InvariantCulture))
                        .Select(k => k < 0 ? obj.Vertices.Count + k : k - 1).ToArray();
                    (parts[0] == "f" ? obj.Faces : obj.Polylines).Add(indices);
                }
                else if (parts[0] == "g" || parts[0] == "o")
                {
                    obj.AddGroup(faces, polylines);
                    faces = obj.Faces.Count;
                    polylines = obj.Polylines.Count;
                    grouped = true;
                }
            }
            if (grouped)
                obj.AddGroup(faces, polylines);
            return obj;
        }

        private static double Number(string text)
        {
            return double.Parse(text, CultureInfo.InvariantCulture);
        }

        private static int ColorByte(string unit)
        {
            return (int)Math.Round(Number(unit) * 255.0);
        }

        /// <summary>The faces and polylines read since the given counts, as a group of their own.</summary>
        private void AddGroup(int faces, int polylines)
        {
            var group = new ObjFile();
            var local = new Dictionary<int, int>();
            group.Faces.AddRange(Faces.Skip(faces).Select(f => f.Select(k => group.LocalVertex(this, local, k)).ToArray()));
            group.Polylines.AddRange(Polylines.Skip(polylines).Select(l => l.Select(k => group.LocalVertex(this, local, k)).ToArray()));
            if (group.Faces.Count > 0 || group.Polylines.Count > 0)
                Groups.Add(group);
        }

        private int LocalVertex(ObjFile file, Dictionary<int, int> local, int k)
        {
            int i;
            if (!local.TryGetValue(k, out i))
            {
                i = local.Count;
                local.Add(k, i);
                Vertices.Add(file.Vertices[k]);
                Colors.Add(file.Colors[k]);
            }
            return i;
        }

        /// <summary>
        /// Triangles and quads as they are; a face of five or more corners as a fan of triangles. When some
        /// vertex has a colour, the mesh has vertex colours, black where none was given.
        /// </summary>
        public Mesh ToMesh()
        {
            var mesh = new Mesh();
            foreach (var v in Vertices)
                mesh.Vertices.Add(v);
            if (Colors.Any(c => c.HasValue))
                foreach (var c in Colors)
                    mesh.VertexColors.Add(c ?? Color.Black);
            foreach (var f in Faces)
            {
                if (f.Length == 4)
                    mesh.Faces.AddFace(f[0], f[1], f[2], f[3]);
                else
                    for (int k = 1; k + 1 < f.Length; k++)
                        mesh.Faces.AddFace(f[0], f[k], f[k + 1]);
            }
            return mesh;
        }

        /// <summary>Each polyline as it is, then each face as a closed polyline.</summary>
        public List<Curve> ToCurves()
        {
            var curves = new List<Curve>();
            foreach (var l in Polylines)
                curves.Add(Curve(l, false));
            foreach (var f in Faces)
                curves.Add(Curve(f, true));
            return curves;
        }

        private Curve Curve(int[] indices, bool close)
        {
            var polyline = new Polyline(indices.Length + 1);
            foreach (var k in indices)
                polyline.Add(Vertices[k]);
            if (close)
                polyline.Add(Vertices[indices[0]]);
            return new PolylineCurve(polyline);
        }

        /// <summary>Each segment of the polylines, then each face edge once.</summary>
        public List<Line> ToLines()
        {
            var lines = new List<Line>();
            var seen = new HashSet<long>();
            foreach (var l in Polylines)
                for (int k = 0; k + 1 < l.Length; k++)
                    lines.Add(Line(l[k], l[k + 1]));
            foreach (var f in Faces)
                for (int k = 0; k < f.Length; k++)
                {
                    int a = f[k], b = f[(k + 1) % f.Length];
                    if (seen.Add((long)Math.Min(a, b) << 32 | (uint)Math.Max(a, b)))
                        lines.Add(Line(a, b));
                }
            return lines;
        }

        private Line Line(int a, int b)
        {
            Point3d p = Vertices[a], q = Vertices[b];
            return new Line(p.X, p.Y, p.Z, q.X, q.Y, q.Z);
        }

        public TurtleMesh ToTurtleMesh()
        {
            var mesh = new TurtleMesh();
            foreach (var v in Vertices)
                mesh.AddVertex(new TurtleVertex((float)v.X, (float)v.Y, (float)v.Z));
            foreach (var f in Faces)
            {
                var face = new TurtleFace();
                face.AddRange(f);
                mesh.AddFace(face);
            }
            return mesh;
        }

        /// <summary>
        /// Writes meshes and Turtle meshes as faces (a mesh with vertex colours as "v x y z r g b"), curves
        /// and lines as polylines, each as an object of its own; other items are left out. Returns how many
        /// were written.
        /// </summary>
        public static int Write(string path, IEnumerable<object> geometry)
        {
            int written = 0, offset = 1;
            using (var w = new StreamWriter(path))
            {
                foreach (var item in geometry)
                {
                    var points = new List<Point3d>();
                    var colors = new List<Color>();
                    var records = new List<string>();
                    var mesh = item as Mesh;
                    var turtle = item as ITurtleMesh;
                    var curve = item as PolylineCurve;
                    if (mesh != null)
                    {
                        for (int i = 0; i < mesh.Vertices.Count; i++)
                            points.Add(new Point3d(mesh.Vertices[i].X, mesh.Vertices[i].Y, mesh.Vertices[i].Z));
                        if (mesh.VertexColors.Count == mesh.Vertices.Count)
                            for (int i = 0; i < mesh.VertexColors.Count; i++)
                                colors.Add(mesh.VertexColors[i]);
                        for (int i = 0; i < mesh.Faces.Count; i++)
                        {
                            var f = mesh.Faces.GetFace(i);
                            records.Add(Record("f", offset, f.IsTriangle ? new[] { f.A, f.B, f.C } : new[] { f.A, f.B, f.C, f.D }));
                        }
                    }
                    else if (turtle != null)
                    {
                        for (int i = 0; i < turtle.VertexCount; i++)
                            points.Add(new Point3d(turtle.VertexAt(i).X, turtle.VertexAt(i).Y, turtle.VertexAt(i).Z));
                        for (int i = 0; i < turtle.FaceCount; i++)
                            records.Add(Record("f", offset, turtle.FaceAt(i).ToArray()));
                    }
                    else if (curve != null)
                    {
                        for (int i = 0; i < curve.PointCount; i++)
                            points.Add(curve.Point(i));
                        records.Add(Record("l", offset, Enumerable.Range(0, points.Count).ToArray()));
                    }
                    else if (item is Line)
                    {
                        points.Add(((Line)item).From);
                        points.Add(((Line)item).To);
                        records.Add(Record("l", offset, new[] { 0, 1 }));
                    }
                    else
                        continue;
                    w.WriteLine("o " + item.GetType().Name + "_" + written);
                    for (int i = 0; i < points.Count; i++)
                        w.WriteLine(string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}", points[i].X, points[i].Y, points[i].Z)
                            + (i < colors.Count ? string.Format(CultureInfo.InvariantCulture, " {0} {1} {2}", colors[i].R / 255.0, colors[i].G / 255.0, colors[i].B / 255.0) : ""));
                    foreach (var r in records)
                        w.WriteLine(r);
                    offset += points.Count;
                    written++;
                }
            }
            return written;
        }

        private static string Record(string kind, int offset, int[] indices)
        {
            return kind + " " + string.Join(" ", indices.Select(k => (k + offset).ToString(CultureInfo.InvariantCulture)));
        }
    }
}
