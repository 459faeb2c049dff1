/*
 * Builds Turtle meshes through Weaverbird's mesh-building interface. The singleton factory creates
 * a wrapper that holds an ordinary Wesh; callers fill and query it through forwarding members,
 * then call PrepareForDocument, which copies vertices and faces into a new TurtleMesh and wraps it
 * as Grasshopper goo. Content stays unavailable until that call, and colors and texture
 * coordinates are not carried.
 */
using Grasshopper.Kernel.Types;
using System.Collections.Generic;
using Turtle;
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

internal class WeshFactory : IWeshFactory<IGH_Goo, Wb3fPoint>
{
    private WeshFactory()
    {
    }

    /// <summary>
    /// Created eagerly with the type; the private constructor keeps it the only instance.
    /// </summary>
    private static WeshFactory s_localInstance = new WeshFactory();
    public static WeshFactory Instance
    {
        get { return s_localInstance; }
    }

    public WeshFacesNgons FacesSupport
    {
        get { return WeshFacesNgons.NgonAnyType; }
    }

    public bool SupportsRandomAccess
    {
        get { return false; }
    }

    /// <summary>
    /// Only the face and vertex counts are used; the coordinate, color, closed and welded hints are
    /// ignored.
    /// </summary>
    public IWrapperWesh<IGH_Goo, Wb3fPoint> Construct(int faces, int vertices, bool hasCoords, bool hasColors,
        bool? isClosed, bool? isWelded)
    {
        return new TurtleMeshWrapper(faces, vertices);
    }
}

internal class TurtleMeshWrapper : IWrapperWesh<IGH_Goo, Wb3fPoint>
{
    private Wesh m_mesh;
    private IGH_Goo m_generic;

    public TurtleMeshWrapper(int fl, int vl)
    {
        // The working mesh starts with the requested counts and no coordinates or colors, taken
        // out of the wrapper that CreateWesh returns.
        m_mesh = ((IWrapper<Wesh>)WbStatic.CreateWesh(fl, vl, null, null).PrepareForDocument()).Content;
    }

    IWeshFactory<IGH_Goo, Wb3fPoint> IWrapperWesh<IGH_Goo, Wb3fPoint>.GetConstructor()
    {
        return WeshFactory.Instance;
    }
    bool IReadOnlyWesh<Wb3fPoint>.InstanceHasImplementation { get { return true; } }
    /// <summary>
    /// Each call rebuilds the Turtle mesh from the current state, so edits made afterwards need
    /// another call before Content reflects them.
    /// </summary>
    IWrapperWesh<IGH_Goo, Wb3fPoint> IWrapperWesh<IGH_Goo, Wb3fPoint>.PrepareForDocument()
    {
        MakeTurtleMesh();
        return this;
    }

    private void MakeTurtleMesh()
    {
        TurtleMesh tm = new TurtleMesh();
        // Vertices are added in the same order, so face indices copied below still point at the
        // right vertices.
        for (int i = 0; i < m_mesh.VertexLength; i++)
        {
            Wb3fPoint vi = m_mesh.VertexAt(i);
            tm.AddVertex(new TurtleVertex(vi.X, vi.Y, vi.Z));
        }

        for (int i = 0; i < m_mesh.FaceLength; i++)
        {
            WeshFace wf = m_mesh.FaceAt(i);
            TurtleFace tf = new TurtleFace();
            // Copies every corner of the face, so quads and n-gons keep their full vertex lists.
            for (int j = 0; j < wf.EdgesVerticesCount; j++)
                tf.Add(wf[j]);
            tm.AddFace(tf);
        }

        // We don't assign normals because Turtle computes them dynamically based
        // on faces (and maybe other hidden mesh's properties)

        if (TurtleAvailability.IsTurtleGhLoaded)
            m_generic = new TurtleGh.GH_TurtleMesh(tm);
        else
            m_generic = new GH_ObjectWrapper(tm);
    }

    IGH_Goo IWrapper<IGH_Goo>.Content
    {
        get
        {
            // Returns the snapshot from the last PrepareForDocument, not the live mesh.
            if (m_generic == null)
                throw new System.InvalidOperationException("Must call PrepareForDocument first");
            return m_generic;
        }
    }


