using System.Collections.Generic;
using Rhino;
using Rhino.Geometry;
using System;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry;
using Weaverbird.Numbers;
using Weaverbird.Storage;

namespace Weaverbird.CommonSupport
{
	/// <summary>
	/// Wraps a wesh and exports each of its faces as a closed polyline curve.
	/// </summary>
    public class RhinoPolylineCurveArrayWrapper : IWrapperWesh<Rhino.Geometry.PolylineCurve[], Wb3fPoint>
    {
        /// <summary>
        /// Stays null until PrepareForDocument runs; Content relies on this to detect the
        /// unprepared state.
        /// </summary>
        private Rhino.Geometry.PolylineCurve[] polylineCurve_0;
        private IWrapperWesh<Wesh, Wb3fPoint> iwrapperWesh_0;

        public RhinoPolylineCurveArrayWrapper(int faceLength, int vertexLength, bool hasTextureCoords)
        {
            // The inner wesh is created with the colour and face-normal options off, and texture
            // coordinates only when requested.
            iwrapperWesh_0 = WbStatic.CreateWesh(faceLength, vertexLength, false, hasTextureCoords, false);
        }

        public IWesh<WbDeepRgbColor> ColorsWesh
        {
            get { return iwrapperWesh_0.ColorsWesh; }
        }

        public Rhino.Geometry.PolylineCurve[] Content
        {
            get
            {
                // Content is valid only after PrepareForDocument; later edits to the inner wesh
                // are not reflected until it is called again.
                if (polylineCurve_0 == null)
                {
                    throw new ApplicationException("PrepareForDocument must be called prior to retrieving content");
                }
                return polylineCurve_0;
            }
        }

        public IWesh<Wb2fPoint> CoordinatesWesh
        {
            get { return iwrapperWesh_0.CoordinatesWesh; }
        }

        public int FaceLength
        {
            get { return iwrapperWesh_0.FaceLength; }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get { return iwrapperWesh_0.FaceNormals; }
        }

        public WeshFacesNgons FaceSupport
        {
            get { return iwrapperWesh_0.FaceSupport; }
        }

        /// <summary>
        /// Reported as false regardless of the inner wesh, because polyline curves carry no colours
        /// or texture coordinates.
        /// </summary>
        public bool HasColors
        {
            get { return false; }
        }

        public bool HasCoordinates
        {
            get { return false; }
        }

        public bool HasFaceNormals
        {
            get { return iwrapperWesh_0.HasFaceNormals; }
            set { iwrapperWesh_0.HasFaceNormals = value; }
        }

        public bool HasNormals
        {
            get { return iwrapperWesh_0.HasNormals; }
            set { iwrapperWesh_0.HasNormals = value; }
        }

        public bool InstanceHasImplementation
        {
            get { return iwrapperWesh_0.InstanceHasImplementation; }
        }

        public bool? IsClosed
        {
            get { return iwrapperWesh_0.IsClosed; }
        }

        public bool IsValid
        {
            get { return iwrapperWesh_0.IsValid; }
        }

        public bool? IsWelded
        {
            get { return iwrapperWesh_0.IsWelded; }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get { return iwrapperWesh_0.Normals; }
        }

        public int VertexLength
        {
            get { return iwrapperWesh_0.VertexLength; }
        }

        public void Append(IEnumerable<Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> > wesh)
        {
            iwrapperWesh_0.Append(wesh);
        }

        public void CommitPrivateVertexArray(Wb3fPoint[] vertices)
        {
            iwrapperWesh_0.CommitPrivateVertexArray(vertices);
        }

        public void Compact()
        {
            iwrapperWesh_0.Compact();
        }

        public bool SetOrComputeIsClosed(bool? whatIsKnown)
        {
            return iwrapperWesh_0.SetOrComputeIsClosed(whatIsKnown);
        }

        public bool Equals(object other, IPrecision precision)
        {
            return iwrapperWesh_0.Equals(other, precision);
        }

        public WeshFace FaceAt(int index)
        {
            return iwrapperWesh_0.FaceAt(index);
        }

        public int FacesWithNSides(int n)
        {
            return iwrapperWesh_0.FacesWithNSides(n);
        }

        public IWeshFactory<Rhino.Geometry.PolylineCurve[], Wb3fPoint> GetConstructor()
        {
            return CommonPolylinesFactory.Instance;
        }

        /// <summary>
        /// One curve is built per face, in face index order, so curve i matches face i.
        /// </summary>
        IWrapperWesh<Rhino.Geometry.PolylineCurve[], Wb3fPoint> IWrapperWesh<PolylineCurve[], Wb3fPoint>.PrepareForDocument()
        {
            polylineCurve_0 = new Rhino.Geometry.PolylineCurve[this.iwrapperWesh_0.FaceLength];
            for (var i = 0; i < this.polylineCurve_0.Length; i++)
            {
                WeshFace weshFace = this.iwrapperWesh_0.FaceAt(i);
                // The closed polyline has as many slots as the face has edge vertices, for example
                // 3 for a triangle and 4 for a quad.
                var points = new WbPolyline3fClosed( weshFace.EdgesVerticesCount );

                for (int index = 0; index < points.VertexLength; ++index)
                {
                    // Face entries are vertex indices into the inner wesh; an out-of-range index
                    // fails in VertexAt.
                    points[index] = this.iwrapperWesh_0.VertexAt((int)weshFace[index]);

                }

                // ExportClosed produces the point list for the curve; the closing is left to it
                // rather than repeating the first point here.
                Rhino.Geometry.PolylineCurve polylineCurve = new PolylineCurve( Support.ExportClosed( points ) ) ;

                polylineCurve_0[ i ] = polylineCurve;
            }

            // Returns itself, so callers can chain straight to Content.
            return (IWrapperWesh<Rhino.Geometry.PolylineCurve[], Wb3fPoint>)this;
        }

        public void ReverseFace(int i)
        {
            iwrapperWesh_0.ReverseFace(i);
        }

        /// <summary>
        /// Sends the inner wesh, not the polyline curves built by PrepareForDocument.
        /// </summary>
        public void SendToDocument(IDocument document)
        {
            iwrapperWesh_0.SendToDocument(document);
        }

        public void SetFace(int i, int A, int B, int C, int D)
        {
            iwrapperWesh_0.SetFace(i, A, B, C, D);
        }

        public void SetFace(int i, int A, int B, int C)
        {
            iwrapperWesh_0.SetFace(i, A, B, C);
        }

        public void SetFace(int i, WeshFace weshFace)
        {
            iwrapperWesh_0.SetFace(i, weshFace);
        }

        public void SetVertex(int index, Wb3fPoint location)
        {
            iwrapperWesh_0.SetVertex(index, location);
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
}
