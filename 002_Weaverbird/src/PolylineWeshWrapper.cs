/*
 * Presents a Weaverbird Wesh as an array of closed polylines, one per face. Almost every member
 * forwards to an inner Wesh created with the given face and vertex counts, so geometry is built
 * through the usual SetFace and SetVertex calls. Colors and texture coordinates are reported
 * absent whatever the inner wesh holds. Polyline content exists only after PrepareForDocument
 * converts the current faces, and reading Content before that throws.
 */
using System.Collections.Generic;
using System.Linq;
using Weaverbird.AbstractSupport;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Storage;

internal class PolylineWeshWrapper : IWrapperWesh<OnPolylineArray, Wb3fPoint>
{
    /// <summary>
    /// Holds the array built by the latest PrepareForDocument call; it stays null until then and is
    /// not rebuilt automatically when faces or vertices change.
    /// </summary>
    private OnPolylineArray preparedPolylines;
    /// <summary>
    /// All faces, vertices, normals and closedness live here; the wrapper adds only the polyline
    /// conversion.
    /// </summary>
    private IWrapperWesh<Wesh, Wb3fPoint> innerWesh;

    /// <summary>
    /// faceLength and vertexLength only size the inner Wesh; the polyline array is sized later from
    /// its FaceLength.
    /// </summary>
    public PolylineWeshWrapper(int faceLength, int vertexLength)
    {
        this.innerWesh = new Wesh(faceLength, vertexLength);
    }

    public IWesh<Weaverbird.Numbers.WbDeepRgbColor> ColorsWesh
    {
        get
        {
            return this.innerWesh.ColorsWesh;
        }
    }

    public IWesh<Wb2fPoint> CoordinatesWesh
    {
        get
        {
            return this.innerWesh.CoordinatesWesh;
        }
    }

    public int FaceLength
    {
        get
        {
            return this.innerWesh.FaceLength;
        }
    }

    public IVertex3fAggregate<Wb3fPoint> FaceNormals
    {
        get
        {
            return this.innerWesh.FaceNormals;
        }
    }

    public WeshFacesNgons FaceSupport
    {
        get
        {
            return this.innerWesh.FaceSupport;
        }
    }

    /// <summary>
    /// Always false, so consumers treat the mesh as lacking colors, even though ColorsWesh still
    /// forwards to the inner wesh.
    /// </summary>
    public bool HasColors
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Always false as well, which leaves CoordinatesWesh reachable but reported as unused.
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
            return this.innerWesh.HasFaceNormals;
        }
        set
        {
            this.innerWesh.HasFaceNormals = value;
        }
    }

    public bool HasNormals
    {
        get
        {
            return this.innerWesh.HasNormals;
        }
        set
        {
            this.innerWesh.HasNormals = value;
        }
    }

    public bool InstanceHasImplementation
    {
        get
        {
            return this.innerWesh.InstanceHasImplementation;
        }
    }

    public bool? IsClosed
    {
        get
        {
            return this.innerWesh.IsClosed;
        }
    }

    public bool IsValid
    {
        get
        {
            return this.innerWesh.IsValid;
        }
    }

    public bool? IsWelded
    {
        get
        {
            return this.innerWesh.IsWelded;
        }
    }

    public IVertex3fAggregate<Wb3fPoint> Normals
    {
        get
        {
            return this.innerWesh.Normals;
        }
    }

    public int VertexLength
    {
        get
        {
            return this.innerWesh.VertexLength;
        }
    }

    /// <summary>
    /// Throws ApplicationException until PrepareForDocument has run; after that it returns the
    /// prepared array as it was built.
    /// </summary>
    OnPolylineArray IWrapper<OnPolylineArray>.Content
    {
        get
        {
            if (this.preparedPolylines == null)
            {
                throw new System.ApplicationException("PrepareForDocument must be called prior to retrieving content");
            }

            return this.preparedPolylines;
        }
    }

    public void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> wesh)
    {
        this.innerWesh.Append(wesh);
    }

    public void CommitPrivateVertexArray(Wb3fPoint[] vertices)
    {
        this.innerWesh.CommitPrivateVertexArray(vertices);
    }

    public void Compact()
    {
        this.innerWesh.Compact();
    }

    public bool SetOrComputeIsClosed(bool? whatIsKnown)
    {
        return this.innerWesh.SetOrComputeIsClosed(whatIsKnown);
    }

    public bool Equals(object other, Weaverbird.Numbers.IPrecision precision)
    {
        return this.innerWesh.Equals(other, precision);
    }

    public WeshFace FaceAt(int index)
    {
        return this.innerWesh.FaceAt(index);
    }

    public int FacesWithNSides(int n)
    {
        return this.innerWesh.FacesWithNSides(n);
    }

    /// <summary>
    /// Returns the shared OnNgonAwareFactory instance rather than a factory tied to this wrapper.
    /// </summary>
    public IWeshFactory<OnPolylineArray, Wb3fPoint> GetConstructor()
    {
        return OnNgonAwareFactory.Instance;
    }

    /// <summary>
    /// Builds one closed polyline per face in face order, where slot j takes the position of the
    /// face's j-th vertex index; a face (5, 2, 7) becomes points at vertices 5, 2 and 7. Returns
    /// this wrapper so Content can be read from the result.
    /// </summary>
    IWrapperWesh<OnPolylineArray, Wb3fPoint> IWrapperWesh<OnPolylineArray, Wb3fPoint>.PrepareForDocument()
    {
        // The array length equals the inner FaceLength, which also bounds the outer loop.
        this.preparedPolylines = new OnPolylineArray(this.innerWesh.FaceLength);
        for (int i = 0; i < this.preparedPolylines.Length; i = i + 1)
        {
            var weshFace = this.innerWesh.FaceAt(i);
            // The polyline is sized from the face's vertex count, and its VertexLength bounds the
            // copy loop.
            var wbPolyline3fClosed = new WbPolyline3fClosed(weshFace.EdgesVerticesCount);
            for (int j = 0; j < ((IPointArrayBase<Wb3fPoint>)wbPolyline3fClosed).VertexLength; j = j + 1)
            {
                ((IPointArrayBase<Wb3fPoint>)wbPolyline3fClosed)[j] = this.innerWesh.VertexAt(weshFace[j]);
            }

            this.preparedPolylines[i] = wbPolyline3fClosed;
        }

        return this;
    }

    public void ReverseFace(int i)
    {
        this.innerWesh.ReverseFace(i);
    }

    /// <summary>
    /// Forwards to the inner wesh; the prepared polylines are not used on this path.
    /// </summary>
    public void SendToDocument(IDocument document)
    {
        this.innerWesh.SendToDocument(document);
    }

    public void SetFace(int i, int A, int B, int C, int D)
    {
        this.innerWesh.SetFace(i, A, B, C, D);
    }

    public void SetFace(int i, int A, int B, int C)
    {
        this.innerWesh.SetFace(i, A, B, C);
    }

    public void SetFace(int i, WeshFace weshFace)
    {
        this.innerWesh.SetFace(i, weshFace);
    }

    public void SetVertex(int index, Wb3fPoint location)
    {
        this.innerWesh.SetVertex(index, location);
    }

    public Wb3fPoint[] UncoverPrivateVertexArray()
    {
        return this.innerWesh.UncoverPrivateVertexArray();
    }

    public Wb3fPoint VertexAt(int index)
    {
        return this.innerWesh.VertexAt(index);
    }
}
