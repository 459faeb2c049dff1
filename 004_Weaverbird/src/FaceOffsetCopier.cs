using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes;

internal sealed class FaceOffsetCopier<T, U, V> : WeaverTaskBase<T, U, V>
    where T : IWesh<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    //It can be necessary in some algorithms to add some edges in each face
    //we use this variable for that.
    private int offset;

    public FaceOffsetCopier(V topology)
        : this(topology, 0)
    {
    }

    public FaceOffsetCopier(V topology, int offset)
        : base(topology)
    {
        this.offset = offset;
    }

    public override int StorageSize
    {
        // Two vertices per face corner, plus offset. This equals the write count only when
        // FaceEdgesIndexCount is the sum of Int32_1 over all faces; for example, 5 quads give 20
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
            int previous = face.Int32_1 - 1;
            int count = face.Int32_1;

            for (int current = 0; current < count; current++)
            {
                int currentEdge = face.method_1(current, this.topology);
                int previousEdge = face.method_1(previous, this.topology);

                int currentSide = face.method_3(current, this.topology);
                int previousSide = face.method_3(previous, this.topology);

                // Debug-only checks that smethod_23 maps each edge and side back to its corner
                // index.
                System.Diagnostics.Debug.Assert(TopologyEdge.smethod_23(previousEdge, previousSide) == previous);
                System.Diagnostics.Debug.Assert(TopologyEdge.smethod_23(currentEdge, currentSide) == current);

                TopologyEdge previousTopologyEdge = new TopologyEdge(faceIndex, previous, previousEdge,
                    TopologyEdge.smethod_22(previousEdge, previousSide), TopologyEdge.smethod_23(previousEdge, previousSide));

                TopologyEdge currentTopologyEdge = new TopologyEdge(faceIndex, current, currentEdge,
                    TopologyEdge.smethod_22(currentEdge, currentSide), TopologyEdge.smethod_23(currentEdge, currentSide));

                this.output.SetVertex(vertexIndex++, previousTopologyEdge.LeftPoint(this.topology));
                this.output.SetVertex(vertexIndex++, currentTopologyEdge.LeftPoint(this.topology));

                previous = current;
            }
        }
    }
}
