// Stand-in for the CAD host's geometry library (assembly RhinoCommon): the polygon mesh (triangles
// and quads) with its vertex, face, normal, colour and texture-coordinate lists. Not the host's code;
// written from the calls that the wrappers make.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    /// <summary>
    /// A face of three or four vertex indices; a triangle repeats its third index (C == D).
    /// </summary>
    public struct MeshFace
    {
        public int A;
        public int B;
        public int C;
        public int D;

        internal MeshFace(int a, int b, int c, int d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public bool IsTriangle
        {
            get { return C == D; }
        }

        public int this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return A;
                    case 1: return B;
                    case 2: return C;
                    case 3: return D;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        /// <summary>The distinct corners in winding order: three for a triangle, four for a quad.</summary>
        internal int[] Corners()
        {
            return IsTriangle ? new[] { A, B, C } : new[] { A, B, C, D };
        }
    }

    public class Mesh : GeometryBase
    {
        public Mesh()
        {
            Vertices = new MeshVertexList();
            Faces = new MeshFaceList();
            Normals = new MeshVertexNormalList(this);
            FaceNormals = new MeshFaceNormalList(this);
            VertexColors = new MeshVertexColorList();
            TextureCoordinates = new MeshTextureCoordinateList();
        }

        public MeshVertexList Vertices { get; private set; }

        public MeshFaceList Faces { get; private set; }

        public MeshVertexNormalList Normals { get; private set; }

        public MeshFaceNormalList FaceNormals { get; private set; }

        public MeshVertexColorList VertexColors { get; private set; }

        public MeshTextureCoordinateList TextureCoordinates { get; private set; }

        /// <summary>
        /// At least one vertex and one face; every face indexes existing, distinct vertices; every
        /// per-vertex list is empty or has one entry per vertex, and face normals one per face.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                int nv = Vertices.Count;
                int nf = Faces.Count;
                if (nv == 0 || nf == 0)
                    return false;
                foreach (var p in Vertices.Items)
                    if (float.IsNaN(p.X + p.Y + p.Z) || float.IsInfinity(p.X + p.Y + p.Z))
                        return false;
                foreach (var f in Faces.Items)
                {
                    if (!InRange(f, nv) || f.A == f.B || f.B == f.C || f.C == f.A)
                        return false;
                    if (!f.IsTriangle && (f.D == f.A || f.D == f.B))
                        return false;
                }
                return PerVertex(Normals.Count, nv) && PerVertex(VertexColors.Count, nv) &&
                    PerVertex(TextureCoordinates.Count, nv) && PerVertex(FaceNormals.Count, nf);
            }
        }

        private static bool PerVertex(int count, int expected)
        {
            return count == 0 || count == expected;
        }

        internal static bool InRange(MeshFace f, int vertexCount)
        {
            return f.A >= 0 && f.B >= 0 && f.C >= 0 && f.D >= 0 &&
                f.A < vertexCount && f.B < vertexCount && f.C < vertexCount && f.D < vertexCount;
        }

        public Mesh DuplicateMesh()
        {
            var m = new Mesh();
            m.Vertices.Items.AddRange(Vertices.Items);
            m.Faces.Items.AddRange(Faces.Items);
            m.Normals.Items.AddRange(Normals.Items);
            m.FaceNormals.Items.AddRange(FaceNormals.Items);
            m.VertexColors.Items.AddRange(VertexColors.Items);
            m.TextureCoordinates.Items.AddRange(TextureCoordinates.Items);
            return m;
        }

        /// <summary>
        /// Adds the other mesh's vertices and faces after this mesh's own (face indices shifted by
        /// the vertex count). A per-vertex or per-face list survives only when both meshes carry it
        /// completely; otherwise it is cleared.
        /// </summary>
        public void Append(Mesh other)
        {
            int offset = Vertices.Count;
            bool normals = Normals.Count == Vertices.Count && other.Normals.Count == other.Vertices.Count;
            bool colors = VertexColors.Count == Vertices.Count && other.VertexColors.Count == other.Vertices.Count;
            bool coords = TextureCoordinates.Count == Vertices.Count && other.TextureCoordinates.Count == other.Vertices.Count;
            bool faceNormals = FaceNormals.Count == Faces.Count && other.FaceNormals.Count == other.Faces.Count;

            foreach (var f in other.Faces.Items.ToArray())
                Faces.Items.Add(new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset));
            Vertices.Items.AddRange(other.Vertices.Items.ToArray());
            AppendOrClear(Normals.Items, other.Normals.Items, normals);
            AppendOrClear(VertexColors.Items, other.VertexColors.Items, colors);
            AppendOrClear(TextureCoordinates.Items, other.TextureCoordinates.Items, coords);
            AppendOrClear(FaceNormals.Items, other.FaceNormals.Items, faceNormals);
        }

        private static void AppendOrClear<T>(List<T> list, List<T> other, bool keep)
        {
            if (keep)
                list.AddRange(other.ToArray());
            else
                list.Clear();
        }

        /// <summary>
        /// Drops faces that index missing vertices, then vertices no face uses, and renumbers the
        /// faces. Per-vertex lists follow their vertices; lists of another length are cleared.
        /// </summary>
        public bool Compact()
        {
            int nv = Vertices.Count;
            bool faceNormals = FaceNormals.Count == Faces.Count;
            var keptFaces = new List<MeshFace>();
            var keptFaceNormals = new List<Vector3f>();
            for (int i = 0; i < Faces.Count; i++)
            {
                if (!InRange(Faces.Items[i], nv))
                    continue;
                keptFaces.Add(Faces.Items[i]);
                if (faceNormals)
                    keptFaceNormals.Add(FaceNormals.Items[i]);
            }

            var map = Enumerable.Repeat(-1, nv).ToArray();
            foreach (var f in keptFaces)
                foreach (int v in f.Corners())
                    map[v] = 0;
            int next = 0;
            for (int v = 0; v < nv; v++)
                if (map[v] == 0)
                    map[v] = next++;

            Faces.Items.Clear();
            foreach (var f in keptFaces)
                Faces.Items.Add(new MeshFace(map[f.A], map[f.B], map[f.C], map[f.D]));
            FaceNormals.Items.Clear();
            FaceNormals.Items.AddRange(keptFaceNormals);
            KeepUsed(Normals.Items, map, nv);
            KeepUsed(VertexColors.Items, map, nv);
            KeepUsed(TextureCoordinates.Items, map, nv);
            KeepUsed(Vertices.Items, map, nv);
            return true;
        }

        private static void KeepUsed<T>(List<T> list, int[] map, int vertexCount)
        {
            if (list.Count != vertexCount)
            {
                list.Clear();
                return;
            }
            var kept = new List<T>();
            for (int v = 0; v < vertexCount; v++)
                if (map[v] >= 0)
                    kept.Add(list[v]);
            list.Clear();
            list.AddRange(kept);
        }

        /// <summary>
        /// Makes neighbouring faces agree in winding: in each connected group the first face keeps
        /// its winding, and a face that runs a shared edge the same way as its neighbour is
        /// reversed. Returns how many faces were reversed. Present normals are recomputed.
        /// </summary>
        public int UnifyNormals()
        {
            var faces = Faces.Items;
            var edgeFaces = new Dictionary<long, List<int>>();
            for (int i = 0; i < faces.Count; i++)
            {
                var c = faces[i].Corners();
                for (int k = 0; k < c.Length; k++)
                {
                    long key = EdgeKey(c[k], c[(k + 1) % c.Length]);
                    List<int> list;
                    if (!edgeFaces.TryGetValue(key, out list))
                        edgeFaces[key] = list = new List<int>();
                    list.Add(i);
                }
            }

            int flipped = 0;
            var visited = new bool[faces.Count];
            var queue = new Queue<int>();
            for (int start = 0; start < faces.Count; start++)
            {
                if (visited[start])
                    continue;
                visited[start] = true;
                queue.Enqueue(start);
                while (queue.Count > 0)
                {
                    var c = faces[queue.Dequeue()].Corners();
                    for (int k = 0; k < c.Length; k++)
                    {
                        int u = c[k], v = c[(k + 1) % c.Length];
                        foreach (int g in edgeFaces[EdgeKey(u, v)])
                        {
                            if (visited[g])
                                continue;
                            visited[g] = true;
                            if (Walks(faces[g], u, v))
                            {
                                faces[g] = Reversed(faces[g]);
                                flipped++;
                            }
                            queue.Enqueue(g);
                        }
                    }
                }
            }

            if (flipped > 0)
            {
                if (FaceNormals.Count == Faces.Count)
                    FaceNormals.ComputeFaceNormals();
                if (Normals.Count == Vertices.Count)
                    Normals.ComputeNormals();
            }
            return flipped;
        }

        private static long EdgeKey(int a, int b)
        {
            int lo = Math.Min(a, b), hi = Math.Max(a, b);
            return ((long)lo << 32) | (uint)hi;
        }

        private static bool Walks(MeshFace f, int u, int v)
        {
            var c = f.Corners();
            for (int k = 0; k < c.Length; k++)
                if (c[k] == u && c[(k + 1) % c.Length] == v)
                    return true;
            return false;
        }

        private static MeshFace Reversed(MeshFace f)
        {
            return f.IsTriangle ? new MeshFace(f.A, f.C, f.B, f.B) : new MeshFace(f.A, f.D, f.C, f.B);
        }
    }
}
