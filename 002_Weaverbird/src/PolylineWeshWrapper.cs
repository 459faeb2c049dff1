using System.Collections.Generic;
using System.Linq;
using Weaverbird.AbstractSupport;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Storage;

/// <summary>
/// Adapter that keeps all mesh data in an inner Wesh and converts it to one closed polyline per
/// face only when PrepareForDocument runs.
/// </summary>
internal class PolylineWeshWrapper : IWrapperWesh<OnPolylineArray, Wb3fPoint>
{
    private OnPolylineArray onPolylineArray_0;
    private IWrapperWesh<Wesh, Wb3fPoint> iwrapperWesh_0;

    /// <summary>
    /// Both counts go straight to the inner Wesh, so faces and vertices are sized here and filled
    /// later through SetFace and SetVertex.
    /// </summary>
    public PolylineWeshWrapper(int faceLength, int vertexLength)
    {
        this.iwrapperWesh_0 = new Wesh(faceLength, vertexLength);
    }

    public IWesh<Weaverbird.Numbers.WbDeepRgbColor> ColorsWesh
    {
        get
        {
            return this.iwrapperWesh_0.ColorsWesh;
        }
    }

    public IWesh<Wb2fPoint> CoordinatesWesh
    {
        get
        {
            return this.iwrapperWesh_0.CoordinatesWesh;
        }
    }

    public int FaceLength
    {
        get
        {
            return this.iwrapperWesh_0.FaceLength;
        }
    }

    public IVertex3fAggregate<Wb3fPoint> FaceNormals
    {
        get
        {
            return this.iwrapperWesh_0.FaceNormals;
        }
    }

    public WeshFacesNgons FaceSupport
    {
        get
        {
            return this.iwrapperWesh_0.FaceSupport;
        }
    }

    /// <summary>
    /// Always false, regardless of the inner Wesh, because the polyline output carries no
    /// per-vertex colours.
    /// </summary>
    public bool HasColors
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Always false for the same reason: polylines carry no texture coordinates.
    /// </summary>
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
            return this.iwrapperWesh_0.HasFaceNormals;
        }
        set
        {
            this.iwrapperWesh_0.HasFaceNormals = value;
        }
    }

    public bool HasNormals
    {
        get
        {
            return this.iwrapperWesh_0.HasNormals;
        }
        set
        {
            this.iwrapperWesh_0.HasNormals = value;
        }
    }

    public bool InstanceHasImplementation
    {
        get
        {
            return this.iwrapperWesh_0.InstanceHasImplementation;
        }
    }

    public bool? IsClosed
    {
        get
        {
            return this.iwrapperWesh_0.IsClosed;
        }
    }

    public bool IsValid
    {
        get
        {
            return this.iwrapperWesh_0.IsValid;
        }
    }

    public bool? IsWelded
    {
        get
        {
            return this.iwrapperWesh_0.IsWelded;
        }
    }

    public IVertex3fAggregate<Wb3fPoint> Normals
    {
        get
        {
            return this.iwrapperWesh_0.Normals;
        }
    }

    public int VertexLength
    {
        get
        {
            return this.iwrapperWesh_0.VertexLength;
        }
    }

    /// <summary>
    /// Null until PrepareForDocument has built the array; reading earlier throws instead of
    /// returning stale or empty content.
    /// </summary>
    OnPolylineArray IWrapper<OnPolylineArray>.Content
    {
        get
        {
            if (this.onPolylineArray_0 == null)
            {
                throw new System.ApplicationException("PrepareForDocument must be called prior to retrieving content");
            }

            return this.onPolylineArray_0;
        }
    }

    public void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> wesh)
    {
        this.iwrapperWesh_0.Append(wesh);
    }

    public void CommitPrivateVertexArray(Wb3fPoint[] vertices)
    {
        this.iwrapperWesh_0.CommitPrivateVertexArray(vertices);
    }

    public void Compact()
    {
        this.iwrapperWesh_0.Compact();
    }

    public bool SetOrComputeIsClosed(bool? whatIsKnown)
    {
        return this.iwrapperWesh_0.SetOrComputeIsClosed(whatIsKnown);
    }

    public bool Equals(object other, Weaverbird.Numbers.IPrecision precision)
    {
        return this.iwrapperWesh_0.Equals(other, precision);
    }

    public WeshFace FaceAt(int index)
    {
        return this.iwrapperWesh_0.FaceAt(index);
    }

    public int FacesWithNSides(int n)
    {
        return this.iwrapperWesh_0.FacesWithNSides(n);
    }

    public IWeshFactory<OnPolylineArray, Wb3fPoint> GetConstructor()
    {
        return OnNgonAwareFactory.Instance;
    }

    /// <summary>
    /// Rebuilds the polyline array from the current faces on every call, so edits made after an
    /// earlier call appear only after calling again.
    /// </summary>
    IWrapperWesh<OnPolylineArray, Wb3fPoint> IWrapperWesh<OnPolylineArray, Wb3fPoint>.PrepareForDocument()
    {
        // The array length equals the face count, so the loop below visits each face exactly once;
        // zero faces gives an empty array.
        this.onPolylineArray_0 = new OnPolylineArray(this.iwrapperWesh_0.FaceLength);
        for (int i = 0; i < this.onPolylineArray_0.Length; i = i + 1)
        {
            var weshFace = this.iwrapperWesh_0.FaceAt(i);
            // Sized by the face's edge-vertex count, so a triangle gives three points and a quad
            // four; the closed type supplies the return to the start.
            var wbPolyline3fClosed = new WbPolyline3fClosed(weshFace.EdgesVerticesCount);
            // Point j is the vertex that the face's j-th index refers to, so polyline order
            // follows face winding.
            for (int j = 0; j < ((IPointArrayBase<Wb3fPoint>)wbPolyline3fClosed).VertexLength; j = j + 1)
            {
                ((IPointArrayBase<Wb3fPoint>)wbPolyline3fClosed)[j] = this.iwrapperWesh_0.VertexAt(weshFace[j]);
            }

            this.onPolylineArray_0[i] = wbPolyline3fClosed;
        }

        return this;
    }

    public void ReverseFace(int i)
    {
        this.iwrapperWesh_0.ReverseFace(i);
    }

    public void SendToDocument(IDocument document)
    {
        this.iwrapperWesh_0.SendToDocument(document);
    }

    public void SetFace(int i, int A, int B, int C, int D)
    {
        this.iwrapperWesh_0.SetFace(i, A, B, C, D);
    }

    public void SetFace(int i, int A, int B, int C)
    {
        this.iwrapperWesh_0.SetFace(i, A, B, C);
    }

    public void SetFace(int i, WeshFace weshFace)
    {
        this.iwrapperWesh_0.SetFace(i, weshFace);
    }

    public void SetVertex(int index, Wb3fPoint location)
    {
        this.iwrapperWesh_0.SetVertex(index, location);
    }

    public Wb3fPoint[] UncoverPrivateVertexArray()
    {
        return this.iwrapperWesh_0.UncoverPrivateVertexArray();
    }

    public Wb3fPoint VertexAt(int index)
    {
        return this.iwrapperWesh_0.VertexAt(index);
    }
}
