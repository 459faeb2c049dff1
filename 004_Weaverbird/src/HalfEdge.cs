/*
 * Represents a mesh edge as two vertex indices plus a contiguous run in the topology's edge-face
 * index list, given by a start and a count. Face lookups add a position to that start and ask the
 * topology for the face index stored at that entry, so the run must hold FaceCount entries.
 * Equality, hashing and validity are computed from these four integers alone. The default all-zero
 * value counts as invalid.
 */
#region using

using System;
using System.Text;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

#endregion

internal struct HalfEdge : IValidable, IEquatable<HalfEdge>
{
    private int _efIndex;
    private int _efSize;
    private int _v1;
    private int _v2;

    /// <summary>
    /// The first vertex argument becomes VertexA and the second becomes VertexB, while efStart and
    /// efSize name the run in the edge-face list.
    /// </summary>
    public HalfEdge(int v0, int v1, int efStart, int efSize)
    {
        _v1 = v0;
        _v2 = v1;
        _efIndex = efStart;
        _efSize = efSize;
    }

    public int FaceCount
    {
        get { return _efSize; }
        internal set { _efSize = value; }
    }

    public int FirstFace
    {
        get { return _efIndex; }
        internal set { _efIndex = value; }
    }

    internal bool HasTwoFaces
    {
        get { return _efSize == 2; }
    }

    internal bool HasSingleFace
    {
        get { return _efSize == 1; }
    }

    internal bool HasManyFaces
    {
        get { return _efSize > 2; }
    }

    public bool IsValid
    {
        // Requires distinct, non-negative endpoints, a non-negative run start and at least one
        // face; the default value fails because both of its endpoints are zero.
        get { return (VertexA != VertexB) && (VertexA > -1) && (VertexB > -1) && (_efIndex > -1) && (_efSize > 0); }
    }

    public int VertexA
    {
        get { return _v1; }
        internal set { _v1 = value; }
    }

    public int VertexB
    {
        get { return _v2; }
        internal set { _v2 = value; }
    }

    public static bool operator ==(HalfEdge f1, HalfEdge f2)
    {
        return f1.Equals(f2);
    }

    public static bool operator !=(HalfEdge f1, HalfEdge f2)
    {
        return !f1.Equals(f2);
    }

    public override bool Equals(object obj)
    {
        return (obj is HalfEdge) && Equals((HalfEdge) obj);
    }

    public bool Equals(HalfEdge other)
    {
        // Endpoints are compared in order, so the same two vertices stored as A→B and as B→A are
        // unequal.
        return (VertexA == other.VertexA) && (VertexB == other.VertexB) && (_efIndex == other._efIndex) && (_efSize == other._efSize);
    }

    /// <returns>The topology face at the given position.</returns>
    public TopologyFace GetAdjacentFace(int position, IWeshTopology topology)
    {
        return topology.GetFace(GetAdjacentFaceIndex(position, topology));
    }

    /// <returns>The face index at the given position.</returns>
    public int GetAdjacentFaceIndex(int position, IWeshTopology topology)
    {
        // Position is an offset into this edge's run and is expected to lie between 0 and
        // FaceCount - 1; for a run starting at 5, position 1 reads entry 6. No range check is made
        // here.
        return topology.GetEdgeFaceIndex(_efIndex + position);
    }

    public override int GetHashCode()
    {
        // XOR is symmetric in the endpoints, so reversed edges with the same run share a hash even
        // though Equals tells them apart.
        return (_v1 ^ _v2 ^ _efIndex ^ _efSize);
    }

    /// <param name="vertexAggregate">The vertices the edge indices refer to.</param>
    /// <returns>The midpoint of the edge, where its callers place edge points and labels.</returns>
    public U MeasureLength<T, U>(T vertexAggregate)
        where T : IReadOnlyVertex3fAggregate<U>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    {
        // Averages the two endpoint vertices instead of measuring the distance between them.
        return NumberUtil.Average<U>(vertexAggregate.VertexAt(_v1), vertexAggregate.VertexAt(_v2));
    }

    public int GetVertex(int position)
    {
        // Any position other than 0, including a negative one, yields VertexB.
        if (position == 0)
        {
            return _v1;
        }
        return _v2;
    }

    public int GetOppositeVertex(int v)
    {
        if (v == _v1)
        {
            return _v2;
        }
        if (v == _v2)
        {
            return _v1;
        }
        // Throws when v is neither endpoint.
        throw Weaverbird.Experience.Exceptions.WbProcessingException.MakeOne("Vertex is not to find");
    }

    /// <summary>
    /// Build a string that contains the face indices and vertex positions. 
    /// </summary>
    /// <returns>
    /// A debug output.
    /// </returns>
    public override string ToString()
    {
        // The all-zero default is reported as "Invalid" before any field is printed.
        if (this == default(HalfEdge)) return "Invalid";

        var b = new StringBuilder(20);
        b.Append("V=[").Append(_v1).Append(", ").Append(_v2).Append("]");

        if (_efSize < 1)
        {
            b.Append("; F=Invalid");
        }
        else
        {
            b.Append("; efindices[F]=").Append(_efIndex);
            // Prints the run's entry indices, not the face indices stored there: a start of 5 with
            // three faces gives 5,6,7.
            for (int i = 1; i < _efSize; i++)
            {
                b.Append(",").Append(_efIndex + i);
            }
        }

        return b.ToString();
    }

    /// <returns>Previous position in the face.</returns>
    public static int WrapFaceOffset(int position, TopologyFace topologyFace)
    {
        // Adding the length before the modulo keeps the result non-negative when position is 0:
        // with four entries, position 0 gives 3 and position 2 gives 1.
        return (position + topologyFace.EdgeRevLength - 1)%topologyFace.EdgeRevLength;
    }
}
