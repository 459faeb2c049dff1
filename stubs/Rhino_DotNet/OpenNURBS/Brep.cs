// Stand-in for the old CAD SDK's points, surfaces and boundary representations (RMA.OpenNURBS). A brep here is
// made of planar polygon faces: vertices, straight edges, trims, one outer loop per face, each face on its own
// plane surface. All of it is held for real. Only the members the plug-in calls (and, by reflection, 003), plus
// the constructor a host program uses to build one.
using System;
using System.Collections;
using System.Collections.Generic;

namespace RMA.OpenNURBS
{
    public interface IOnPoint : IOnGeometry
    {
        IOn3dPoint point { get; }
    }

    public class OnPoint : OnGeometry, IOnPoint
    {
        internal readonly On3dPoint location;

        internal OnPoint(IOn3dPoint p)
        {
            location = new On3dPoint(p);
        }

        public IOn3dPoint point { get { return location; } }

        public static IOnPoint ConstCast(IOnGeometry g)
        {
            return g as IOnPoint;
        }

        public override IOn.object_type ObjectType() { return IOn.object_type.point_object; }
        internal override OnGeometry Duplicate() { return new OnPoint(location); }
    }

    public interface IOnSurface : IOnGeometry
    {
        bool IsPeriodic(int dir);
        OnBrep BrepForm();
    }

    public abstract class OnSurface : OnGeometry, IOnSurface
    {
        public static readonly OnClassId m_ON_Surface_class_id = new OnClassId(typeof(OnSurface));

        internal OnSurface() { }

        public static IOnSurface ConstCast(IOnGeometry g)
        {
            return g as IOnSurface;
        }

        public override IOn.object_type ObjectType() { return IOn.object_type.surface_object; }
        public abstract bool IsPeriodic(int dir);
        public abstract OnBrep BrepForm();
    }

    /// <summary>A plane, bounded by a polygon when it carries a brep face, unbounded otherwise.</summary>
    public class OnPlaneSurface : OnSurface
    {
        internal readonly OnPlane plane;
        internal readonly List<On3dPoint> boundary;

        public OnPlaneSurface(IOnPlane plane) : this(plane, null) { }

        internal OnPlaneSurface(IOnPlane plane, List<On3dPoint> boundary)
        {
            this.plane = new OnPlane(plane);
            this.boundary = boundary;
        }

        public override bool IsPeriodic(int dir) { return false; }

        /// <summary>A one-face brep of the bounding polygon; null for an unbounded plane.</summary>
        public override OnBrep BrepForm()
        {
            if (boundary == null)
            {
                return null;
            }
            int[] face = new int[boundary.Count];
            for (int i = 0; i < face.Length; i++)
            {
                face[i] = i;
            }
            return new OnBrep(boundary, new[] { face });
        }

        internal override OnGeometry Duplicate() { return new OnPlaneSurface(plane, boundary); }
    }

    public interface IOnBrepVertex
    {
    }

    public class OnBrepVertex : OnPoint, IOnBrepVertex
    {
        public int m_vertex_index;

        internal OnBrepVertex(IOn3dPoint p, int index) : base(p)
        {
            m_vertex_index = index;
        }
    }

    public interface IOnBrepEdge
    {
        int TrimCount();
    }

    /// <summary>A straight edge between two brep vertices; it counts the trims that use it.</summary>
    public class OnBrepEdge : OnCurve, IOnBrepEdge
    {
        private readonly V3[] ends;
        internal int trimCount;

        internal OnBrepEdge(V3 a, V3 b)
        {
            ends = new[] { a, b };
        }

        public int TrimCount() { return trimCount; }
        internal override double DomainStart { get { return 0.0; } }
        internal override double DomainEnd { get { return 1.0; } }
        internal override V3 At(double t) { return Polyline.At(ends, t); }
        public override int IsPolyline() { return 2; }

        public override bool GetClosestPoint(IOn3dPoint test, ref double t)
        {
            t = Polyline.ClosestParameter(ends, new V3(test));
            return true;
        }

        public override OnNurbsCurve NurbsCurve() { return OnNurbsCurve.Degree1(ends); }
        internal override OnGeometry Duplicate() { return new OnBrepEdge(ends[0], ends[1]); }
    }

    /// <summary>A trim runs along one side of its loop, from Vertex(0) to Vertex(1) in the loop's direction.</summary>
    public class OnBrepTrim
    {
        private readonly OnBrepVertex start, end;

        internal OnBrepTrim(OnBrepVertex start, OnBrepVertex end)
        {
            this.start = start;
            this.end = end;
        }

        public OnBrepVertex Vertex(int i) { return i == 0 ? start : end; }
    }

    public class OnBrepTrimArray
    {
        internal readonly List<OnBrepTrim> items = new List<OnBrepTrim>();

