// Stand-in for the old CAD SDK's mesh (RMA.OpenNURBS.OnMesh) with its faces, arrays and topology. Vertices, faces,
// normals, texture coordinates and colours are held for real; normals, closedness, manifoldness and the topology
// are computed from them. Only the members the plug-in calls.
using System;
using System.Collections.Generic;

namespace RMA.OpenNURBS
{
    public interface IOnMeshFace
    {
        bool IsTriangle();
        int get_vi(int i);
    }

    /// <summary>Four vertex indices; a triangle repeats its third index in the fourth place.</summary>
    public class OnMeshFace : IOnMeshFace, IDisposable
    {
        internal readonly int[] vi = new int[4];

        public OnMeshFace() { }

        public OnMeshFace(IOnMeshFace f)
        {
            if (f != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    vi[i] = f.get_vi(i);
                }
            }
        }

        public int get_vi(int i) { return vi[i]; }
        public void set_vi(int i, int v) { vi[i] = v; }
        public bool IsTriangle() { return vi[2] == vi[3]; }
        public bool IsQuad() { return vi[2] != vi[3]; }
        public void Dispose() { }

        internal void Set(int a, int b, int c, int d)
        {
            vi[0] = a;
            vi[1] = b;
            vi[2] = c;
            vi[3] = d;
        }
    }

    public interface IArrayOnMeshFace
    {
        int Count();
        IOnMeshFace this[int i] { get; }
    }

    public class ArrayOnMeshFace : IArrayOnMeshFace
    {
        internal readonly ItemList<OnMeshFace> list = new ItemList<OnMeshFace>(() => new OnMeshFace());

        internal ArrayOnMeshFace() { }
        public int Count() { return list.Count; }
        public OnMeshFace this[int i] { get { return list[i]; } }
        IOnMeshFace IArrayOnMeshFace.this[int i] { get { return list[i]; } }

        /// <summary>The first face, or null when there is none.</summary>
        public IOnMeshFace First()
        {
            return list.Count > 0 ? list[0] : null;
        }

        /// <summary>Appends a copy, so the given face can be reused.</summary>
        public void Append(IOnMeshFace f)
        {
            OnMeshFace face = list.AddNew();
            face.Set(f.get_vi(0), f.get_vi(1), f.get_vi(2), f.get_vi(3));
        }

        public void Reserve(int c) { list.Reserve(c); }
        public void SetCapacity(int c) { list.SetCapacity(c); }
        public void SetCount(int c) { list.SetCount(c); }
    }

    public interface IOnMeshTopology
    {
        bool IsValid();
        int TopEdgeCount();
        int TopFaceCount();
        int TopVertexCount();
        void SortVertexEdges();
    }

    public interface IOnMesh : IOnGeometry
    {
        bool HasFaceNormals();
        bool HasTextureCoordinates();
        bool HasVertexColors();
        bool HasVertexNormals();
        bool IsClosed();
        bool IsManifold(bool topologicalTest);
        int QuadCount();
        int TriangleCount();
        int VertexCount();
        IArrayOnColor m_C { get; }
        IArrayOnMeshFace m_F { get; }
        IOn2fPointArray m_T { get; }
        IOn3fPointArray m_V { get; }
        IOn3fVectorArray m_FN { get; }
        IOn3fVectorArray m_N { get; }
    }

    public class OnMesh : OnGeometry, IOnMesh
    {
        public static readonly OnClassId m_ON_Mesh_class_id = new OnClassId(typeof(OnMesh));

        private On3fPointArray vertices = new On3fPointArray();
        private readonly ArrayOnMeshFace faces = new ArrayOnMeshFace();
        private readonly On3fVectorArray normals = new On3fVectorArray();
        private readonly On3fVectorArray faceNormals = new On3fVectorArray();
        private readonly On2fPointArray textureCoordinates = new On2fPointArray();
        private readonly ArrayOnColor colors = new ArrayOnColor();

        public OnMesh(int faceCapacity, int vertexCapacity, bool hasVertexNormals, bool hasTextureCoords)
        {
            faces.Reserve(faceCapacity);
            vertices.Reserve(vertexCapacity);
            if (hasVertexNormals)
            {
                normals.list.Reserve(vertexCapacity);
            }
            if (hasTextureCoords)
            {
                textureCoordinates.Reserve(vertexCapacity);
            }
        }

        public On3fPointArray m_V
        {
            get { return vertices; }
            set { vertices = value; }
        }

        public ArrayOnMeshFace m_F { get { return faces; } }
        public On3fVectorArray m_N { get { return normals; } }
        public On3fVectorArray m_FN { get { return faceNormals; } }
        public On2fPointArray m_T { get { return textureCoordinates; } }
        public ArrayOnColor m_C { get { return colors; } }

        IOn3fPointArray IOnMesh.m_V { get { return vertices; } }
        IArrayOnMeshFace IOnMesh.m_F { get { return faces; } }
        IOn3fVectorArray IOnMesh.m_N { get { return normals; } }
        IOn3fVectorArray IOnMesh.m_FN { get { return faceNormals; } }
        IOn2fPointArray IOnMesh.m_T { get { return textureCoordinates; } }
        IArrayOnColor IOnMesh.m_C { get { return colors; } }

        public static IOnMesh ConstCast(IOnGeometry g)
        {
            return g as IOnMesh;
        }

        public override IOn.object_type ObjectType() { return IOn.object_type.mesh_object; }

        public int VertexCount() { return vertices.Count(); }

        public int TriangleCount()
        {
            int n = 0;
            foreach (OnMeshFace f in faces.list.Items)
            {
                n += f.IsTriangle() ? 1 : 0;
            }
            return n;
        }

        public int QuadCount() { return faces.Count() - TriangleCount(); }

        public bool HasVertexNormals() { return vertices.Count() > 0 && normals.Count() == vertices.Count(); }
        public bool HasFaceNormals() { return faces.Count() > 0 && faceNormals.Count() == faces.Count(); }
        public bool HasTextureCoordinates() { return vertices.Count() > 0 && textureCoordinates.Count() == vertices.Count(); }
        public bool HasVertexColors() { return vertices.Count() > 0 && colors.Count() == vertices.Count(); }

        /// <summary>Sets vertex i, or appends it when i is the vertex count.</summary>
        public bool SetVertex(int i, double x, double y, double z)
        {
            if (i < 0 || i > vertices.Count())
            {
                return false;
            }
            On3fPoint p = i == vertices.Count() ? vertices.list.AddNew() : vertices[i];
            p.x = (float)x;
            p.y = (float)y;
            p.z = (float)z;
            return true;
        }

        public bool SetTriangle(int f, int a, int b, int c)
        {
            return SetFace(f, a, b, c, c);
        }

        public bool SetQuad(int f, int a, int b, int c, int d)
        {
            return SetFace(f, a, b, c, d);
        }

        /// <summary>Sets face f, or appends it when f is the face count; negative indices are refused.</summary>
        private bool SetFace(int f, int a, int b, int c, int d)
        {
            if (f < 0 || f > faces.Count() || a < 0 || b < 0 || c < 0 || d < 0)
            {
                return false;
            }
            (f == faces.Count() ? faces.list.AddNew() : faces[f]).Set(a, b, c, d);
            return true;
        }

        /// <summary>
        /// Appends the vertices and faces of m (its face indices shifted past this mesh's vertices). Normals, texture
        /// coordinates and colours stay only when both meshes have them.
        /// </summary>
        public bool Append(IOnMesh m)
        {
            int offset = vertices.Count();
            bool keepNormals = HasVertexNormals() && m.HasVertexNormals();
            bool keepFaceNormals = HasFaceNormals() && m.HasFaceNormals();
            bool keepTexture = HasTextureCoordinates() && m.HasTextureCoordinates();
            bool keepColors = HasVertexColors() && m.HasVertexColors();
            for (int i = 0; i < m.m_V.Count(); i++)
            {
                IOn3fPoint p = m.m_V[i];
                vertices.Append(p.x, p.y, p.z);
            }
            for (int i = 0; i < m.m_F.Count(); i++)
            {
                IOnMeshFace f = m.m_F[i];
                faces.list.AddNew().Set(f.get_vi(0) + offset, f.get_vi(1) + offset, f.get_vi(2) + offset, f.get_vi(3) + offset);
            }
            AppendOrClear(normals, m.m_N, keepNormals);
            AppendOrClear(faceNormals, m.m_FN, keepFaceNormals);
            if (keepTexture)
            {
                for (int i = 0; i < m.m_T.Count(); i++)
                {
                    On2fPoint t = textureCoordinates.list.AddNew();
                    t.x = m.m_T[i].x;
                    t.y = m.m_T[i].y;
                }
            }
            else
            {
                textureCoordinates.SetCount(0);
            }
            if (keepColors)
            {
                for (int i = 0; i < m.m_C.Count(); i++)
                {
                    colors.list.AddNew().CopyFrom(m.m_C[i]);
                }
            }
            else
            {
                colors.SetCount(0);
            }
            return true;
        }

        private static void AppendOrClear(On3fVectorArray target, IOn3fVectorArray source, bool keep)
        {
            if (!keep)
            {
                target.SetCount(0);
                return;
            }
            for (int i = 0; i < source.Count(); i++)
            {
                On3fVector v = target.list.AddNew();
                v.x = source[i].x;
                v.y = source[i].y;
                v.z = source[i].z;
            }
        }

        /// <summary>
        /// Removes invalid faces and the vertices no face uses (with their normals, coordinates and colours), and
        /// shrinks every array's capacity to its count.
        /// </summary>
        public bool Compact()
        {
            int vertexCount = vertices.Count();
            bool[] keepFace = new bool[faces.Count()];
            bool[] used = new bool[vertexCount];
            for (int f = 0; f < keepFace.Length; f++)
            {
                keepFace[f] = FaceIsValid(faces[f], vertexCount);
                if (keepFace[f])
                {
                    foreach (int v in faces[f].vi)
                    {
                        used[v] = true;
                    }
                }
            }
            int[] newIndex = new int[vertexCount];
            int next = 0;
            for (int v = 0; v < vertexCount; v++)
            {
                newIndex[v] = used[v] ? next++ : -1;
            }
            if (HasFaceNormals())
            {
                faceNormals.list.Keep(keepFace);
            }
            faces.list.Keep(keepFace);
            foreach (OnMeshFace face in faces.list.Items)
            {
                face.Set(newIndex[face.vi[0]], newIndex[face.vi[1]], newIndex[face.vi[2]], newIndex[face.vi[3]]);
            }
            if (HasVertexNormals())
            {
                normals.list.Keep(used);
            }
            if (HasTextureCoordinates())
            {
                textureCoordinates.list.Keep(used);
            }
            if (HasVertexColors())
            {
                colors.list.Keep(used);
            }
            vertices.list.Keep(used);
            return true;
        }

        private static bool FaceIsValid(OnMeshFace f, int vertexCount)
        {
            foreach (int v in f.vi)
            {
                if (v < 0 || v >= vertexCount)
                {
                    return false;
                }
            }
            int[] vi = f.vi;
            bool triangleOk = vi[0] != vi[1] && vi[1] != vi[2] && vi[2] != vi[0];
            return f.IsTriangle() ? triangleOk : triangleOk && vi[3] != vi[0] && vi[3] != vi[1];
        }

        public override bool IsValid()
        {
            return IsValid(null);
        }

        /// <summary>Checks the vertex and face counts, every face's indices and the sizes of the per-vertex arrays.</summary>
        public bool IsValid(OnTextLog log)
        {
            string problem = null;
            if (vertices.Count() < 3)
            {
                problem = "The mesh has fewer than 3 vertices.";
            }
            else if (faces.Count() < 1)
            {
                problem = "The mesh has no faces.";
            }
            else if (normals.Count() != 0 && normals.Count() != vertices.Count())
            {
                problem = "The vertex normals do not match the vertices.";
            }
            else if (textureCoordinates.Count() != 0 && textureCoordinates.Count() != vertices.Count())
            {
                problem = "The texture coordinates do not match the vertices.";
            }
            else if (colors.Count() != 0 && colors.Count() != vertices.Count())
            {
                problem = "The vertex colours do not match the vertices.";
            }
            else
            {
                for (int f = 0; f < faces.Count() && problem == null; f++)
                {
                    if (!FaceIsValid(faces[f], vertices.Count()))
                    {
                        problem = string.Format("Face {0} has bad vertex indices.", f);
                    }
                }
            }
            if (problem != null && log != null)
            {
                log.Print(problem);
            }
            return problem == null;
        }

        /// <summary>Unit face normals: a triangle's from its two first edges, a quad's from its diagonals.</summary>
        public bool ComputeFaceNormals()
        {
            faceNormals.SetCount(faces.Count());
            for (int f = 0; f < faces.Count(); f++)
            {
                V3 n = FaceNormal(faces[f]).Unit();
                faceNormals.set_X(f, (float)n.X);
                faceNormals.set_Y(f, (float)n.Y);
                faceNormals.set_Z(f, (float)n.Z);
            }
            return faces.Count() > 0;
        }

        /// <summary>
        /// Face normals, then each vertex normal as the unit sum of the area-weighted normals of its faces; false when
        /// some vertex gets no direction (it is in no face, or its faces cancel out).
        /// </summary>
        public bool ComputeVertexNormals()
        {
            if (!ComputeFaceNormals())
            {
                return false;
            }
            V3[] sums = new V3[vertices.Count()];
            foreach (OnMeshFace face in faces.list.Items)
            {
                V3 n = FaceNormal(face);
                for (int k = 0; k < (face.IsTriangle() ? 3 : 4); k++)
                {
                    sums[face.vi[k]] = sums[face.vi[k]] + n;
                }
            }
            normals.SetCount(sums.Length);
            bool all = true;
            for (int v = 0; v < sums.Length; v++)
            {
                V3 n = sums[v].Unit();
                all &= n.LengthSquared > 0.0;
                normals.set_X(v, (float)n.X);
                normals.set_Y(v, (float)n.Y);
                normals.set_Z(v, (float)n.Z);
            }
            return all;
        }

        /// <summary>Not normalised: its length is twice the face area for a triangle.</summary>
        private V3 FaceNormal(OnMeshFace f)
        {
            if (f.IsTriangle())
            {
                return V3.Cross(Vertex(f.vi[1]) - Vertex(f.vi[0]), Vertex(f.vi[2]) - Vertex(f.vi[0]));
            }
            return V3.Cross(Vertex(f.vi[2]) - Vertex(f.vi[0]), Vertex(f.vi[3]) - Vertex(f.vi[1]));
        }

        internal V3 Vertex(int i)
        {
            return new V3(vertices[i]);
        }

        /// <summary>Every topological edge (coincident vertices merged) borders exactly two faces.</summary>
        public bool IsClosed()
        {
            if (faces.Count() == 0)
            {
                return false;
            }
            foreach (List<int> edgeFaces in new OnMeshTopology(this, true).edgeFaces)
            {
                if (edgeFaces.Count != 2)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// No edge borders more than two faces. With topologicalTest coincident vertices are merged first; without
        /// it edges are taken between vertex indices.
        /// </summary>
        public bool IsManifold(bool topologicalTest)
        {
            foreach (List<int> edgeFaces in new OnMeshTopology(this, topologicalTest).edgeFaces)
            {
                if (edgeFaces.Count > 2)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>A topology built from the current vertices and faces on each call.</summary>
        public IOnMeshTopology Topology()
        {
            // Rhino's mesh caches its topology and keeps it until DestroyTopology is called; this
            // stub builds a new one each time, so edits to the vertices or faces show up in the
            // next call without DestroyTopology.
            return new OnMeshTopology(this, true);
        }

        // Topology() builds a fresh topology on every call and no closest-point tree is kept, so neither has a cache
        // to drop.
        public void DestroyTopology() { }
        public void DestroyTree() { }

        internal override OnGeometry Duplicate()
        {
            OnMesh copy = new OnMesh(faces.Count(), vertices.Count(), false, false);
            copy.Append(this);
            CopyArrays(normals, copy.normals);
            CopyArrays(faceNormals, copy.faceNormals);
            for (int i = 0; i < textureCoordinates.Count(); i++)
            {
                On2fPoint t = copy.textureCoordinates.list.AddNew();
                t.x = textureCoordinates.get_X(i);
                t.y = textureCoordinates.get_Y(i);
            }
            for (int i = 0; i < colors.Count(); i++)
            {
                copy.colors.list.AddNew().CopyFrom(colors[i]);
            }
            return copy;
        }

        private static void CopyArrays(On3fVectorArray source, On3fVectorArray target)
        {
            target.SetCount(0);
            AppendOrClear(target, source, true);
        }
    }

    /// <summary>
    /// Topological vertices (vertices at the same position merged, or one per vertex index) and the edges
    /// between them with the faces each borders.
    /// </summary>
    internal sealed class OnMeshTopology : IOnMeshTopology
    {
        private readonly OnMesh mesh;
        private readonly int[] topVertexOf;
        private readonly int topVertexCount;
        internal readonly List<List<int>> edgeFaces = new List<List<int>>();

        internal OnMeshTopology(OnMesh mesh, bool mergeCoincident)
        {
            this.mesh = mesh;
            int n = mesh.m_V.Count();
            topVertexOf = new int[n];
            Dictionary<Tuple<float, float, float>, int> byPosition = new Dictionary<Tuple<float, float, float>, int>();
            for (int v = 0; v < n; v++)
            {
                On3fPoint p = mesh.m_V[v];
                Tuple<float, float, float> key = Tuple.Create(p.x, p.y, p.z);
                int top;
                if (!mergeCoincident || !byPosition.TryGetValue(key, out top))
                {
                    top = topVertexCount++;
                    byPosition[key] = top;
                }
                topVertexOf[v] = top;
            }
            Dictionary<Tuple<int, int>, int> edgeIndex = new Dictionary<Tuple<int, int>, int>();
            for (int f = 0; f < mesh.m_F.Count(); f++)
            {
                OnMeshFace face = mesh.m_F[f];
                int sides = face.IsTriangle() ? 3 : 4;
                for (int k = 0; k < sides; k++)
                {
                    int a = topVertexOf[face.vi[k]];
                    int b = topVertexOf[face.vi[(k + 1) % sides]];
                    Tuple<int, int> key = Tuple.Create(Math.Min(a, b), Math.Max(a, b));
                    int e;
                    if (!edgeIndex.TryGetValue(key, out e))
                    {
                        e = edgeFaces.Count;
                        edgeIndex[key] = e;
                        edgeFaces.Add(new List<int>());
                    }
                    edgeFaces[e].Add(f);
                }
            }
        }

        /// <summary>Always valid: a face that refers to a missing vertex throws while the topology is built.</summary>
        public bool IsValid()
        {
            // Rhino's topology checks its arrays against the mesh here; this stub returns true
            // without checking anything.
            return true;
        }

        public int TopEdgeCount() { return edgeFaces.Count; }
        public int TopFaceCount() { return mesh.m_F.Count(); }
        public int TopVertexCount() { return topVertexCount; }

        /// <summary>The stand-in keeps no edge lists per vertex, so there is nothing to order.</summary>
        public void SortVertexEdges()
        {
        }
    }
}
