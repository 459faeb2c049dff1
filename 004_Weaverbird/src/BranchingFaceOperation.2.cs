using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

internal partial class BranchingFaceOperation<T, U, V>
{
  /// <summary>
  /// A naked edge keeps its outline: its point is the midpoint of its ends.
  /// </summary>
  private void ComputeBoundaryEdgePoint(int index)
  {
    HalfEdge edge = this.topology.GetEdge(index);
    U point = this.topology.VertexAt(edge.VertexA);
    point.Add(this.topology.VertexAt(edge.VertexB));
    point.Multiply(0.5f);
    this.output.SetVertex(this.Progress + index, point);
  }
}