        internal OnBrepTrimArray() { }
        public OnBrepTrim this[int i] { get { return items[i]; } }
    }

    public class OnBrepLoop : OnObject
    {
        public Arrayint m_ti = new Arrayint();
        private readonly OnBrep brep;
        private readonly OnPlaneSurface surface;

        internal OnBrepLoop(OnBrep brep, OnPlaneSurface surface)
        {
            this.brep = brep;
            this.surface = surface;
        }

        public IOnSurface SurfaceOf() { return surface; }
        public OnBrep Brep() { return brep; }

        /// <summary>The start vertex of each trim, in loop order.</summary>
        public int[] VertexIndexList()
        {
            int[] result = new int[m_ti.Count()];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = brep.m_T[m_ti[i]].Vertex(0).m_vertex_index;
            }
            return result;
        }
    }

    public interface IOnBrepFace
    {
        bool m_bRev { get; }
        int LoopCount();
        OnBrepLoop OuterLoop();
    }

    public class OnBrepFace : IOnBrepFace
    {
        private readonly OnBrepLoop loop;

        internal OnBrepFace(OnBrepLoop loop)
        {
            this.loop = loop;
        }

        /// <summary>Faces keep the orientation of their polygon, so none is reversed.</summary>
        public bool m_bRev { get { return false; } }
        public int LoopCount() { return 1; }
        public OnBrepLoop OuterLoop() { return loop; }
    }

    public interface IOnBrepVertexArray
    {
        int Count();
        IOnBrepVertex this[int i] { get; }
    }

    public class OnBrepVertexArray : IOnBrepVertexArray, IEnumerable
    {
        internal readonly List<OnBrepVertex> items = new List<OnBrepVertex>();

        internal OnBrepVertexArray() { }
        public int Count() { return items.Count; }
        public OnBrepVertex this[int i] { get { return items[i]; } }
        IOnBrepVertex IOnBrepVertexArray.this[int i] { get { return items[i]; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public interface IOnBrepEdgeArray
    {
        int Count();
        IOnBrepEdge this[int i] { get; }
    }

    public class OnBrepEdgeArray : IOnBrepEdgeArray
    {
        internal readonly List<OnBrepEdge> items = new List<OnBrepEdge>();

        internal OnBrepEdgeArray() { }
        public int Count() { return items.Count; }
        IOnBrepEdge IOnBrepEdgeArray.this[int i] { get { return items[i]; } }
    }

    public interface IOnBrepFaceArray
    {
        int Count();
        IOnBrepFace this[int i] { get; }
    }

    public class OnBrepFaceArray : IOnBrepFaceArray, IEnumerable
    {
        internal readonly List<OnBrepFace> items = new List<OnBrepFace>();

        internal OnBrepFaceArray() { }
        public int Count() { return items.Count; }
        public OnBrepFace this[int i] { get { return items[i]; } }
        IOnBrepFace IOnBrepFaceArray.this[int i] { get { return items[i]; } }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public interface IOnBrep : IOnGeometry
    {
        bool IsSolid();
        IOnBrepEdgeArray m_E { get; }
        IOnBrepFaceArray m_F { get; }
        IOnBrepVertexArray m_V { get; }
    }

    public class OnBrep : OnGeometry, IOnBrep
    {
        public static readonly OnClassId m_ON_Brep_class_id = new OnClassId(typeof(OnBrep));

        private readonly OnBrepVertexArray vertices = new OnBrepVertexArray();
        private readonly OnBrepEdgeArray edges = new OnBrepEdgeArray();
        private readonly OnBrepFaceArray faces = new OnBrepFaceArray();
        public OnBrepTrimArray m_T = new OnBrepTrimArray();

        /// <summary>
        /// For host programs: a brep of planar polygon faces, each given as the vertex indices of its outer loop (at
        /// least three). Faces sharing two consecutive vertices share the edge between them.
        /// </summary>
        public OnBrep(IList<On3dPoint> points, IList<int[]> faceLoops)
        {
            for (int i = 0; i < points.Count; i++)
            {
                vertices.items.Add(new OnBrepVertex(points[i], i));
            }
            Dictionary<Tuple<int, int>, int> edgeOf = new Dictionary<Tuple<int, int>, int>();
            foreach (int[] loopVertices in faceLoops)
            {
                if (loopVertices.Length < 3)
                {
                    throw new ArgumentException("A brep face needs at least three vertices.", "faceLoops");
                }
                List<On3dPoint> boundary = new List<On3dPoint>();
                foreach (int v in loopVertices)
                {
                    boundary.Add(new On3dPoint(points[v]));
                }
                OnBrepLoop loop = new OnBrepLoop(this, new OnPlaneSurface(PlaneOf(boundary), boundary));
                for (int k = 0; k < loopVertices.Length; k++)
                {
                    int a = loopVertices[k], b = loopVertices[(k + 1) % loopVertices.Length];
                    Tuple<int, int> key = Tuple.Create(Math.Min(a, b), Math.Max(a, b));
                    int e;
                    if (!edgeOf.TryGetValue(key, out e))
                    {
                        e = edges.items.Count;
                        edgeOf[key] = e;
                        edges.items.Add(new OnBrepEdge(new V3(points[key.Item1]), new V3(points[key.Item2])));
                    }
                    edges.items[e].trimCount++;
                    loop.m_ti.items.Add(m_T.items.Count);
                    m_T.items.Add(new OnBrepTrim(vertices[a], vertices[b]));
                }
                faces.items.Add(new OnBrepFace(loop));
            }
        }

        /// <summary>The plane through the polygon's first point, normal along its Newell normal, x along its first side.</summary>
        private static OnPlane PlaneOf(List<On3dPoint> polygon)
        {
            V3 n = new V3();
            for (int i = 0; i < polygon.Count; i++)
            {
                n = n + V3.Cross(new V3(polygon[i]), new V3(polygon[(i + 1) % polygon.Count]));
            }
            V3 x = (new V3(polygon[1]) - new V3(polygon[0])).Unit();
            return new OnPlane(polygon[0], x.ToVector(), V3.Cross(n.Unit(), x).ToVector());
        }

        public OnBrepVertexArray m_V { get { return vertices; } }
        public OnBrepFaceArray m_F { get { return faces; } }
        IOnBrepVertexArray IOnBrep.m_V { get { return vertices; } }
        IOnBrepFaceArray IOnBrep.m_F { get { return faces; } }
        IOnBrepEdgeArray IOnBrep.m_E { get { return edges; } }

        public static IOnBrep ConstCast(IOnGeometry g)
        {
            return g as IOnBrep;
        }

        public override IOn.object_type ObjectType() { return IOn.object_type.brep_object; }

        /// <summary>Every face has a loop of at least three trims by construction, so a brep is valid when it has a face.</summary>
        public override bool IsValid() { return faces.items.Count > 0; }

        /// <summary>Every edge is used by exactly two trims.</summary>
        public bool IsSolid()
        {
            foreach (OnBrepEdge e in edges.items)
            {
                if (e.trimCount != 2)
                {
                    return false;
                }
            }
            return edges.items.Count > 0;
        }

        internal override OnGeometry Duplicate()
        {
            List<On3dPoint> points = new List<On3dPoint>();
            foreach (OnBrepVertex v in vertices.items)
            {
                points.Add(v.location);
            }
            List<int[]> loops = new List<int[]>();
            foreach (OnBrepFace f in faces.items)
            {
                loops.Add(f.OuterLoop().VertexIndexList());
            }
            return new OnBrep(points, loops);
        }

        /// <summary>
        /// The point of the faces nearest p: its projection on a face's plane when it falls inside that face's
        /// polygon, otherwise the nearest point of the polygon's sides. Gives the face index and the plane
        /// coordinates (s, t) of that point.
        /// </summary>
        internal bool ClosestPoint(V3 p, out V3 closest, out int faceIndex, out double s, out double t)
        {
            closest = new V3();
            faceIndex = -1;
            s = t = 0.0;
            double best = double.PositiveInfinity;
            for (int f = 0; f < faces.items.Count; f++)
            {
                OnPlaneSurface surface = (OnPlaneSurface)faces[f].OuterLoop().SurfaceOf();
                double u, v;
                surface.plane.Coordinates(p, out u, out v);
                V3 candidate = surface.plane.At(u, v);
                if (!Inside(surface, u, v))
                {
                    V3[] ring = Polyline.Of(surface.boundary);
                    V3[] closed = new V3[ring.Length + 1];
                    ring.CopyTo(closed, 0);
                    closed[ring.Length] = ring[0];
                    candidate = Polyline.At(closed, Polyline.ClosestParameter(closed, p));
                }
                double d = (candidate - p).LengthSquared;
                if (d < best)
                {
                    best = d;
                    closest = candidate;
                    faceIndex = f;
                    surface.plane.Coordinates(candidate, out s, out t);
                }
            }
            return faceIndex >= 0;
        }

        /// <summary>Even-odd test of the plane coordinates against the face polygon.</summary>
        private static bool Inside(OnPlaneSurface surface, double u, double v)
        {
            bool inside = false;
            int n = surface.boundary.Count;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                double ui, vi, uj, vj;
                surface.plane.Coordinates(new V3(surface.boundary[i]), out ui, out vi);
                surface.plane.Coordinates(new V3(surface.boundary[j]), out uj, out vj);
                if ((vi > v) != (vj > v) && u < (uj - ui) * (v - vi) / (vj - vi) + ui)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
