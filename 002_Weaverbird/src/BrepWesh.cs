/*
 * Presents a Rhino brep through Weaverbird's read-only mesh interfaces. Brep vertices become
 * single-precision points, and each face becomes a polygon listing the vertices of its outer loop,
 * with the face's reversed flag carried along. It also pulls points onto the brep, either to the
 * closest point on its faces or to the nearest point on its naked edges, which are gathered on
 * first use and cached. Scratch OpenNURBS points are kept per thread and recreated when missing,
 * so pulls on different threads do not share query or result buffers. Normals, colors and texture
 * coordinates are reported as absent.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

internal sealed class BrepWesh : IEquatableWeshBase, IReadOnlyWesh<Wb3fPoint>, IReadOnlyVertex3fAggregate<Wb3fPoint>, IPointPullable, IGeometry, IPrecisionEquatable, IValidable, IReadOnlyFacesAggregate
{
    /// <summary>
    /// Pairs a point with a curve parameter, so that points can be ordered along a curve with
    /// ParamComparer.
    /// </summary>
    internal struct ParamPoint
    {
        public Wb3fPoint Point;
        public double Parameter;

        public ParamPoint(double t, Wb3fPoint pt)
        {
            Parameter = t;
            Point = pt;
        }
    }

    internal class ParamComparer : IComparer<ParamPoint>
    {
        private ParamComparer()
        {
        }

        public static ParamComparer Instance = new ParamComparer();

        /// <summary>
        /// Orders by ascending parameter: 0.2 against 0.5 returns -1, and 0.5 against 0.2 returns
        /// 1. If either parameter is NaN, both tests fail and the pair counts as equal.
        /// </summary>
        public int Compare(ParamPoint p0, ParamPoint p1)
        {
            if (!(p0.Parameter > p1.Parameter))
            {
                if (!(p0.Parameter < p1.Parameter))
                {
                    return 0;
                }
                return -1;
            }
            return 1;
        }
    }

    /// <summary>
    /// A single shared component index instance is handed to every brep closest-point query, and
    /// its contents are not read afterwards.
    /// </summary>
    private static RMA.OpenNURBS.OnCOMPONENT_INDEX componentIndex = new RMA.OpenNURBS.OnCOMPONENT_INDEX();

    /// <summary>
    /// ThreadStatic initializers run only on the thread that first touches the class, so other
    /// threads see null here. The pull methods recreate these points when that happens.
    /// </summary>
    [ThreadStatic]
    internal static RMA.OpenNURBS.On3dPoint areaQueryPoint = new RMA.OpenNURBS.On3dPoint();

    private RMA.OpenNURBS.IOnBrep brep;

    private RMA.OpenNURBS.IOnBrepFaceArray faces;

    /// <summary>
    /// Stays null until PullToEdge first runs; after that it holds the edges that are used by
    /// exactly one trim.
    /// </summary>
    private RMA.OpenNURBS.IOnBrepEdge[] nakedEdges;

    private object edgeLock = new object();

    [ThreadStatic]
    private static RMA.OpenNURBS.On3dPoint areaResultPoint = new RMA.OpenNURBS.On3dPoint();

    [ThreadStatic]
    private static RMA.OpenNURBS.On3dPoint edgeQueryPoint = new RMA.OpenNURBS.On3dPoint();

    [ThreadStatic]
    private static RMA.OpenNURBS.On3dPoint edgeResultPoint = new RMA.OpenNURBS.On3dPoint();

    public int FaceLength
    {
        get
        {
            return brep.m_F.Count();
        }
    }

    public IVertex3fAggregate<Wb3fPoint> FaceNormals
    {
        get
        {
            return null;
        }
    }

    public WeshFacesNgons FaceSupport
    {
        get
        {
            return WeshFacesNgons.NgonAnyType;
        }
    }

    public bool HasColors
    {
        get
        {
            return false;
        }
    }

    public bool HasCoordinates
    {
        get
        {
            return false;
        }
    }

    public bool HasFaceNormals
    {
        get
        {
            return false;
        }
    }

    public bool HasNormals
    {
        get
        {
            return false;
        }
    }

    public bool IsValid
    {
        get
        {
            return ((RMA.OpenNURBS.IOnObject)brep).IsValid();
        }
    }

    public IVertex3fAggregate<Wb3fPoint> Normals
    {
        get
        {
            return null;
        }
    }

    public int VertexLength
    {
        get
        {
            return brep.m_V.Count();
        }
    }

    bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation
    {
        get
        {
            return true;
        }
    }

    public WeshFace this[int index]
    {
        get
        {
            RMA.OpenNURBS.IOnBrepFace face = faces[index];
            // Only single-loop faces are supported; a face with any inner loop is rejected with a
            // processing exception.
            int loopCount = faces[index].LoopCount();
            if (loopCount == 1)
            {
                RMA.OpenNURBS.OnBrepLoop loop = face.OuterLoop();
                // Vertex indices follow the outer loop's order. The face's m_bRev flag is passed
                // along, which OpenNURBS sets when the face orientation is opposite to its
                // surface.
                WeshFace result = new WeshFace(Weaverbird.DotNetSdkSupport.Support.VertexIndexList(loop), brep.m_F[index].m_bRev);
                ((RMA.OpenNURBS.OnObject)loop).Dispose();
                return result;
            }
            Weaverbird.Experience.Exceptions.WbProcessingException exception = Weaverbird.Experience.Exceptions.WbProcessingException.MakeOne("too many loops. A face has a hole.");
            throw exception;
        }
    }

    bool IPointPullable.IsClosed
    {
        get
        {
            // The brep counts as closed only when it is a solid.
            return brep.IsSolid();
        }
    }

    public BrepWesh(RMA.OpenNURBS.IOnBrep brep)
    {
        this.brep = brep;
        faces = brep.m_F;
    }

    public WeshFace FaceAt(int index)
    {
        return this[index];
    }

    public int FacesWithNSides(int n)
    {
        return Weaverbird.WbStatic.CountFacesWithNSides(this, n);
    }

    public Wb3fPoint PullToArea(Wb3fPoint original)
    {
        if (areaQueryPoint == null)
        {
            areaQueryPoint = new RMA.OpenNURBS.On3dPoint();
        }
        if (areaResultPoint == null)
        {
            areaResultPoint = new RMA.OpenNURBS.On3dPoint();
        }
        // Coordinates are widened from float to double for the OpenNURBS query, and ImportAsFloat
        // narrows the result back.
        areaQueryPoint.Set((double)original.X, (double)original.Y, (double)original.Z);
        ClosestPointOnBrep(areaQueryPoint, areaResultPoint);
        return Weaverbird.DotNetSdkSupport.Support.ImportAsFloat(areaResultPoint);
    }

    public Wb3fPoint PullToEdge(Wb3fPoint original)
    {
        // An edge with a single trim borders only one face, so it lies on an open boundary of the
        // brep.
        if (nakedEdges == null)
        {
            lock (edgeLock)
            {
                List<RMA.OpenNURBS.IOnBrepEdge> list = new List<RMA.OpenNURBS.IOnBrepEdge>();
                for (int i = 0; i < brep.m_E.Count(); i++)
                {
                    RMA.OpenNURBS.IOnBrepEdge edge = brep.m_E[i];
                    if (edge.TrimCount() == 1)
                    {
                        list.Add(edge);
                    }
                }
                nakedEdges = list.ToArray();
            }
        }
        if (edgeQueryPoint == null)
        {
            edgeQueryPoint = new RMA.OpenNURBS.On3dPoint();
        }
        if (edgeResultPoint == null)
        {
            edgeResultPoint = new RMA.OpenNURBS.On3dPoint();
        }
        edgeQueryPoint.Set((double)original.X, (double)original.Y, (double)original.Z);
        double closestDistance = double.PositiveInfinity;
        Wb3fPoint result = Wb3fPoint.Origin;
        // Linear search over every naked edge: each edge's closest parameter is evaluated to a
        // point, and that point is kept if it is nearer than the best so far. With no naked edges
        // the loop never runs and Wb3fPoint.Origin is returned.
        for (int j = 0; j < nakedEdges.Length; j++)
        {
            double t = 0.0;
            if (!((RMA.OpenNURBS.IOnCurve)nakedEdges[j]).GetClosestPoint(edgeQueryPoint, ref t))
            {
                // A failed closest-point or evaluation call on any edge aborts the whole pull
                // rather than skipping that edge.
                throw new ApplicationException("Curve closest point failed");
            }
            if (!((RMA.OpenNURBS.IOnCurve)nakedEdges[j]).EvPoint(t, ref edgeResultPoint))
            {
                throw new ApplicationException("Curve evaluate failed");
            }
            Wb3fPoint candidate = Weaverbird.DotNetSdkSupport.Support.ImportAsFloat(edgeResultPoint);
            double distance = candidate.DistanceTo(original);
            if (closestDistance > distance)
            {
                closestDistance = distance;
                result = candidate;
            }
        }
        return result;
    }

    public Wb3fPoint[] UncoverPrivateVertexArray()
    {
        // A fresh array, sized to the current vertex count, is allocated on every call.
        Wb3fPoint[] array = new Wb3fPoint[brep.m_V.Count()];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = Weaverbird.DotNetSdkSupport.Support.ImportAsFloat(((RMA.OpenNURBS.IOnPoint)brep.m_V[i]).point);
        }
        return array;
    }

    public Wb3fPoint VertexAt(int index)
    {
        return ToPoint(brep.m_V[index]);
    }

    private IEnumerable<WeshFace> EnumerateFaces()
    {
        // The enumeration is lazy: CheckLoop runs only when each face is reached, so a bad face
        // throws partway through iteration, after earlier faces have already been yielded.
        for (int faceIndex = 0; faceIndex < faces.Count(); faceIndex++)
        {
            RMA.OpenNURBS.IOnBrepFace face = faces[faceIndex];
            RMA.OpenNURBS.OnBrepLoop loop = face.OuterLoop();
            CheckLoop(loop);
            yield return new WeshFace(Weaverbird.DotNetSdkSupport.Support.VertexIndexList(loop), face.m_bRev);
        }
    }

    private IEnumerable<Wb3fPoint> EnumerateVertices()
    {
        for (int i = 0; i < brep.m_V.Count(); i++)
        {
            yield return ToPoint(brep.m_V[i]);
        }
    }

    private void ClosestPointOnBrep(RMA.OpenNURBS.IOn3dPoint point, RMA.OpenNURBS.On3dPoint closest)
    {
        double s = 0.0;
        double t = 0.0;
        // The call writes the surface parameters s and t, but they are discarded; only the closest
        // 3D point is used.
        if (!RMA.Rhino.RhUtil.RhinoBrepClosestPoint(brep, point, componentIndex, ref s, ref t, closest))
        {
            throw new ApplicationException("Brep closest point failed");
        }
    }

    private static Wb3fPoint ToPoint(RMA.OpenNURBS.IOnBrepVertex vertex)
    {
        RMA.OpenNURBS.IOn3dPoint point = ((RMA.OpenNURBS.IOnPoint)vertex).point;
        // Each coordinate is cast from double to float, dropping precision beyond single range.
        return new Wb3fPoint((float)point.x, (float)point.y, (float)point.z);
    }

    private static void CheckLoop(RMA.OpenNURBS.OnBrepLoop loop)
    {
        RMA.OpenNURBS.Arrayint trimIndices = loop.m_ti;
        // The outer loop needs at least three trims to form a polygon.
        int trimCount = trimIndices.Count();
        if (trimCount < 3)
        {
            // Exactly two trims is reported as a round or vertexless loop; zero or one trim falls
            // through to the point-loop error.
            if (trimCount == 2)
            {
                Weaverbird.Experience.Exceptions.WbConsideredImplementationException exception = new Weaverbird.Experience.Exceptions.WbConsideredImplementationException("This brep has a round or vertexless loop and therefore its topology is ambiguous for the loadBrep definition");
                exception.LogLevel = Weaverbird.Experience.LogLevel.Exception;
                exception.LogTarget = Weaverbird.Experience.LogTarget.User;
                throw exception;
            }
            Weaverbird.Experience.Exceptions.WbConsideredImplementationException exception2 = new Weaverbird.Experience.Exceptions.WbConsideredImplementationException("This brep has a point loop and therefore its topology is ambiguous for the loadBrep definition");
            exception2.LogLevel = Weaverbird.Experience.LogLevel.Exception;
            exception2.LogTarget = Weaverbird.Experience.LogTarget.User;
            throw exception2;
        }

        // A surface that is periodic in either parameter direction is rejected, even when its trim
        // count passes.
        if (loop.SurfaceOf().IsPeriodic(0) || loop.SurfaceOf().IsPeriodic(1))
        {
            Weaverbird.Experience.Exceptions.WbConsideredImplementationException exception3 = new Weaverbird.Experience.Exceptions.WbConsideredImplementationException("This brep has a periodic surface and cannot be tassellated by the loadBrep definition");
            exception3.LogLevel = Weaverbird.Experience.LogLevel.Exception;
            exception3.LogTarget = Weaverbird.Experience.LogTarget.User;
            throw exception3;
        }
    }
}
