/*
 * Builds geometry in an inner wesh and, on request, exports each face as a closed Rhino
 * PolylineCurve. Almost every member forwards to innerWesh, created by WbStatic.CreateWesh. The
 * only state of the wrapper's own is preparedCurves, which PrepareForDocument fills and Content
 * returns. Content throws until PrepareForDocument has run, and the curves are a snapshot: later
 * SetVertex or SetFace calls show up only after another PrepareForDocument.
 */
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
        /// Null until PrepareForDocument runs; replaced with a new array on each later call.
        /// </summary>
        private Rhino.Geometry.PolylineCurve[] preparedCurves;
        private IWrapperWesh<Wesh, Wb3fPoint> innerWesh;

        public RhinoPolylineCurveArrayWrapper(int faceLength, int vertexLength, bool hasTextureCoords)
        {
            // Capacities come from the arguments; hasTextureCoords is the only flag taken from the
            // caller, and the other two are fixed to false.
            innerWesh = WbStatic.CreateWesh(faceLength, vertexLength, false, hasTextureCoords, false);
        }

        public IWesh<WbDeepRgbColor> ColorsWesh
        {
            get { return innerWesh.ColorsWesh; }
        }

        public Rhino.Geometry.PolylineCurve[] Content
        {
            get
            {
                // Guards against reading curves before PrepareForDocument has built them.
                if (preparedCurves == null)
                {
                    throw new ApplicationException("PrepareForDocument must be called prior to retrieving content");
                }
                return preparedCurves;
            }
        }

        public IWesh<Wb2fPoint> CoordinatesWesh
        {
            get { return innerWesh.CoordinatesWesh; }
        }

        public int FaceLength
        {
            get { return innerWesh.FaceLength; }
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get { return innerWesh.FaceNormals; }
        }

        public WeshFacesNgons FaceSupport
        {
            get { return innerWesh.FaceSupport; }
        }

        /// <summary>
        /// Reports false regardless of the inner wesh, although ColorsWesh and CoordinatesWesh
        /// still forward to it.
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
            get { return innerWesh.HasFaceNormals; }
            set { innerWesh.HasFaceNormals = value; }
        }

        public bool HasNormals
        {
            get { return innerWesh.HasNormals; }
            set { innerWesh.HasNormals = value; }
        }

        public bool InstanceHasImplementation
        {
            get { return innerWesh.InstanceHasImplementation; }
        }

        public bool? IsClosed
        {
            get { return innerWesh.IsClosed; }
        }

        public bool IsValid
        {
            get { return innerWesh.IsValid; }
        }

        public bool? IsWelded
        {
            get { return innerWesh.IsWelded; }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get { return innerWesh.Normals; }
        }

        public int VertexLength
        {
            get { return innerWesh.VertexLength; }
        }

        public void Append(IEnumerable<Weaverbird.Geometry.IWeshes.IReadOnlyWesh<Weaverbird.Geometry.IPoints.Wb3fPoint> > wesh)
        {
            innerWesh.Append(wesh);
        }

        public void CommitPrivateVertexArray(Wb3fPoint[] vertices)
        {
            innerWesh.CommitPrivateVertexArray(vertices);
        }

        public void Compact()
        {
            innerWesh.Compact();
        }

        public bool SetOrComputeIsClosed(bool? whatIsKnown)
        {
            return innerWesh.SetOrComputeIsClosed(whatIsKnown);
        }

        public bool Equals(object other, IPrecision precision)
        {
            return innerWesh.Equals(other, precision);
        }

        public WeshFace FaceAt(int index)
        {
            return innerWesh.FaceAt(index);
        }

        public int FacesWithNSides(int n)
        {
            return innerWesh.FacesWithNSides(n);
        }

        /// <summary>
        /// Returns the shared polyline factory instance rather than a new object.
        /// </summary>
        public IWeshFactory<Rhino.Geometry.PolylineCurve[], Wb3fPoint> GetConstructor()
        {
            return CommonPolylinesFactory.Instance;
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IWrapperWesh
        /// reference.
        /// </summary>
        IWrapperWesh<Rhino.Geometry.PolylineCurve[], Wb3fPoint> IWrapperWesh<PolylineCurve[], Wb3fPoint>.PrepareForDocument()
        {
            // One curve per face, sized to the face count at the moment of the call.
            preparedCurves = new Rhino.Geometry.PolylineCurve[this.innerWesh.FaceLength];
            for (var i = 0; i < this.preparedCurves.Length; i++)
            {
                WeshFace weshFace = this.innerWesh.FaceAt(i);
                // The closed polyline gets one vertex per face corner: a triangle gives 3, a quad
                // gives 4.
                var points = new WbPolyline3fClosed( weshFace.EdgesVerticesCount );

                for (int index = 0; index < points.VertexLength; ++index)
                {
                    // Face entries are vertex indices, cast to int and resolved against the inner
                    // wesh's vertex array.
                    points[index] = this.innerWesh.VertexAt((int)weshFace[index]);

                }

                // Support.ExportClosed converts the closed polyline into the point list that the
                // PolylineCurve constructor takes.
                Rhino.Geometry.PolylineCurve polylineCurve = new PolylineCurve( Support.ExportClosed( points ) ) ;

                preparedCurves[ i ] = polylineCurve;
            }

            // Returns this wrapper so a caller can read Content directly after preparing.
            return (IWrapperWesh<Rhino.Geometry.PolylineCurve[], Wb3fPoint>)this;
        }

        public void ReverseFace(int i)
        {
            innerWesh.ReverseFace(i);
        }

        /// <summary>
        /// Sends the inner wesh, not preparedCurves, to the document.
        /// </summary>
        public void SendToDocument(IDocument document)
        {
            innerWesh.SendToDocument(document);
        }

        public void SetFace(int i, int A, int B, int C, int D)
        {
            innerWesh.SetFace(i, A, B, C, D);
        }

        public void SetFace(int i, int A, int B, int C)
        {
            innerWesh.SetFace(i, A, B, C);
        }

        public void SetFace(int i, WeshFace weshFace)
        {
            innerWesh.SetFace(i, weshFace);
        }

        public void SetVertex(int index, Wb3fPoint location)
        {
            innerWesh.SetVertex(index, location);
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
}
