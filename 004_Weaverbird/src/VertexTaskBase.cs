using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

internal abstract class VertexTaskBase<T, U, V> : WeaverTaskBase<T, U, V>
    where T : IVertex3fAggregate<U>
    where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public VertexTaskBase(V topology) : base(topology)
    {
    }

    internal static U GetVertex(int index, IReadOnlyVertex3fAggregate<U> vertices)
    {
        return vertices.VertexAt(index);
    }

    /// <summary>
    /// Sums neighbours over edges whose FaceCount is not 2, then adds the vertex weighted by that
    /// count and divides by 2 * count. With count 2 the result is (n1 + n2 + 2v) / 4.
    /// </summary>
    internal static U AverageNeighbours(int index, TopologyVertex vertex, PointArray<U> points, V topology)
    {
        U sum = default(U);
        int count = 0;
        for (int i = 0; i < vertex.EdgeCount; i++)
        {
            HalfEdge edge = vertex.GetEdgeAt(i, topology);
            if (edge.FaceCount != 2)
            {
                sum.Add(GetNeighbourPoint(vertex, points, i, topology));
                count++;
            }
        }
        sum.Add(topology.VertexAt(index), (float)count);
        sum.Multiply(1f / (count + count));
        return sum;
    }

    /// <summary>
    /// With points null, the neighbour is read from the topology through edge.MeasureLength instead of
    /// the precomputed array.
    /// </summary>
    internal static U GetNeighbourPoint(TopologyVertex vertex, PointArray<U> points, int index, V topology)
    {
        U point;
        if (points != null)
        {
            point = points[vertex.GetEdgeIndex(index, topology)];
        }
        else
        {
            HalfEdge edge = topology.GetEdge(vertex.GetEdgeIndex(index, topology));
            point = edge.MeasureLength<IReadOnlyVertex3fAggregate<U>, U>(topology);
        }
        return point;
    }
}
