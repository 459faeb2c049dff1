/*
 * Writes one point per topology edge: the value that MeasureLength returns for that edge. Points
 * land in output slots Progress through Progress + EdgeCount − 1 in edge index order, so
 * StorageSize reports EdgeCount to reserve exactly that block.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class PointCopyTask<T, U, V> : VertexTaskBase<T, U, V> where T : IVertex3fAggregate<U> where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public PointCopyTask(V topology) : base(topology)
    {
    }

    public override int StorageSize
    {
        get
        {
            return this.topology.EdgeCount;
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int num = this.topology.EdgeCount;
        int offset = base.Progress;
        for (int i = 0; i < num; i++)
        {
            HalfEdge edge = this.topology.GetEdge(i);
            this.output.SetVertex(offset + i, edge.MeasureLength<IReadOnlyVertex3fAggregate<U>, U>(this.topology));
        }
    }
}
