/*
 * Edge queries on a face-edge topology, used by triangle operations.
 */
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Utilities;

internal static class TopologyEdgeHelper
{
	internal static int FindLastThirdPoint(TopologyFace face, int edgeIndex, IWeshTopology topology)
	{
		HalfEdge edge = topology.GetEdge(edgeIndex);
		int firstPoint = edge.VertexA;
		int secondPoint = edge.VertexB;
		// Only three edge slots are read, so the face is treated as a triangle. Each slot yields
		// the vertex on the side given by GetRevisionValue, and the first vertex that is neither
		// end of the edge is the opposite vertex. If all three match, it throws.
		for (int i = 0; i < 3; i++)
		{
			int faceEdge = face.GetEdgeRevIndex(i, topology);
			int side = face.GetRevisionValue(i, topology);
			int point = topology.GetEdge(faceEdge).GetVertex(side);
			if (point != firstPoint && point != secondPoint)
			{
				return point;
			}
		}
		throw WbProcessingException.MakeOne("LastThirdPoint(): The current edge was not found!");
	}

	internal static void RequireTwoManifoldEdge(HalfEdge edge)
	{
		// FaceCount must be exactly 2; border edges and non-manifold edges are both rejected.
		if (edge.FaceCount != 2)
		{
			throw new WbProcessingException("This opeprations needs only 2-manifold edges");
		}
	}
}
