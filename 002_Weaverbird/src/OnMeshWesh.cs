/*
 * Exposes an openNURBS mesh through Weaverbird's read-only mesh interfaces for vertex positions,
 * texture coordinates and vertex colors. Native elements are read on demand and converted through
 * Support.Import. The constructor keeps the vertex and face arrays, and keeps the texture and
 * color arrays only when the mesh reports having them. The Has* properties and
 * InstanceHasImplementation checks are derived from those null checks. The IPointPullable members
 * project a point onto the mesh surface with openNURBS closest-point search, or onto the naked
 * border polylines, which are built once and cached on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

internal sealed partial class OnMeshWesh : IEquatableWeshBase, IReadOnlyWesh<Wb2fPoint>, IReadOnlyWesh<WbDeepRgbColor>, IPointPullable
{
    private RMA.OpenNURBS.IOnMesh wrappedMesh;
    private RMA.OpenNURBS.IArrayOnColor vertexColors;
    private RMA.OpenNURBS.IOn2fPointArray textureCoordinates;
    private RMA.OpenNURBS.IArrayOnMeshFace meshFaces;
    private RMA.OpenNURBS.IOn3fPointArray vertexPositions;

    /// <summary>
    /// Throws ArgumentNullException for a null mesh, so every later member can read wrappedMesh
    /// without a check.
    /// </summary>
    public OnMeshWesh(RMA.OpenNURBS.IOnMesh mesh)
    {
        if (mesh == null)
        {
            throw new System.ArgumentNullException("mesh");
        }

        this.wrappedMesh = mesh;
        this.vertexPositions = mesh.m_V;
        this.meshFaces = mesh.m_F;
        // Texture coordinates stay null when absent; HasCoordinates and the Wb2fPoint
        // InstanceHasImplementation read that null to report support.
        if (mesh.HasTextureCoordinates())
        {
            this.textureCoordinates = this.wrappedMesh.m_T;
        }

        // Colors follow the same rule: null here makes HasColors and the color
        // InstanceHasImplementation false.
        if (mesh.HasVertexColors())
        {
            this.vertexColors = this.wrappedMesh.m_C;
        }
    }

    public int FaceLength
    {
        get
        {
            return this.meshFaces.Count();
        }
    }

    /// <summary>
    /// Wraps the face-normal array in a new aggregate on each read; HasFaceNormals tells whether it
    /// holds data.
    /// </summary>
    public IVertex3fAggregate<Wb3fPoint> FaceNormals
    {
        get
        {
            return new NormalVertexAggregate(this.wrappedMesh.m_FN);
        }
    }

    public WeshFacesNgons FaceSupport
    {
        get
        {
            // Always reports triangles and quads, since openNURBS mesh faces hold at most four vertex indices.
            return WeshFacesNgons.TrisAndQuads;
        }
    }

    public bool HasColors
    {
        get
        {
            return this.vertexColors != null;
        }
    }

    public bool HasCoordinates
    {
        get
        {
            return this.textureCoordinates != null;
        }
    }

    public bool HasFaceNormals
    {
        get
        {
            return this.wrappedMesh.HasFaceNormals();
        }
    }

    public bool HasNormals
    {
        get
        {
            return this.wrappedMesh.HasVertexNormals();
        }
    }

    public bool IsValid
    {
        get
        {
            return this.wrappedMesh.IsValid();
        }
    }

    public IVertex3fAggregate<Wb3fPoint> Normals
    {
        get
        {
            return new NormalVertexAggregate(this.wrappedMesh.m_N);
        }
    }

    public int VertexLength
    {
        get
        {
            return this.vertexPositions.Count();
        }
    }

    bool IReadOnlyWesh<Wb2fPoint>.InstanceHasImplementation
    {
        get
        {
            return this.HasCoordinates;
        }
    }

    /// <summary>
    /// Vertex positions always exist, so the position view always reports an implementation, unlike
    /// the coordinate and color views.
    /// </summary>
    bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation
    {
        get
        {
            return true;
        }
    }

    bool IReadOnlyWesh<WbDeepRgbColor>.InstanceHasImplementation
    {
        get
        {
            return this.HasColors;
        }
    }

    public WeshFace FaceAt(int index)
    {
        return Weaverbird.DotNetSdkSupport.Support.Import(this.meshFaces[index]);
    }

    public int FacesWithNSides(int n)
    {
        return Weaverbird.DotNetSdkSupport.Support.CountMeshFaces(this.wrappedMesh, n);
    }

    /// <summary>
    /// Only meaningful when HasCoordinates is true, since the captured texture array is indexed
    /// directly.
    /// </summary>
    Wb2fPoint IReadOnlyVertex3fAggregate<Wb2fPoint>.VertexAt(int index)
    {
        return Weaverbird.DotNetSdkSupport.Support.Import(this.textureCoordinates[index]);
    }

    WbDeepRgbColor IReadOnlyVertex3fAggregate<WbDeepRgbColor>.VertexAt(int index)
    {
        return Weaverbird.DotNetSdkSupport.Support.Import(this.vertexColors[index]);
    }

    /// <summary>
    /// Builds a new managed array the length of the native texture array and converts each element,
    /// so changing the result leaves the mesh untouched.
    /// </summary>
    Wb2fPoint[] IReadOnlyWesh<Wb2fPoint>.UncoverPrivateVertexArray()
    {
        Wb2fPoint[] ptarr = new Wb2fPoint[this.textureCoordinates.Count()];
        for (int i = 0; i < ptarr.Length; i++)
        {
            ptarr[i] = Weaverbird.DotNetSdkSupport.Support.Import(this.textureCoordinates[i]);
        }

        return ptarr;
    }

    WbDeepRgbColor[] IReadOnlyWesh<WbDeepRgbColor>.UncoverPrivateVertexArray()
    {
        WbDeepRgbColor[] ptarr = new WbDeepRgbColor[this.vertexColors.Count()];
        for (int i = 0; i < ptarr.Length; i++)
        {
            ptarr[i] = Weaverbird.DotNetSdkSupport.Support.Import(this.vertexColors[i]);
        }

        return ptarr;
    }

    public Wb3fPoint[] UncoverPrivateVertexArray()
    {
        Wb3fPoint[] ptarr = new Wb3fPoint[this.vertexPositions.Count()];
        for (int i = 0; i < ptarr.Length; i++)
        {
            ptarr[i] = Weaverbird.DotNetSdkSupport.Support.Import(this.vertexPositions[i]);
        }

        return ptarr;
    }

    public Wb3fPoint VertexAt(int index)
    {
        return Weaverbird.DotNetSdkSupport.Support.Import(this.vertexPositions[index]);
    }

    internal RMA.OpenNURBS.IOnMesh GetMesh()
    {
        return this.wrappedMesh;
    }

    /// <summary>
    /// ThreadStatic gives each thread its own reusable closest-point record, so PullToArea calls on
    /// different threads do not write into the same result object.
    /// </summary>
    [System.ThreadStaticAttribute]
    private static RMA.OpenNURBS.OnMESH_POINT closestPoint = new RMA.OpenNURBS.OnMESH_POINT();

    Wb3fPoint IPointPullable.PullToArea(Wb3fPoint original)
    {
        RMA.OpenNURBS.On3dPoint query = Weaverbird.DotNetSdkSupport.Support.Export(original);
        // A ThreadStatic field initializer runs only for the thread that first initializes the
        // class; every other thread sees null here and needs its own instance.
        if (OnMeshWesh.closestPoint == null)
        {
            OnMeshWesh.closestPoint = new RMA.OpenNURBS.OnMESH_POINT();
        }
        // The search writes into closestPoint, and its m_P position is then converted to float
        // precision for the returned point.
        RMA.OpenNURBS.OnUtil.ON_MeshGetClosestPoint(this.wrappedMesh, query, OnMeshWesh.closestPoint);
        return Weaverbird.DotNetSdkSupport.Support.ImportAsFloat(OnMeshWesh.closestPoint.m_P);
    }

    bool IPointPullable.IsClosed
    {
        get
        {
            // When closedness is not known yet, SetOrComputeIsClosed is called with null so that
            // IsClosed holds a value before .Value is read.
            bool? isClosed = this.IsClosed;
            if (!isClosed.HasValue)
            {
                this.SetOrComputeIsClosed(null);
            }

            return this.IsClosed.Value;
        }
    }

    /// <summary>
    /// Naked border loops as openNURBS polylines, built on the first PullToEdge call and reused
    /// afterwards; null means not built yet.
    /// </summary>
    private RMA.OpenNURBS.OnPolyline[] nakedBorderPolylines;

    Wb3fPoint IPointPullable.PullToEdge(Wb3fPoint original)
    {
        if (this.nakedBorderPolylines == null)
        {
            IList<int[]> list;
            // WbNakedBorders returns each open boundary as a point array; the index lists from the
            // out parameter are not used here.
            IList<PointArray<Wb3fPoint>> list2 = Weaverbird.WbStatic.WbNakedBorders(this, out list);
            this.nakedBorderPolylines = new RMA.OpenNURBS.OnPolyline[list2.Count];
            for (int i = 0; i < this.nakedBorderPolylines.Length; i++)
            {
                this.nakedBorderPolylines[i] = Weaverbird.DotNetSdkSupport.Support.Export(list2[i]);
            }
        }

        // Tracks the smallest squared distance found so far; starting at infinity lets the first
        // candidate win, and a mesh with no naked borders returns Wb3fPoint.NaN.
        double num = double.PositiveInfinity;
        Wb3fPoint result = Wb3fPoint.NaN;
        RMA.OpenNURBS.On3dPoint on3dPoint = Weaverbird.DotNetSdkSupport.Support.Export(original);
        for (int i = 0; i < this.nakedBorderPolylines.Length; i++)
        {
            RMA.OpenNURBS.OnPolyline onPolyline = this.nakedBorderPolylines[i];
            RMA.OpenNURBS.On3dPoint pt = onPolyline.ClosestPointTo(on3dPoint);
            Wb3fPoint wb3fPoint = Weaverbird.DotNetSdkSupport.Support.ImportAsFloat(pt);
            float num2 = wb3fPoint.DistanceToSquared(original);
            // Strict less-than keeps the earlier polyline on ties. For example, candidates at
            // squared distances 4, 1 and 1 return the point from the second polyline.
            if (num2 < num)
            {
                result = wb3fPoint;
                num = num2;
            }
        }

        return result;
    }
}
