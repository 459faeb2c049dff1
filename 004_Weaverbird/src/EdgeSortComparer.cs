/*
 * Orders edge sort entries by VertexA, then VertexB, then FaceIndex, so after sorting all entries
 * of one edge sit in a contiguous run with their faces ascending.
 */
using System.Collections.Generic;

sealed class EdgeSortComparer : Comparer<WeshTopology.EdgeSortEntry>
{
  public static readonly EdgeSortComparer Instance = new EdgeSortComparer();

  private EdgeSortComparer()
  {
  }

  public override int Compare(WeshTopology.EdgeSortEntry p0, WeshTopology.EdgeSortEntry p1)
  {
    if (p0.VertexA < p1.VertexA)
      return -1;
    if (p0.VertexA > p1.VertexA)
      return 1;
    if (p0.VertexB < p1.VertexB)
      return -1;
    if (p0.VertexB > p1.VertexB)
      return 1;
    if (p0.FaceIndex < p1.FaceIndex)
      return -1;
    return p0.FaceIndex > p1.FaceIndex ? 1 : 0;
  }
}
