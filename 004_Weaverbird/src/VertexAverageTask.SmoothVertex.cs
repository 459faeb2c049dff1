using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

internal partial class VertexAverageTask<T, U, V>
{
    /// <summary>
    /// Loop's vertex rule: (1 - n * w) * vertex + w * sum of the n neighbours, with w read from
    /// the number provider at the valence n.
    /// </summary>
    protected void SmoothVertex(TopologyVertex vertex, int index)
    {
        U point = this.topology.VertexAt(index);
        int valence = vertex.EdgeCount;
        if (valence > 0)
        {
            float weight = this.numberProvider[valence];
            point.Multiply(1f - valence * weight);
            for (int i = 0; i < valence; i++)
            {
                point.Add(this.topology.VertexAt(vertex.GetEdgeAt(i, this.topology).GetOppositeVertex(index)), weight);
            }
        }
        this.output.SetVertex(this.Progress + index, point);
    }
}
