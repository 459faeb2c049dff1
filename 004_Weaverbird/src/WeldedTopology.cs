/*
 * Welds input vertices whose positions compare equal, keeping vertexRemap from input index to
 * topology vertex so face corners resolve to merged vertices.
 */
using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

class WeldedTopology : WeshTopology
{
  /// <summary>
  /// Indexed by input vertex; filled by PropagateDuplicateVertices here or by
  /// ToleranceTopology.Vertices.
  /// </summary>
  protected int[] vertexRemap;

  public WeldedTopology(IReadOnlyWesh<Wb3fPoint> wesh, TopologyStep step)
    : base(wesh, step, true)
  {
  }

  public WeldedTopology(IReadOnlyFacesAggregate faces, Wb3fPoint[] vertices, TopologyStep step)
    : base(faces, vertices, step, true)
  {
  }

  /// <summary>
  /// Expects _vertexVertexIndices sorted by position, as WeshTopology.Vertices does when welding,
  /// and turns each run of equal points into one topology vertex. Example: points [P,Q,P] with
  /// sorted indices [0,2,1] give runs {0,2} and {1}, so vertexRemap is [0,1,0].
  /// </summary>
  protected override void PropagateDuplicateVertices(Wb3fPoint[] vertices)
  {
    int length = vertices.Length;
    this.vertexRemap = new int[length];
    this._vertices = new TopologyVertex[length];
    int count = 0;
    int index1 = 0;
    while (index1 < length)
    {
      int target = count;
      Wb3fPoint wb3fPoint = vertices[this._vertexVertexIndices[index1]];
      int index2;
      for (index2 = index1 + 1; index2 < length && wb3fPoint == vertices[this._vertexVertexIndices[index2]]; ++index2)
        ;
      // VertexStart is the run start in sorted order and VertexCount is the run length; every member of
      // the run maps to the same topology vertex.
      this._vertices[count++] = new TopologyVertex(0, 0, index1, index2 - index1);
      while (index1 < index2)
        this.vertexRemap[this._vertexVertexIndices[index1++]] = target;
      index1 = index2;
    }
    Array.Resize<TopologyVertex>(ref this._vertices, count);
  }

  public override int GetTopologyVertexIndex(int vertexIndex)
  {
    return this.vertexRemap[vertexIndex];
  }

  public override int GetVertexNeighbourAt(int faceIndex, int position)
  {
    return this.vertexRemap[this._facesAggregate.FaceAt(faceIndex).VertexIndexAt(position)];
  }
}
