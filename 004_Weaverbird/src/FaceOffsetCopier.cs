using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes;

/// <summary>
/// Writes two points per face corner, the left points of the side before the corner and of the
/// side after it. Nothing calls it.
/// </summary>
internal sealed class FaceSidePointCopier<T, U, V> : WeaverTaskBase<T, U, V>
    where T : IWesh<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    //It can be necessary in some algorithms to add some edges in each face
    //we use this variable for that.
    private int offset;

    public FaceSidePointCopier(V topology)
        : this(topology, 0)
    {
    }

    public FaceSidePointCopier(V topology, int offset)
        : base(topology)
    {
        this.offset = offset;
    }

    public override int StorageSize
    {
        // Two vertices per face corner, plus offset. This equals the write count only when
        // FaceEdgesIndexCount is the sum of EdgeRevLength over all faces; for example, 5 quads give 20
        // corners and 40 slots plus offset.
        get { return 2 * this.topology.FaceEdgesIndexCount + offset; }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceCount = this.topology.FaceCount;
        // Writes from index 0, not from Progress.
        int vertexIndex = 0;

        for (int faceIndex = 0; faceIndex < faceCount; faceIndex++)
        {
            TopologyFace face = this.topology.GetFace(faceIndex);

            // previous starts at the last corner, so the first pair wraps around. For size 4 the
            // pairs are (3,0), (0,1), (1,2) and (2,3).
            int previous = face.EdgeRevLength - 1;
            int count = face.EdgeRevLength;

            for (int current = 0; current < count; current++)
            {
                int currentEdge = face.GetEdgeRevIndex(current, this.topology);
                int previousEdge = face.GetEdgeRevIndex(previous, this.topology);

                int currentSide = face.GetRevisionValue(current, this.topology);
                int previousSide = face.GetRevisionValue(previous, this.topology);

                // Debug-only checks that HalfEdgeAgainst maps each edge and side back to its corner
                // index.
                System.Diagnostics.Debug.Assert(TopologyEdge.HalfEdgeAgainst(previousEdge, previousSide) == previous);
                System.Diagnostics.Debug.Assert(TopologyEdge.HalfEdgeAgainst(currentEdge, currentSide) == current);

                TopologyEdge previousTopologyEdge = new TopologyEdge(faceIndex, previous, previousEdge,
                    TopologyEdge.HalfEdgeAlong(previousEdge, previousSide), TopologyEdge.HalfEdgeAgainst(previousEdge, previousSide));

                TopologyEdge currentTopologyEdge = new TopologyEdge(faceIndex, current, currentEdge,
                    TopologyEdge.HalfEdgeAlong(currentEdge, currentSide), TopologyEdge.HalfEdgeAgainst(currentEdge, currentSide));

                this.output.SetVertex(vertexIndex++, previousTopologyEdge.LeftPoint(this.topology));
                this.output.SetVertex(vertexIndex++, currentTopologyEdge.LeftPoint(this.topology));

                previous = current;
            }
        }
    }
}
