// Stand-in for the CAD host's geometry library (assembly RhinoCommon): the lists a mesh holds, backed
// by plain lists. Counts can be set to grow or shrink a list; Set* answer false on a bad index.
// Not the host's code; written from the calls that the wrappers make.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Rhino.Geometry.Collections
{
    internal static class ListSize
    {
        /// <summary>Grows with default items or cuts the tail, so that the list holds count items.</summary>
        internal static void Set<T>(List<T> list, int count)
        {
            if (count < 0)
                throw new ArgumentOutOfRangeException("count");
            if (count < list.Count)
                list.RemoveRange(count, list.Count - count);
            else
                while (list.Count < count)
                    list.Add(default(T));
        }

        internal static bool InRange<T>(List<T> list, int index)
        {
            return index >= 0 && index < list.Count;
        }
    }

    public class MeshVertexList
    {
        internal readonly List<Point3f> Items = new List<Point3f>();

        internal MeshVertexList()
        {
        }

        public int Count
        {
            get { return Items.Count; }
            set { ListSize.Set(Items, value); }
        }

        public Point3f this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public bool SetVertex(int index, float x, float y, float z)
        {
            if (!ListSize.InRange(Items, index))
                return false;
            Items[index] = new Point3f(x, y, z);
            return true;
        }

        /// <summary>Vertices are stored in single precision, as the callers read them back.</summary>
        public int Add(Point3d vertex)
        {
            return Add((float)vertex.X, (float)vertex.Y, (float)vertex.Z);
        }

        public int Add(float x, float y, float z)
        {
            Items.Add(new Point3f(x, y, z));
            return Items.Count - 1;
        }
    }

    public class MeshFaceList
    {
        internal readonly List<MeshFace> Items = new List<MeshFace>();

        internal MeshFaceList()
        {
        }

        public int Count
        {
            get { return Items.Count; }
            set { ListSize.Set(Items, value); }
        }

        public int TriangleCount
        {
            get { return Items.FindAll(f => f.IsTriangle).Count; }
        }

        public int QuadCount
        {
            get { return Items.Count - TriangleCount; }
        }

        public MeshFace GetFace(int index)
        {
            return Items[index];
        }

        public bool SetFace(int index, int a, int b, int c)
        {
            return SetFace(index, a, b, c, c);
        }

        public bool SetFace(int index, int a, int b, int c, int d)
        {
            if (!ListSize.InRange(Items, index))
                return false;
            Items[index] = new MeshFace(a, b, c, d);
            return true;
        }

        public int AddFace(MeshFace face)
        {
            Items.Add(face);
            return Items.Count - 1;
        }

        public int AddFace(int a, int b, int c)
        {
            return AddFace(new MeshFace(a, b, c, c));
        }

        public int AddFace(int a, int b, int c, int d)
        {
            return AddFace(new MeshFace(a, b, c, d));
        }
    }

    public class MeshFaceNormalList
    {
        internal readonly List<Vector3f> Items = new List<Vector3f>();
        private readonly Mesh _mesh;

        internal MeshFaceNormalList(Mesh mesh)
        {
            _mesh = mesh;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public Vector3f this[int index]
        {
            get { return Items[index]; }
        }

        /// <summary>
        /// One unit normal per face, by the right-hand rule over the winding: from the two edges at
        /// A for a triangle, from the two diagonals for a quad. A face with a missing vertex gets a
        /// zero normal and makes the result false; so does a face of zero area.
        /// </summary>
        public bool ComputeFaceNormals()
        {
            var v = _mesh.Vertices.Items;
            bool ok = true;
            Items.Clear();
            foreach (var f in _mesh.Faces.Items)
            {
                var n = new Vector3d();
                if (Mesh.InRange(f, v.Count))
                {
                    n = f.IsTriangle
                        ? Geo.Cross(Geo.Sub(v[f.B], v[f.A]), Geo.Sub(v[f.C], v[f.A]))
                        : Geo.Cross(Geo.Sub(v[f.C], v[f.A]), Geo.Sub(v[f.D], v[f.B]));
                }
                if (!Geo.Unitize(ref n))
                    ok = false;
                Items.Add(new Vector3f((float)n.X, (float)n.Y, (float)n.Z));
            }
            return ok;
        }

        public bool SetFaceNormal(int index, Vector3f normal)
        {
            if (!ListSize.InRange(Items, index))
                return false;
            Items[index] = normal;
            return true;
        }

        public bool UnitizeFaceNormals()
        {
            return NormalMath.UnitizeAll(Items);
        }

        public void Clear()
        {
            Items.Clear();
        }
    }

    public class MeshVertexNormalList
    {
        internal readonly List<Vector3f> Items = new List<Vector3f>();
        private readonly Mesh _mesh;

        internal MeshVertexNormalList(Mesh mesh)
        {
            _mesh = mesh;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public Vector3f this[int index]
        {
            get { return Items[index]; }
        }

        /// <summary>
        /// Computes the face normals, then gives each vertex the unit sum of the normals of the
        /// faces around it (zero for a vertex no face uses). False for a mesh without faces or with
        /// a face that indexes a missing vertex.
        /// </summary>
        public bool ComputeNormals()
        {
            var faces = _mesh.Faces.Items;
            int nv = _mesh.Vertices.Count;
            _mesh.FaceNormals.ComputeFaceNormals();
            var sums = new Vector3d[nv];
            bool ok = faces.Count > 0;
            for (int i = 0; i < faces.Count; i++)
            {
                if (!Mesh.InRange(faces[i], nv))
                {
                    ok = false;
                    continue;
                }
                var fn = _mesh.FaceNormals.Items[i];
                foreach (int c in faces[i].Corners())
                    sums[c] = new Vector3d(sums[c].X + fn.X, sums[c].Y + fn.Y, sums[c].Z + fn.Z);
            }
            Items.Clear();
            for (int i = 0; i < nv; i++)
            {
                var n = sums[i];
                Geo.Unitize(ref n);
                Items.Add(new Vector3f((float)n.X, (float)n.Y, (float)n.Z));
            }
            return ok;
        }

        public bool SetNormal(int index, Vector3f normal)
        {
            if (!ListSize.InRange(Items, index))
                return false;
            Items[index] = normal;
            return true;
        }

        public bool UnitizeNormals()
        {
            return NormalMath.UnitizeAll(Items);
        }

        public void Clear()
        {
            Items.Clear();
        }
    }

    internal static class NormalMath
    {
        /// <summary>False when some vector has no direction; those stay as they are.</summary>
        internal static bool UnitizeAll(List<Vector3f> items)
        {
            bool ok = true;
            for (int i = 0; i < items.Count; i++)
            {
                var n = new Vector3d(items[i].X, items[i].Y, items[i].Z);
                if (Geo.Unitize(ref n))
                    items[i] = new Vector3f((float)n.X, (float)n.Y, (float)n.Z);
                else
                    ok = false;
            }
            return ok;
        }
    }

    public class MeshVertexColorList
    {
        internal readonly List<Color> Items = new List<Color>();

        internal MeshVertexColorList()
        {
        }

        public int Count
        {
            get { return Items.Count; }
            set { ListSize.Set(Items, value); }
        }

        public Color this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public int Add(Color color)
        {
            Items.Add(color);
            return Items.Count - 1;
        }
    }

    public class MeshTextureCoordinateList
    {
        internal readonly List<Point2f> Items = new List<Point2f>();

        internal MeshTextureCoordinateList()
        {
        }

        public int Count
        {
            get { return Items.Count; }
            set { ListSize.Set(Items, value); }
        }

        public Point2f this[int index]
        {
            get { return Items[index]; }
            set { Items[index] = value; }
        }

        public bool SetTextureCoordinate(int index, Point2f coordinate)
        {
            if (!ListSize.InRange(Items, index))
                return false;
            Items[index] = coordinate;
            return true;
        }

        public int Add(Point2f coordinate)
        {
            Items.Add(coordinate);
            return Items.Count - 1;
        }
    }
}
