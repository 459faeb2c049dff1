using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

internal partial class CreaseVertexTask<T, U, V>
{
    /// <summary>
    /// A crease vertex follows its naked edges only: 3/4 of itself and 1/8 of each naked
    /// neighbour.
    /// </summary>
    private void SmoothCreaseVertex(TopologyVertex vertex, int index)
    {
        this.output.SetVertex(this.Progress + index, VertexTaskBase<T, U, V>.AverageNeighbours(index, vertex, null, this.topology));
    }
}
