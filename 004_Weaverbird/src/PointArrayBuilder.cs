using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Writes two points on each edge, moved from its ends toward each other by the distance of the
/// edge: slot edge * 2 holds the point near VertexB and slot edge * 2 + 1 the point near VertexA.
/// A face side with direction flag d therefore finds the point near its end at edge * 2 + d.
/// </summary>
internal sealed class PointArrayBuilder<T, U, V> : VertexTaskBase<T, U, V>
    where T : IVertex3fAggregate<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    private Interpolator algorithm;
    private INumberProvider distance;

    public PointArrayBuilder(V topology, Interpolator algorithm, INumberProvider distance)
        : base(topology)
    {
        this.algorithm = algorithm;
        this.distance = distance;
    }

    public override int StorageSize
    {
        get { return 2 * this.topology.EdgeCount; }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        for (int i = 0; i < this.topology.EdgeCount; i++)
        {
            HalfEdge edge = this.topology.GetEdge(i);
            U nearEnd;
            U nearStart;
            this.algorithm.Interpolate<U>(this.topology.VertexAt(edge.VertexA), this.topology.VertexAt(edge.VertexB), this.distance[i], out nearEnd, out nearStart);
            this.output.SetVertex(this.Progress + 2 * i, nearEnd);
            this.output.SetVertex(this.Progress + 2 * i + 1, nearStart);
        }
    }
}
