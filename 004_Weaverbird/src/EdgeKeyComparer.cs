/*
 * Equates edge keys only when both vertex indices match in order, so callers store the smaller
 * index first; the hash is VertexB times 31 XOR VertexA.
 */
using System.Collections.Generic;

sealed class EdgeKeyComparer : EqualityComparer<WeshTopology.EdgeKey>
{
  public static readonly EdgeKeyComparer Instance = new EdgeKeyComparer();

  private EdgeKeyComparer()
  {
  }

  public override bool Equals(WeshTopology.EdgeKey l, WeshTopology.EdgeKey r)
  {
    return l.VertexA == r.VertexA && l.VertexB == r.VertexB;
  }

  public override int GetHashCode(WeshTopology.EdgeKey obj)
  {
    return obj.VertexB * 31 ^ obj.VertexA;
  }
}
