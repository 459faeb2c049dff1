namespace Weaverbird.Geometry.IPointMakers
{
    using Weaverbird.Geometry.IPoints;
    using Weaverbird.Geometry.IWeshes.Topology;
    using Weaverbird.Numbers;

    internal partial class WeightedNeighbourhoodClosed<T, U, V>
    {
        /// <summary>
        /// The Laplacian step of the HC scheme. targets receives the average of each vertex's
        /// neighbours; sources receives how far that average moved from the blend of the original
        /// position (weight alpha) and the current one (weight 1 - alpha).
        /// </summary>
        protected void ApplyAlpha(out U[] sources, out U[] targets)
        {
            int count = ((IWeshTopology) this.topology).VertexLength;
            sources = new U[count];
            targets = new U[count];
            for (int i = 0; i < count; i++)
            {
                TopologyVertex vertex = this.topology.GetVertex(i);
                U current = this.topology.VertexAt(i);
                U average = current;
                if (vertex.EdgeCount > 0)
                {
                    average = default(U);
                    for (int j = 0; j < vertex.EdgeCount; j++)
                    {
                        average.Add(this.topology.VertexAt(vertex.GetEdgeAt(j, this.topology).GetOppositeVertex(i)));
                    }
                    average.Multiply(this._lookup[vertex.EdgeCount]);
                }
                targets[i] = average;
                U anchor = this._originals[i];
                anchor.Multiply(this._alpha);
                anchor.Add(current, this._oneLessAlpha);
                U difference = average;
                difference.Subtract(anchor);
                sources[i] = difference;
            }
        }
    }
}
