using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes;

internal sealed class FaceTopologyTask<T, U, V> : WeaverTaskBase<T, U, V>
    where T : IWesh<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public FaceTopologyTask(V topology):base(topology)
    {
    }

    public override int StorageSize
    {
        // Must match the number of Fill writes, one per face corner.
        get { return this.topology.FaceEdgesIndexCount; }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceCount = this.topology.FaceCount;
        // Fill advances vertexIndex by ref. The count starts at Progress.
        int vertexIndex = this.Progress;
        for (int faceIndex = 0; faceIndex < faceCount; faceIndex++)
        {
            TopologyFace face = this.topology.GetFace(faceIndex);
            int count = face.EdgeRevLength;
            for (int current = 0; current < count; current++)
            {
                int currentEdge = face.GetEdgeRevIndex(current, this.topology);

                int currentSide = face.GetRevisionValue(current, this.topology);

                // One corner triangle per side, at the corner the side starts from; the side
                // before it is looked up by Fill.
                new TopologyEdge(faceIndex, current, currentEdge,
                    TopologyEdge.HalfEdgeAlong(currentEdge, currentSide),
                    TopologyEdge.HalfEdgeAgainst(currentEdge, currentSide)).Fill<T, U>(this.output, ref vertexIndex, this.topology);
            }
        }
    }
}
