/*
 * Presents a Turtle mesh, held through the type parameter, as a read-only wesh of single-precision
 * points without copying it up front. Vertex counts, vertices and faces are read from the wrapped
 * mesh on each call and converted as they are returned. Normals, validity and closedness are
 * worked out by shared static helpers that receive this adapter. Normals and validity are cached
 * in null-initialised fields, so each is computed at most once. Nothing here writes back to the
 * wrapped mesh.
 */
using System;
using Turtle;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Storage;

namespace Weaverbird.TurtleSupport
{
    internal class TurtleWeshAdapter<TT> : IReadOnlyWesh<Wb3fPoint> where TT : ITurtleMesh
    {
        /// <summary>
        /// The wrapped mesh. Every vertex and face query is forwarded to it, so later changes show
        /// up in reads but not in normals or validity already computed.
        /// </summary>
        internal TT _mesh;
        /// <summary>
        /// Both normal arrays are filled by the same call, and both normal getters test only _vn to
        /// decide whether that call is still needed.
        /// </summary>
        private IPointArrayBase<Wb3fPoint> _vn;
        private IPointArrayBase<Wb3fPoint> _fn;
        /// <summary>
        /// Stays null until SetOrComputeIsClosed stores a value; IsClosed reports it as is.
        /// </summary>
        private bool? _closed;
        private bool? _isValid;

        public TurtleWeshAdapter(TT mesh)
        {
            if (mesh == null)
            {
                throw new System.ArgumentNullException("mesh");
            }
            _mesh = mesh;
        }

        public IVertex3fAggregate<Wb3fPoint> FaceNormals
        {
            get
            {
                // The first access to either normal property computes both arrays at once, so
                // later reads of either come from the cache.
                if (_vn == null) { WbStatic.ComputeNormals(this, out _vn, out _fn); }
                return _fn as IVertex3fAggregate<Wb3fPoint>;
            }
        }

        /// <summary>
        /// No colours or texture coordinates are offered, while both kinds of normals are reported
        /// available because they are derived on demand.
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
            get { return true; }
        }

        public bool HasNormals
        {
            get { return true; }
        }

        public bool InstanceHasImplementation
        {
            get { return true; }
        }

        public bool SetOrComputeIsClosed(bool? whatIsKnown)
        {
            // With no known answer the value is computed, and only a valid and closed mesh counts
            // as closed. A given answer is stored unchecked. Either way the result is kept for
            // IsClosed.
            if (!whatIsKnown.HasValue)
            {
                _closed = WbStatic.IsValidAndClosed(this);
            }
            else
            {
                _closed = whatIsKnown;
            }
            return _closed.Value;
        }

        public bool? IsClosed
        {
            get { return _closed; }
        }

        public IVertex3fAggregate<Wb3fPoint> Normals
        {
            get
            {
                if (_vn == null) { WbStatic.ComputeNormals(this, out _vn, out _fn); }
                return _vn as IVertex3fAggregate<Wb3fPoint>;
            }
        }

        public Wb3fPoint[] UncoverPrivateVertexArray()
        {
            // Builds a new array of converted vertices on each call, so editing the returned array
            // does not change the wrapped mesh.
            var toReturn = new Wb3fPoint[VertexLength];
            for (var i = 0; i < VertexLength; i++)
            {
                toReturn[i] = VertexAt(i);
            }
            return toReturn;
        }

        public bool? IsWelded
        {
            get { return false; }
        }

        public int VertexLength
        {
            get { return _mesh.VertexCount; }
        }

        public Wb3fPoint VertexAt(int index)
        {
            var tv = _mesh.VertexAt(index);
            // Each coordinate is cast to float, so values with more precision than a single float
            // are rounded.
            return new Wb3fPoint((float)tv.X, (float)tv.Y, (float)tv.Z);
        }

        public int FaceLength
        {
            get { return _mesh.FaceCount; }
        }

        public WeshFacesNgons FaceSupport
        {
            get { return WeshFacesNgons.NgonAnyType; }
        }

        public WeshFace FaceAt(int index)
        {
            var tf = _mesh.FaceAt(index);
            // Capacity is the face's corner count and corner indices are copied in order, so a
            // quad becomes a four-index face.
            var toReturn = new WeshFace(tf.EdgesVerticesCount);
            for (var i = 0; i < tf.EdgesVerticesCount; i++)
            {
                toReturn.Add(tf[i]);
            }
            return toReturn;
        }

        public int FacesWithNSides(int n)
        {
            return WbStatic.CountFacesWithNSides(this, n);
        }

        public void SendToDocument(IDocument document)
        {
            document.Add(this);
        }

        public bool IsValid
        {
            get
            {
                // Validity is checked once and cached; the wrapped mesh is not examined again
                // afterwards.
                if (_isValid == null)
                {
                    _isValid = IEquatableWeshBase.IsValidImplementation(this);
                }
                return _isValid.Value;
            }
        }

        public bool Equals(object other, Numbers.IPrecision precision)
        {
            var wesh = other as IReadOnlyWesh<Wb3fPoint>;
            // Anything that is not a read-only wesh of the same point type is unequal, and no
            // comparison is made.
            if (wesh == null)
            {
                return false;
            }
            return IEquatableWeshBase.ValueEquals(this, other, precision);
        }
    }
}
