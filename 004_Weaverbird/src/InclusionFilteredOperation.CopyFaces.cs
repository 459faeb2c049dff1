using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;

/// <summary>
/// Writes the centre of each face, the average of its vertices, one point per face.
/// </summary>
internal partial class InclusionFilteredOperation<T, U, V, W>
{
  private void CopyTopologyFaces()
  {
    for (int i = 0; i < this.topology.FaceCount; i++)
    {
      TopologyFace face = this.topology.GetFace(i);
      U centre = default(U);
      for (int j = 0; j < face.EdgeRevLength; j++)
        centre.Add(this.topology.VertexAt(face.GetEdgeIndex(j, this.topology)));
      centre.Multiply(1f / face.EdgeRevLength);
      this.output.SetVertex(this.Progress + i, centre);
    }
  }

  private void CopyAllFaces()
  {
    for (int i = 0; i < this.wesh.FaceLength; i++)
      this.output.SetVertex(this.Progress + i, this.wesh.FaceAt(i).GetVertexAvarage<U>(this.wesh));
  }

  /// <summary>
  /// Only the admitted faces get a point, packed one after another.
  /// </summary>
  private void CopyIncludedFaces(InclusionPredicate<int> predicate)
  {
    int position = this.Progress;
    for (int i = 0; i < this.wesh.FaceLength; i++)
    {
      if (predicate.IsIn(i))
        this.output.SetVertex(position++, this.wesh.FaceAt(i).GetVertexAvarage<U>(this.wesh));
    }
  }
}
