using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

internal partial class FaceLoopOperation<T, U, V>
{
  /// <summary>
  /// Loop's edge rule: 3/8 of each end of the edge and 1/8 of the vertex opposite the edge in each
  /// of its two triangles.
  /// </summary>
  protected void ComputeEdgePoint(int index)
  {
    HalfEdge edge = this.topology.GetEdge(index);
    U point = this.topology.VertexAt(edge.VertexA);
    point.Add(this.topology.VertexAt(edge.VertexB));
    point.Multiply(EdgeVertexWeight);
    for (int i = 0; i < 2; i++)
      point.Add(this.topology.VertexAt(TopologyEdgeHelper.FindLastThirdPoint(edge.GetAdjacentFace(i, this.topology), index, this.topology)), OppositeVertexWeight);
    this.output.SetVertex(this.Progress + index, point);
  }
}
