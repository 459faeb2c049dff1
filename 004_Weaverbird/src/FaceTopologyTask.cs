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
        // Must match the number of Fill writes, two per face corner.
        get { return 2 * this.topology.FaceEdgesIndexCount; }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceCount = this.topology.FaceCount;
        // Fill advances vertexIndex by ref. The count starts at 0, not at Progress.
        int vertexIndex = 0;
        for (int faceIndex = 0; faceIndex < faceCount; faceIndex++)
        {
            TopologyFace face = this.topology.GetFace(faceIndex);
            // previous starts at the last corner, so each face's corner pairs wrap around.
            int previous = face.Int32_1 - 1;
            int count = face.Int32_1;
            for (int current = 0; current < count; current++)
            {
                int currentEdge = face.method_1(current, this.topology);
                int previousEdge = face.method_1(previous, this.topology);

                int currentSide = face.method_3(current, this.topology);
                int previousSide = face.method_3(previous, this.topology);

                new TopologyEdge(faceIndex, previous, previousEdge,
                    TopologyEdge.smethod_22(previousEdge, previousSide),
                    TopologyEdge.smethod_23(previousEdge, previousSide)).Fill<T, U>(this.output, ref vertexIndex, this.topology);

                new TopologyEdge(faceIndex, current, currentEdge,
                    TopologyEdge.smethod_22(currentEdge, currentSide),
                    TopologyEdge.smethod_23(currentEdge, currentSide)).Fill<T, U>(this.output, ref vertexIndex, this.topology);

                previous = current;
            }
        }
    }
}
