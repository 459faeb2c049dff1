/*
 * Vertex task that copies faces in one of three modes: from a topology, all faces of a wesh, or
 * only the wesh faces that an index predicate admits. StorageSize and ActOntoInternal test the
 * same conditions in the same order, so the reserved size matches what gets copied.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal partial class InclusionFilteredOperation<T, U, V, W> : VertexTaskBase<T, U, W>
  where T : IVertex3fAggregate<U>
  where U : struct, ICalculable<U>, IPrecisionEquatable<U>
  where V : IReadOnlyWesh<U>
  where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
  private InclusionPredicate<int> inclusion;
  private V wesh;

  public InclusionFilteredOperation(W topology)
    : base(topology)
  {
  }

  /// <summary>
  /// Defaults to AlwaysInPredicate. Both StorageSize and ActOntoInternal detect this predicate by
  /// type and take the copy-everything path without testing each face.
  /// </summary>
  public InclusionFilteredOperation(V wesh)
    : this(wesh, AlwaysInPredicate<int>.Instance)
  {
  }

  /// <summary>
  /// Passes default(W) so that the topology branches are skipped and the wesh branches are used.
  /// </summary>
  public InclusionFilteredOperation(V wesh, InclusionPredicate<int> inclusion)
    : base(default (W))
  {
    if (wesh == null)
      throw new ArgumentNullException("wesh");
    this.wesh = wesh;
    this.inclusion = inclusion;
  }

  public override int StorageSize
  {
    get
    {
      if (this.topology != null)
        return this.topology.FaceCount;
      if (this.inclusion is AlwaysInPredicate<int>)
        return this.wesh.FaceLength;
      // Counts predicate hits. E.g. five faces where only 0, 2 and 4 are in reserves three slots.
      int count = 0;
      for (int x = 0; x < this.wesh.FaceLength; ++x)
      {
        if (this.inclusion.IsIn(x))
          ++count;
      }
      return count;
    }
  }

  public override void ActOntoInternal(ThreadPolice police)
  {
    if (this.topology != null)
      this.CopyTopologyFaces();
    else if (this.inclusion is AlwaysInPredicate<int>)
      this.CopyAllFaces();
    else
      this.CopyIncludedFaces(this.inclusion);
  }
}
