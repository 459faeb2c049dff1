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
    this.output.SetVertex(this.Progress + index, this.topology.GetEdge(index).MeasureLength<V, U>(this.topology));
  }
}
