/*
 * Splits every face into quads, two per face side, so storage is twice the total number of face
 * side entries. New vertex indices follow a fixed layout: the original vertices come first, then
 * two points per edge starting at vertexLength, then one point per face corner starting at
 * vertexLength + 2 × edgeCount, numbered in face order through faceOffset.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal sealed class QuadFaceBuilder<T, U, V> : FaceTaskBase<T, U, V>
  where T : IFacesAggregate
  where U : struct, ICalculable<U>, IPrecisionEquatable<U>
  where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
  public QuadFaceBuilder(V topology)
    : base(topology)
  {
  }

  public override int StorageSize
  {
    get
    {
      return this.topology.FaceEdgesIndexCount * 2;
    }
  }

  public override void ActOntoInternal(ThreadPolice police)
  {
    int edgeCount = this.topology.EdgeCount;
    int vertexLength = ((IWeshTopology) this.topology).VertexLength;
    // Writing starts at the current Progress index rather than at zero.
    int faceIndex = this.Progress;
    int faceOffset = 0;
    for (int face = 0; face < this.topology.FaceCount; ++face)
    {
      TopologyFace topologyFace = this.topology.GetFace(face);
      int sideCount = topologyFace.EdgeRevLength;
      int previous = sideCount - 1;
      for (int current = 0; current < sideCount; ++current)
      {
        int currentEdge = topologyFace.GetEdgeRevIndex<V>(current, this.topology);
        int previousEdge = topologyFace.GetEdgeRevIndex<V>(previous, this.topology);
        int currentDirection = topologyFace.GetRevisionValue<V>(current, this.topology);
        int previousDirection = topologyFace.GetRevisionValue<V>(previous, this.topology);
        HalfEdge edge = this.topology.GetEdge(currentEdge);
        // Each edge owns two points, edge × 2 and edge × 2 + 1. The direction bit picks one of
        // them, and ^ 1 picks the other. E.g. with 10 vertices, edge 3 with direction 0 gives
        // current edge point 3 × 2 + 1 + 10 = 17.
        int sharedEdgePoint = previousEdge * 2 + previousDirection;
        int cornerVertex = edge.GetVertex(currentDirection);
        int currentEdgePoint = currentEdge * 2 + (currentDirection ^ 1);
        // With 10 vertices and 15 edges, corner 1 of the first face uses face point 10 + 30 + 0 +
        // 1 = 41.
        this.output.SetFace(faceIndex++, cornerVertex, currentEdgePoint + vertexLength, faceOffset + current + vertexLength + edgeCount * 2, sharedEdgePoint + vertexLength);
        this.output.SetFace(faceIndex++, previousEdge * 2 + (previousDirection ^ 1) + vertexLength, sharedEdgePoint + vertexLength, faceOffset + current + vertexLength + edgeCount * 2, faceOffset + previous + vertexLength + edgeCount * 2);
        previous = current;
      }
      faceOffset += sideCount;
    }
  }
}