    /// <summary>
    /// Colors and coordinates are never carried, matching HasColors and HasCoordinates returning
    /// false.
    /// </summary>
    public IWesh<WbDeepRgbColor> ColorsWesh
    {
        get { return null; }
    }

    public IWesh<Wb2fPoint> CoordinatesWesh
    {
        get { return null; }
    }

    /// <summary>
    /// Normal flags only change the inner mesh; MakeTurtleMesh does not copy normals to the Turtle
    /// mesh.
    /// </summary>
    public bool HasFaceNormals
    {
        get { return m_mesh.HasFaceNormals; }
        set { m_mesh.HasFaceNormals = value; }
    }

    public bool HasNormals
    {
        get { return m_mesh.HasNormals; }
        set { m_mesh.HasNormals = value; }
    }

    public void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> wesh)
    {
        m_mesh.Append(wesh);
    }

    public void CommitPrivateVertexArray(Wb3fPoint[] vertices)
    {
        m_mesh.CommitPrivateVertexArray(vertices);
    }

    public void Compact()
    {
        m_mesh.Compact();
    }

    public IVertex3fAggregate<Wb3fPoint> FaceNormals
    {
        get { return m_mesh.FaceNormals; }
    }

    public bool HasColors
    {
        get { return false; }
    }

    public bool HasCoordinates
    {
        get { return false; }
    }

    public bool SetOrComputeIsClosed(bool? whatIsKnown)
    {
        return ((IEquatableWeshBase)m_mesh).SetOrComputeIsClosed(whatIsKnown);
    }

    public bool? IsClosed
    {
        get { return ((IEquatableWeshBase)m_mesh).IsClosed; }
    }

    public IVertex3fAggregate<Wb3fPoint> Normals
    {
        get { return m_mesh.Normals; }
    }

    public Wb3fPoint[] UncoverPrivateVertexArray()
    {
        return m_mesh.UncoverPrivateVertexArray();
    }

    public bool? IsWelded
    {
        get { return ((IEquatableWeshBase)m_mesh).IsWelded; }
    }

    public int VertexLength
    {
        get { return m_mesh.VertexLength; }
    }

    public Wb3fPoint VertexAt(int index)
    {
        return m_mesh.VertexAt(index);
    }

    public int FaceLength
    {
        get { return m_mesh.FaceLength; }
    }

    public WeshFacesNgons FaceSupport
    {
        get { return WeshFacesNgons.NgonAnyType; }
    }

    public WeshFace FaceAt(int index)
    {
        return m_mesh.FaceAt(index);
    }

    public int FacesWithNSides(int n)
    {
        return m_mesh.FacesWithNSides(n);
    }

    public void SendToDocument(Weaverbird.Storage.IDocument document)
    {
        ((IEquatableWeshBase)m_mesh).SendToDocument(document);
    }


    public bool IsValid
    {
        get { return m_mesh.IsValid; }
    }

    /// <summary>
    /// Value comparison within the given precision, delegated to the shared static helper with this
    /// wrapper viewed as a read-only mesh.
    /// </summary>
    public bool Equals(object other, IPrecision precision)
    {
        return IEquatableWeshBase.ValueEquals((IReadOnlyWesh<Wb3fPoint>)this, other, precision);
    }

    /// <summary>
    /// Quad and triangle overloads forward to the inner mesh; the Turtle mesh changes only at the
    /// next PrepareForDocument.
    /// </summary>
    public void SetFace(int i, int A, int B, int C, int D)
    {
        m_mesh.SetFace(i, A, B, C, D);
    }

    public void SetFace(int i, int A, int B, int C)
    {
        m_mesh.SetFace(i, A, B, C);
    }

    public void SetFace(int i, WeshFace weshFace)
    {
        m_mesh.SetFace(i, weshFace);
    }

    public void ReverseFace(int i)
    {
        m_mesh.ReverseFace(i);
    }
    public void SetVertex(int index, Wb3fPoint location)
    {
        m_mesh.SetVertex(index, location);
    }
}
