using Weaverbird.Geometry.IWeshes.Topology;

/// <summary>
/// Derives boundary and non-manifold flags from the edges of a topology.
/// </summary>
internal static class TopologyFlagsExtensions
{
    internal static TopologyTraits GetTopologyFlags<T>(this T topology) where T : IWeshTopology
    {
        TopologyTraits traits = TopologyTraits.None;
        int edgeCount = topology.EdgeCount;

        // With fewer than three edges no edge is inspected and only Valid is returned.
        if (edgeCount >= 3)
        {
            traits &= ~TopologyTraits.HasBoundary;

            for (int edgeIndex = 0; edgeIndex < edgeCount; edgeIndex++)
            {
                // FaceCount is used as the number of faces sharing the edge: one means boundary,
                // more than two non-manifold.
                int faceCount = topology.GetEdge(edgeIndex).FaceCount;

                // The loop stops once both flags are set, since later edges can add nothing.
                if (faceCount == 1)
                {
                    traits |= TopologyTraits.HasBoundary;
                    if ((traits & TopologyTraits.HasNonManifold) != 0)
                    {
                        break;
                    }
                }
                if (faceCount > 2)
                {
                    traits |= TopologyTraits.HasNonManifold;
                    if ((traits & TopologyTraits.HasBoundary) != 0)
                    {
                        break;
                    }
                }
            }
        }
        return traits | TopologyTraits.Valid;
    }
}
