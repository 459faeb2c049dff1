/*
 * Builds a topology that merges input vertices within a tolerance, with the tolerance reaching the
 * overridden Vertices through HandOver. Vertices fills vertexRemap and groups input indices per
 * topology vertex. Edges maps face sides through that remap, numbers edges with a hash table
 * instead of sorting, lists each edge's faces and ends with BuildVertexEdgeIndex.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

class ToleranceTopology : WeldedTopology
{
  // The base constructor calls Vertices before any constructor body of this class runs, so each
  // constructor hands its tolerance over here from its base call.
  [ThreadStatic]
  private static float tolerance;

  public ToleranceTopology(IReadOnlyWesh<Wb3fPoint> wesh, TopologyStep step)
    : this(wesh, wesh.UncoverPrivateVertexArray(), step, 0f)
  {
  }

  public ToleranceTopology(IReadOnlyFacesAggregate faces, Wb3fPoint[] vertices, TopologyStep step, float tolerance)
    : base(faces, ToleranceTopology.HandOver(vertices, tolerance), step)
  {
  }

  private static Wb3fPoint[] HandOver(Wb3fPoint[] vertices, float tolerance)
  {
    ToleranceTopology.tolerance = tolerance;
    return vertices;
  }

  /// <summary>
  /// Ignores weld: merging always goes through ComputeWeldMap, which returns the group count and an
  /// input-to-group map. The groups are then laid out by counting sort: group sizes, prefix-sum
  /// starts, then a fill pass. Example: remap [0,1,0] gives sizes [2,1], starts [0,2] and
  /// _vertexVertexIndices [0,2,1].
  /// </summary>
  protected override void Vertices(Wb3fPoint[] vertices, bool weld)
  {
    int length1 = VertexWelder.ComputeWeldMap<PointArray<Wb3fPoint>>(new PointArray<Wb3fPoint>(vertices), ToleranceTopology.tolerance, ThresholdKind.High, out this.vertexRemap);
    // Construction is aborted when fewer than three distinct groups remain.
    if (length1 < 3)
      throw WbProcessingException.MakeOne("Vertex count is too low (less than 3)!");
    int[] numArray = new int[length1];
    for (int index = 0; index < this.vertexRemap.Length; ++index)
      ++numArray[this.vertexRemap[index]];
    this._vertices = new TopologyVertex[length1];
    int num1 = 0;
    for (int index = 0; index < length1; ++index)
    {
      this._vertices[index].VertexStart = num1;
      num1 += numArray[index];
    }
    this._vertexVertexIndices = new int[this.vertexRemap.Length];
    for (int index = 0; index < this.vertexRemap.Length; ++index)
    {
      int target = this.vertexRemap[index];
      // VertexCount counts how much of the group's block is already filled; it starts at 0 in a fresh
      // array.
      int filled = this._vertices[target].VertexCount;
      int slot = this._vertices[target].VertexStart + filled;
      this._vertexVertexIndices[slot] = index;
      this._vertices[target].VertexCount = filled + 1;
    }
  }

  /// <summary>
  /// Walks every face side in two passes of identical order, so numArray2, written per side in the
  /// first pass, lines up with the second. Pass one marks sides whose ends merged with -1, numbers
  /// new sorted pairs and counts faces per edge in numArray1; pass two fills each edge's face
  /// slice. Example: faces (0,1,2) and (2,1,3) give edges (0,1)=0, (1,2)=1, (0,2)=2, (1,3)=3,
  /// (2,3)=4 with face counts [1,2,1,1,1].
  /// </summary>
  protected override void Edges(int vertexCount)
  {
    Dictionary<WeshTopology.EdgeKey, int> dictionary = new Dictionary<WeshTopology.EdgeKey, int>((IEqualityComparer<WeshTopology.EdgeKey>) EdgeKeyComparer.Instance);
    int num1 = this.CountFaceEdges();
    int[] numArray1 = new int[num1];
    int[] numArray2 = new int[num1];
    int index1 = 0;
    for (int index2 = 0; index2 < this._facesAggregate.FaceLength; ++index2)
    {
      WeshFace weshFace = this._facesAggregate.FaceAt(index2);
      for (int index3 = 0; index3 < weshFace.EdgesVerticesCount; ++index3)
      {
        int num2 = this.GetTopologyVertexIndex(weshFace[index3]);
        int num3 = this.GetTopologyVertexIndex(weshFace[(index3 + 1) % weshFace.EdgesVerticesCount]);
        if (num2 == num3)
        {
          numArray2[index1] = -1;
          // num1 ends as the number of non-degenerate sides, which sizes _edgeFacesIndices.
          --num1;
        }
        else
        {
          if (num2 > num3)
            Functionals.Swap<int>(ref num2, ref num3);
          WeshTopology.EdgeKey key = new WeshTopology.EdgeKey() { VertexA = num2, VertexB = num3 };
          int num4;
          if (dictionary.TryGetValue(key, out num4))
          {
            ++numArray1[num4];
            numArray2[index1] = num4;
          }
          else
          {
            // Read before Add, dictionary.Count is the new edge's number, so edges are numbered in
            // first-seen order.
            ++numArray1[dictionary.Count];
            numArray2[index1] = dictionary.Count;
            dictionary.Add(key, dictionary.Count);
          }
        }
        ++index1;
      }
    }
    int length = dictionary.Count;
    if (length < 1)
      throw WbProcessingException.MakeOne("Edge count is too low!");
    this._edges = new HalfEdge[length];
    foreach (KeyValuePair<WeshTopology.EdgeKey, int> keyValuePair in dictionary)
    {
      this._edges[keyValuePair.Value].VertexA = keyValuePair.Key.VertexA;
      this._edges[keyValuePair.Value].VertexB = keyValuePair.Key.VertexB;
    }
    int num5 = 0;
    for (int index2 = 0; index2 < length; ++index2)
    {
      this._edges[index2].FirstFace = num5;
      num5 += numArray1[index2];
    }
    this._edgeFacesIndices = new int[num1];
    int index4 = 0;
    for (int index2 = 0; index2 < this._facesAggregate.FaceLength; ++index2)
    {
      WeshFace weshFace = this._facesAggregate.FaceAt(index2);
      for (int index3 = 0; index3 < weshFace.EdgesVerticesCount; ++index3)
      {
        int edgeIndex = numArray2[index4];
        if (edgeIndex != -1)
        {
          // As in Vertices, FaceCount acts as a fill counter starting from the fresh array's
          // default, and it ends equal to numArray1 for that edge.
          int firstSlot = this._edges[edgeIndex].FirstFace;
          int filled = this._edges[edgeIndex].FaceCount;
          this._edges[edgeIndex].FaceCount = filled + 1;
          this._edgeFacesIndices[firstSlot + filled] = index2;
        }
        ++index4;
      }
    }
    this.BuildVertexEdgeIndex(vertexCount);
  }
}
