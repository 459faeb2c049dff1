using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

internal partial class BlendedVertexOperation<T, U, V>
{
    /// <summary>
    /// Moves the vertex toward the average of its neighbours: complement * vertex + weight *
    /// average. A vertex without edges keeps its place.
    /// </summary>
    protected void BlendVertex(TopologyVertex vertex, int index)
    {
        U point = topology.VertexAt(index);
        int valence = vertex.EdgeCount;
        if (valence > 0)
        {
            U sum = default(U);
            for (int i = 0; i < valence; i++)
            {
                sum.Add(topology.VertexAt(vertex.GetEdgeAt(i, topology).GetOppositeVertex(index)));
            }
            point.Multiply(_complementWeight);
            point.Add(sum, _weight * blendSettings[valence]);
        }
        output.SetVertex(Progress + index, point);
    }
}
