using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;
using Weaverbird.Storage;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// Base of every wesh: keeps the closed and welded states (null while unknown) and gives value
    /// equality and validation over the Wb3fPoint view of the mesh.
    /// </summary>
    public abstract class IEquatableWeshBase
    {
        protected bool? _isClosed;
        protected bool? _isWelded;

        public virtual bool? IsClosed
        {
            get { return _isClosed; }
        }

        public bool? IsWelded
        {
            get { return _isWelded; }
        }

        /// <summary>
        /// A given value is stored; null computes the state once from a welded topology and keeps
        /// it.
        /// </summary>
        public bool SetOrComputeIsClosed(bool? isClosed)
        {
            if (isClosed.HasValue)
            {
                _isClosed = isClosed;
            }
            else if (!_isClosed.HasValue)
            {
                _isClosed = TopologyBuilder.Build<Wb3fPoint>((IReadOnlyWesh<Wb3fPoint>)this, true).SetOrComputeIsClosed(null);
            }
            return _isClosed.Value;
        }

        public void SendToDocument(IDocument document)
        {
            document.Add((IGeometry)this);
        }

        public bool Equals(object other, IPrecision precision)
        {
            return ValueEquals(this as IReadOnlyWesh<Wb3fPoint>, other, precision);
        }

        /// <summary>
        /// Same vertex count with each vertex equal within the precision, and the same faces.
        /// </summary>
        public static bool ValueEquals(IReadOnlyWesh<Wb3fPoint> wesh, object other, IPrecision precision)
        {
            IReadOnlyWesh<Wb3fPoint> otherWesh = other as IReadOnlyWesh<Wb3fPoint>;
            if (wesh == null || otherWesh == null)
                return false;
            if (ReferenceEquals(wesh, otherWesh))
                return true;
            if (wesh.VertexLength != otherWesh.VertexLength || wesh.FaceLength != otherWesh.FaceLength)
                return false;
            for (int i = 0; i < wesh.VertexLength; i++)
            {
                if (!wesh.VertexAt(i).Equals(otherWesh.VertexAt(i), precision))
                    return false;
            }
            for (int i = 0; i < wesh.FaceLength; i++)
            {
                if (wesh.FaceAt(i) != otherWesh.FaceAt(i))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Every face has at least three distinct indices, all within the vertex range, and every
        /// vertex is valid.
        /// </summary>
        public static bool IsValidImplementation(IReadOnlyWesh<Wb3fPoint> wesh)
        {
            if (wesh == null)
                return false;
            int vertexLength = wesh.VertexLength;
            for (int i = 0; i < vertexLength; i++)
            {
                if (!wesh.VertexAt(i).IsValid)
                    return false;
            }
            for (int i = 0; i < wesh.FaceLength; i++)
            {
                WeshFace face = wesh.FaceAt(i);
                int count = face.EdgesVerticesCount;
                if (count < 3)
                    return false;
                int distinct = 0;
                for (int j = 0; j < count; j++)
                {
                    int index = face[j];
                    if (index < 0 || index >= vertexLength)
                        return false;
                    bool seen = false;
                    for (int k = 0; k < j && !seen; k++)
                        seen = face[k] == index;
                    if (!seen)
                        distinct++;
                }
                if (distinct < 3)
                    return false;
            }
            return true;
        }
    }
}
