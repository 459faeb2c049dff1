/*
 * Describes one mesh vertex as two slices of a topology's flat index lists: edgeStart/edgeCount
 * into the vertex-edge list and vertexStart/vertexCount into the vertex-vertex list. Lookups add a
 * relative index to a start and resolve it through IWeshTopology, optionally going on to the edge
 * or the mesh vertex. Equality, hashing and printing all use the four integers.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using System.Text;

internal struct TopologyVertex : IValidable, System.IEquatable<TopologyVertex> {
    private int edgeStart;
    private int edgeCount;
    private int vertexStart;
    private int vertexCount;
    public TopologyVertex(int edgeStart, int edgeCount, int vertexStart, int vertexCount) {
        this.edgeStart = edgeStart;
        this.edgeCount = edgeCount;
        this.vertexStart = vertexStart;
        this.vertexCount = vertexCount;
    }

    public int EdgeCount {
        get {
            return this.edgeCount;
        }
        internal set {
            this.edgeCount = value;
        }
    }

    /// <summary>
    /// Both counts must be positive and both starts non-negative, so default(TopologyVertex) with
    /// all zeros is invalid.
    /// </summary>
    public bool IsValid {
        get {
            return this.edgeCount > 0 && this.edgeStart > -1 && this.vertexCount > 0 && this.vertexStart > -1;
        }
    }

    public int VertexCount {
        get {
            return this.vertexCount;
        }
        internal set {
            this.vertexCount = value;
        }
    }

    internal int EdgeStart {
        get {
            return this.edgeStart;
        }
        set {
            this.edgeStart = value;
        }
    }

    internal int VertexStart {
        get {
            return this.vertexStart;
        }
        set {
            this.vertexStart = value;
        }
    }

    public static bool operator ==(TopologyVertex first, TopologyVertex second) {
        return first.Equals(second);
    }

    public static bool operator !=(TopologyVertex first, TopologyVertex second) {
        return !first.Equals(second);
    }

    public HalfEdge GetEdgeAt(int index, IWeshTopology topology) {
        return topology.GetEdge(this.GetEdgeIndex(index, topology));
    }

    /// <summary>
    /// index is relative to the slice, e.g. edgeStart 10 and index 2 read entry 12. It is not
    /// checked against edgeCount.
    /// </summary>
    public int GetEdgeIndex(int index, IWeshTopology topology) {
        return topology.GetVertexEdgeIndex(this.edgeStart + index);
    }

    public bool Equals(TopologyVertex other) {
        return this.vertexStart == other.vertexStart && this.vertexCount == other.vertexCount && this.edgeStart == other.edgeStart && this.edgeCount == other.edgeCount;
    }

    public override bool Equals(object obj) {
        return obj is TopologyVertex && this.Equals((TopologyVertex)obj);
    }

    /// <summary>
    /// The first entry of the vertex slice is resolved through the topology, then that position is
    /// read from the mesh.
    /// </summary>
    public T GetVertexAt<T, U>(U topology, IReadOnlyWesh<T> wesh) where T : struct, ICalculable<T>, IPrecisionEquatable<T> where U : IWeshTopology {
        return wesh.VertexAt(this.GetVertexIndex<U>(topology));
    }

    public int GetVertexIndex<T>(T topology) where T : IWeshTopology {
        return this.GetVertexIndexAt<T>(0, topology);
    }

    /// <summary>
    /// Equal values give equal hashes through XOR, though values that only swap fields, such as
    /// edgeStart and edgeCount, collide.
    /// </summary>
    public override int GetHashCode() {
        return this.vertexStart.GetHashCode() ^ this.vertexCount.GetHashCode() ^ this.edgeStart.GetHashCode() ^ this.edgeCount.GetHashCode();
    }

    /// <summary>
    /// The output lists absolute positions, e.g. edgeStart 4 count 3 and vertexStart 9 count 2 give
    /// "vei[E]={4,5,6}; vindx[V]={9,10}". The vertex part's closing brace comes from the final
    /// Append, so it is added even after "V=Invalid".
    /// </summary>
    public override string ToString() {
        if (this == default(TopologyVertex)) {
            return "Invalid";
        }
        StringBuilder stringBuilder = new StringBuilder(20);
        if (this.edgeCount >= 1 && this.edgeStart >= 0) {
            stringBuilder.Append("vei[E]={").Append(this.edgeStart);
            for (int i = 1; i < this.EdgeCount; i++) {
                stringBuilder.Append(",").Append(this.edgeStart + i);
            }
            stringBuilder.Append("}");
        } else {
            stringBuilder.Append("E=Invalid");
        }
        if (this.vertexCount >= 1 && this.vertexStart >= 0) {
            stringBuilder.Append("; vindx[V]={").Append(this.vertexStart);
            for (int j = 1; j < this.VertexCount; j++) {
                stringBuilder.Append(",").Append(this.vertexStart + j);
            }
        } else {
            stringBuilder.Append("; V=Invalid");
        }
        return stringBuilder.Append("}").ToString();
    }

    public int GetVertexIndexAt<T>(int index, T topology) where T : IWeshTopology {
        return topology.GetVertexVertexIndex(this.vertexStart + index);
    }
}
