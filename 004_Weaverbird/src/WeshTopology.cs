/*
 * Builds face, vertex and edge adjacency for a face aggregate as flat index arrays sliced by start
 * and count fields. The constructor runs stages in order up to the requested step: Vertices groups
 * input vertices, Edges groups face sides into edges and calls BuildVertexEdgeIndex, BuildFaces
 * gives each face corner its edge and direction, CheckFaceEdges validates that, and
 * SortAllVertexEdges finishes. Each stage reads the arrays of the previous one; subclasses change
 * welding by overriding Vertices, PropagateDuplicateVertices, Edges and GetTopologyVertexIndex.
 * Positions, colours and coordinates are served per topology vertex.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

class WeshTopology : IWeshTopology, IReadOnlyVertex3fAggregate<Wb3fPoint>, IReadOnlyVertex3fAggregate<Wb2fPoint>, IReadOnlyVertex3fAggregate<WbDeepRgbColor>, IPrecisionEquatable, IPrecisionEquatable<WeshTopology>
{
  /// <summary>
  /// Both attribute sources are the face aggregate itself viewed through another interface, set
  /// only when the wesh reports having that attribute; otherwise they stay null, which HasColors
  /// and HasCoordinates test.
  /// </summary>
  private readonly IReadOnlyWesh<WbDeepRgbColor> colors;
  private readonly IReadOnlyWesh<Wb2fPoint> coordinates;
  /// <summary>
  /// Null means unknown; it is filled from the wesh at construction or by SetOrComputeIsClosed, and
  /// stays null for non-wesh aggregates until then.
  /// </summary>
  private bool? isClosed;
  private TopologyStep step;
  /// <summary>
  /// The input position array, indexed by input vertex, read by VertexAt.
  /// </summary>
  protected Wb3fPoint[] points;

  public WeshTopology(IReadOnlyWesh<Wb3fPoint> wesh)
    : this(wesh, TopologyStep.Full)
  {
  }

  public WeshTopology(IReadOnlyWesh<Wb3fPoint> wesh, TopologyStep step)
    : this(wesh, step, false)
  {
  }

  public WeshTopology(IReadOnlyWesh<Wb3fPoint> wesh, TopologyStep step, bool weld)
    : this((IReadOnlyFacesAggregate) wesh, wesh.UncoverPrivateVertexArray(), step, weld)
  {
  }

  public WeshTopology(IReadOnlyFacesAggregate faces, Wb3fPoint[] vertices, TopologyStep step, bool weld)
    : base(faces)
  {
    // Attributes and the closed flag are taken only when the aggregate is a wesh.
    IReadOnlyWesh<Wb3fPoint> wesh = faces as IReadOnlyWesh<Wb3fPoint>;
    if (wesh != null)
    {
      if (wesh.HasCoordinates)
        this.coordinates = faces as IReadOnlyWesh<Wb2fPoint>;
      if (wesh.HasColors)
        this.colors = faces as IReadOnlyWesh<WbDeepRgbColor>;
      this.isClosed = wesh.IsClosed;
    }
    this.points = vertices;
    this.step = step;
    // This virtual call runs before any derived constructor body, so an override can only use
    // state passed through base-call arguments, as ToleranceTopology does with its tolerance.
    this.Vertices(vertices, weld);
    // Steps compare by order, so a later TopologyStep includes every earlier stage.
    if (step >= TopologyStep.Edges)
    {
      if (this._vertices.Length < 3)
        throw WbProcessingException.MakeOne("topv_count is 2 or less!");
      if (faces.FaceLength < 0 || this.VertexLength < 0)
        throw WbProcessingException.MakeOne("VCount or FCount are too low!");
      this.Edges(this._vertices.Length);
      if (step >= TopologyStep.Faces)
      {
        this.BuildFaces();
        if (step >= TopologyStep.Faces)
        {
          this.CheckFaceEdges();
          // Set only after CheckFaceEdges passes; Equals treats a topology as comparable only when
          // this is set.
          this._isValid = true;
          if (step >= TopologyStep.Full)
            this.SortAllVertexEdges();
        }
      }
    }
  }

  public bool HasColors
  {
    get
    {
      return this.colors != null;
    }
  }

  public bool HasCoordinates
  {
    get
    {
      return this.coordinates != null;
    }
  }

  /// <summary>
  /// Both explicit VertexLength members report topology vertices, which after welding can be fewer
  /// than input vertices.
  /// </summary>
  int Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<Weaverbird.Geometry.IPoints.Wb2fPoint>.VertexLength
  {
    get
    {
      return this._vertices.Length;
    }
  }

  int Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<Weaverbird.Numbers.WbDeepRgbColor>.VertexLength
  {
    get
    {
      return this._vertices.Length;
    }
  }

  public override bool? IsClosed
  {
    get
    {
      return this.isClosed;
    }
  }

  /// <summary>
  /// Identity, since without welding each input vertex is its own topology vertex; welding
  /// subclasses return their remap instead.
  /// </summary>
  public override int GetTopologyVertexIndex(int vertexIndex)
  {
    return vertexIndex;
  }

  public override int GetVertexNeighbourAt(int faceIndex, int position)
  {
    return this._facesAggregate.FaceAt(faceIndex).VertexIndexAt(position);
  }

  /// <summary>
  /// A given value is stored and returned; otherwise a cached value is returned, and only then is
  /// the wesh asked, with a hint that is true when the topology flags equal Valid. That path casts
  /// the aggregate to IReadOnlyWesh&lt;Wb3fPoint&gt;, and the cast throws for other aggregate
  /// types.
  /// </summary>
  public override bool SetOrComputeIsClosed(bool? value)
  {
    bool? a;
    if (value.HasValue)
    {
      WeshTopology topology = this;
      bool? given = new bool?(value.Value);
      a = given;
      topology.isClosed = given;
      return a.Value;
    }
    if (this.isClosed.HasValue)
      return this.isClosed.Value;
    WeshTopology topology1 = this;
    bool? computed = ((IReadOnlyWesh<Wb3fPoint>) this._facesAggregate).SetOrComputeIsClosed(new bool?(TopologyFlagsExtensions.GetTopologyFlags<WeshTopology>(this) == TopologyTraits.Valid));
    a = computed;
    topology1.isClosed = computed;
    return a.Value;
  }

  /// <summary>
  /// Requires both sides valid with equal vertex, edge and face counts, then compares index by
  /// index: wesh vertices, presence of colours and coordinates, their values, edges and faces,
  /// returning false at the first mismatch.
  /// </summary>
  public bool Equals(WeshTopology other, IPrecision precision)
  {
    if (other != null && this.IsValid && other.IsValid && (this.VertexLength == other.VertexLength && this.EdgeCount == other.EdgeCount && this.FaceCount == other.FaceCount))
    {
      IReadOnlyWesh<Wb3fPoint> wesh1 = this._facesAggregate as IReadOnlyWesh<Wb3fPoint>;
      IReadOnlyWesh<Wb3fPoint> wesh2 = other._facesAggregate as IReadOnlyWesh<Wb3fPoint>;
      int index1;
      for (index1 = 0; index1 < this.VertexLength; ++index1)
      {
        if (!wesh1.VertexAt(index1).Equals(wesh2.VertexAt(index1)))
          return false;
      }
      if (this.HasColors != other.HasColors || this.HasCoordinates != other.HasCoordinates)
        return false;
      if (this.HasColors)
      {
        for (int index2 = 0; index2 < this.VertexLength; ++index2)
        {
          if (!this.colors.VertexAt(index2).Equals(other.colors.VertexAt(index2)))
            return false;
        }
      }
      if (this.HasCoordinates)
      {
        for (int index2 = 0; index2 < this.VertexLength; ++index2)
        {
          if (!this.coordinates.VertexAt(index2).Equals(other.coordinates.VertexAt(index2)))
            return false;
        }
      }
      for (int index2 = 0; index2 < this.EdgeCount; ++index2)
      {
        if (!this.GetEdge(index2).Equals(other.GetEdge(index2)))
          return false;
      }
      for (int index2 = 0; index2 < this.FaceCount; ++index2)
      {
        if (!this.GetFace(index2).Equals(other.GetFace(index2)))
          return false;
      }
      return true;
    }
    return false;
  }

  Wb2fPoint Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<Weaverbird.Geometry.IPoints.Wb2fPoint>.VertexAt(int index)
  {
    // Maps a topology vertex to the first input vertex in its group (VertexStart is the group start),
    // so welded vertices report the attribute of one representative input vertex.
    return this.coordinates.VertexAt(this._vertexVertexIndices[this._vertices[index].VertexStart]);
  }

  WbDeepRgbColor Weaverbird.Geometry.IPoints.IReadOnlyVertex3fAggregate<Weaverbird.Numbers.WbDeepRgbColor>.VertexAt(int index)
  {
    return this.colors.VertexAt(this._vertexVertexIndices[this._vertices[index].VertexStart]);
  }

  /// <summary>
  /// Reads from the kept input array rather than from the face aggregate.
  /// </summary>
  public Wb3fPoint VertexAt(int index)
  {
    return this.points[this._vertexVertexIndices[this._vertices[index].VertexStart]];
  }

  /// <summary>
  /// Sums corner counts over all faces, which equals the number of face sides and bounds the
  /// edge-face incidences; a triangle and a quad give 7.
  /// </summary>
  protected int CountFaceEdges()
  {
    int num1 = 0;
    int num2 = this._facesAggregate.FaceLength;
    for (int index = 0; index < num2; ++index)
    {
      WeshFace weshFace = this._facesAggregate.FaceAt(index);
      num1 += weshFace.EdgesVerticesCount;
    }
    return num1;
  }

  /// <summary>
  /// Visits each face's edge slots with the previous index starting at the last slot, so the
  /// wrap-around pair is checked too; a negative entry or two equal neighbours both throw.
  /// </summary>
  private void CheckFaceEdges()
  {
    for (int index1 = 0; index1 < this._faces.Length; ++index1)
    {
      TopologyFace topologyFace = this._faces[index1];
      int index2 = topologyFace.EdgeRevLength - 1;
      for (int index3 = 0; index3 < topologyFace.EdgeRevLength; ++index3)
      {
        if (topologyFace.GetEdgeRevIndex<WeshTopology>(index3, this) < 0)
          throw new WbProcessingException(string.Format("Wrong edge: {0} in face: {1}. Try using Weaverbird's Clean Up Mesh first.", (object) topologyFace.GetEdgeRevIndex<WeshTopology>(index3, this).ToString(), (object) index1.ToString()));
        if (topologyFace.GetEdgeRevIndex<WeshTopology>(index3, this) == topologyFace.GetEdgeRevIndex<WeshTopology>(index2, this))
          throw new WbProcessingException(string.Format("Two consecutive edges, {1} and {2}, have the same value,{0}, in face {3}. This topology is invalid. Try using Weaverbird's Clean Up Mesh first.", (object) index3.ToString(), (object) index2.ToString(), (object) topologyFace.GetEdgeRevIndex<WeshTopology>(index3, this).ToString(), (object) index1.ToString()));
        index2 = index3;
      }
    }
  }

  /// <summary>
  /// Sorts one entry per usable face side so sides of one edge become adjacent, counts the distinct
  /// pairs, then emits one HalfEdge per run with its faces written into _edgeFacesIndices. Example:
  /// faces (0,1,2) and (2,1,3) sort to (0,1;0), (0,2;0), (1,2;0), (1,2;1), (1,3;1), (2,3;1), giving
  /// five edges where (1,2) lists faces 0 and 1.
  /// </summary>
  protected virtual void Edges(int vertexCount)
  {
    WeshTopology.EdgeSortEntry[] entries = new WeshTopology.EdgeSortEntry[this.CountFaceEdges()];
    int collected = this.CollectEdges(this._facesAggregate, this._facesAggregate.FaceLength, this._vertices.Length, entries);
    if (collected < 1)
      throw WbProcessingException.MakeOne("Edge count is too low!");
    // The whole array is sorted, including slots past the collected count that CollectEdges never
    // wrote; those keep the default 0,0,0 and sort to the front.
    Array.Sort<WeshTopology.EdgeSortEntry>(entries, (IComparer<WeshTopology.EdgeSortEntry>) EdgeSortComparer.Instance);
    int edgeCount = 0;
    int next = 0;
    // Skips entries with equal ends, which here are those unwritten default slots.
    while (next < entries.Length && entries[next].VertexA == entries[next].VertexB)
      ++next;
    while (next < entries.Length)
    {
      ++edgeCount;
      int vertexA = entries[next].VertexA;
      int vertexB = entries[next].VertexB;
      for (++next; next < entries.Length && (entries[next].VertexA == vertexA && entries[next].VertexB == vertexB || entries[next].VertexA == entries[next].VertexB); ++next)
        ;
    }
    this._edges = new HalfEdge[edgeCount];
    this._edgeFacesIndices = new int[entries.Length];
    int edgeIndex = 0;
    int faceSlot = 0;
    for (int current = 0; current < entries.Length; current = next)
    {
      if (entries[current].VertexA == entries[current].VertexB)
      {
        next = current + 1;
      }
      else
      {
        int faceCount = 1;
        int firstSlot = faceSlot;
        this._edgeFacesIndices[faceSlot++] = entries[current].FaceIndex;
        int vertexA = entries[current].VertexA;
        int vertexB = entries[current].VertexB;
        for (next = current + 1; next < entries.Length; ++next)
        {
          if (entries[next].VertexA != vertexA)
            break;
          if (entries[next].VertexB != vertexB)
            break;
          this._edgeFacesIndices[faceSlot++] = entries[next].FaceIndex;
          ++faceCount;
        }
        // The run's start slot and length become the edge's slice of _edgeFacesIndices, with its
        // faces ascending because of the sort.
        this._edges[edgeIndex++] = new HalfEdge(vertexA, vertexB, firstSlot, faceCount);
      }
    }
    // Trims to the number of edges actually written.
    Array.Resize<HalfEdge>(ref this._edges, edgeIndex);
    this.BuildVertexEdgeIndex(vertexCount);
  }

  /// <summary>
  /// Counting sort from edges to vertices: valences, prefix-sum EdgeStart for vertices that have
  /// edges, then a fill pass; each edge lands at both its ends, hence 2 * length slots, and
  /// vertexCount must exceed every edge end. Example: edges (0,1), (0,2), (1,2) give starts 0, 2, 4
  /// and _vertexEdgesIndices [0,1,0,2,1,2].
  /// </summary>
  protected void BuildVertexEdgeIndex(int vertexCount)
  {
    int length = this._edges.Length;
    int[] valences = new int[vertexCount];
    for (int index = 0; index < length; ++index)
    {
      HalfEdge edge = this._edges[index];
      ++valences[edge.VertexA];
      ++valences[edge.VertexB];
    }
    int offset = 0;
    for (int index = 0; index < vertexCount; ++index)
    {
      // Vertices with no edges keep their EdgeStart unchanged.
      if (valences[index] > 0)
      {
        this._vertices[index].EdgeStart = offset;
        offset += valences[index];
      }
    }
    this._vertexEdgesIndices = new int[2 * length];
    for (int index = 0; index < length; ++index)
    {
      HalfEdge edge = this._edges[index];
      // EdgeCount serves as a fill counter here and ends equal to the vertex valence; it is assumed
      // to start at 0, as every vertex constructor sets it.
      int countA = this._vertices[edge.VertexA].EdgeCount;
      this._vertices[edge.VertexA].EdgeCount = countA + 1;
      this._vertexEdgesIndices[countA + this._vertices[edge.VertexA].EdgeStart] = index;
      int countB = this._vertices[edge.VertexB].EdgeCount;
      this._vertices[edge.VertexB].EdgeCount = countB + 1;
      this._vertexEdgesIndices[countB + this._vertices[edge.VertexB].EdgeStart] = index;
    }
  }

  /// <summary>
  /// Lays out one edge slot per face corner, faces back to back, then for every edge and each face
  /// it lists finds the side from previous corner to current corner that matches it. The current
  /// corner's slot gets the edge with flag 0 when the face runs VertexA to VertexB and 1 when it
  /// runs the other way. Example: in face (0,1,2), slot 0 holds edge (0,2) with flag 1 and slot 1
  /// holds edge (0,1) with flag 0.
  /// </summary>
  private void BuildFaces()
  {
    int length = this._facesAggregate.FaceLength;
    this._faces = new TopologyFace[length];
    int num1 = 0;
    for (int index = 0; index < length; ++index)
    {
      WeshFace weshFace = this._facesAggregate.FaceAt(index);
      int edgesVerticesCount = weshFace.EdgesVerticesCount;
      this._faces[index] = new TopologyFace(num1, edgesVerticesCount);
      num1 += edgesVerticesCount;
    }
    this._facesEdgesIndices = new uint[num1];
    for (int edgeIndex = 0; edgeIndex < this._edges.Length; ++edgeIndex)
    {
      HalfEdge edge = this._edges[edgeIndex];
      for (int index2 = 0; index2 < edge.FaceCount; ++index2)
      {
        int faceIndex = this._edgeFacesIndices[edge.FirstFace + index2];
        WeshFace weshFace = this._facesAggregate.FaceAt(faceIndex);
        TopologyFace topologyFace = this._faces[faceIndex];
        int vertexA = edge.VertexA;
        int vertexB = edge.VertexB;
        int previous = topologyFace.EdgeRevLength - 1;
        for (int current = 0; current < topologyFace.EdgeRevLength; previous = current++)
        {
          int previousVertex = this.GetTopologyVertexIndex(weshFace[previous]);
          int currentVertex = this.GetTopologyVertexIndex(weshFace[current]);
          if (vertexA == previousVertex && vertexB == currentVertex)
          {
            this.SetFaceEdgeIndex(topologyFace.EdgeRevInfoStart + current, edgeIndex, 0);
            // Only the first matching side in the face is assigned for this edge.
            break;
          }
          if (vertexB == previousVertex && vertexA == currentVertex)
          {
            this.SetFaceEdgeIndex(topologyFace.EdgeRevInfoStart + current, edgeIndex, 1);
            break;
          }
        }
      }
    }
  }

  /// <summary>
  /// Writes one entry per face side with corners taken through GetTopologyVertexIndex, stores the
  /// smaller index as VertexA and skips sides with an end outside 0 to vertexCount-1 or with equal
  /// ends; returns the number written and leaves the rest of entries untouched.
  /// </summary>
  protected int CollectEdges(IReadOnlyFacesAggregate faces, int faceCount, int vertexCount, WeshTopology.EdgeSortEntry[] entries)
  {
    int length = 0;
    for (int faceIndex = 0; faceIndex < faceCount; ++faceIndex)
    {
      WeshFace weshFace = new WeshFace(faces.FaceAt(faceIndex));
      for (int index = 0; index < weshFace.EdgesVerticesCount; ++index)
        weshFace[index] = this.GetTopologyVertexIndex(weshFace[index]);
      // Starting from the last corner makes the first side the closing one, from last corner to
      // first.
      int lastVertexIndex = weshFace.LastVertexIndex;
      for (int index = 0; index < weshFace.EdgesVerticesCount; ++index)
      {
        int previous = lastVertexIndex;
        int current = lastVertexIndex = weshFace[index];
        if (previous >= 0 && previous < vertexCount && (current >= 0 && current < vertexCount))
        {
          entries[length].FaceIndex = faceIndex;
          if (previous < current)
          {
            entries[length].VertexA = previous;
            entries[length++].VertexB = current;
          }
          else if (previous > current)
          {
            entries[length].VertexA = current;
            entries[length++].VertexB = previous;
          }
        }
      }
    }
    return length;
  }

  /// <summary>
  /// When welding is requested and the aggregate does not report IsWelded as true, the index array
  /// is sorted by exact position so equal points become adjacent for PropagateDuplicateVertices to
  /// group; otherwise it keeps its filled order.
  /// </summary>
  protected virtual void Vertices(Wb3fPoint[] vertices, bool weld)
  {
    int length = this.points.Length;
    this._vertexVertexIndices = new int[length];
    NumberUtil.FillIntegerArray(this._vertexVertexIndices);
    if (weld)
    {
      bool? nullable = new bool?();
      IReadOnlyVertex3fAggregate<Wb3fPoint> vertex3fAggregate = this._facesAggregate as IReadOnlyVertex3fAggregate<Wb3fPoint>;
      if (vertex3fAggregate != null)
        nullable = vertex3fAggregate.IsWelded;
      if (!nullable.GetValueOrDefault())
        ImmutableSorter.SortIndices<Wb3fPoint>(vertices, this._vertexVertexIndices, Wb3fComparer.New(Wb3fComparer.Distribution.Exact), ImmutableSorter.SorterAlgorithm.QuickSort);
    }
    this.PropagateDuplicateVertices(vertices);
  }

  /// <summary>
  /// Unwelded layout: topology vertex i owns the single slot i of _vertexVertexIndices.
  /// </summary>
  protected virtual void PropagateDuplicateVertices(Wb3fPoint[] vertices)
  {
    int length = vertices.Length;
    this._vertices = new TopologyVertex[length];
    for (int index = 0; index < this._vertices.Length; ++index)
      this._vertices[index] = new TopologyVertex(0, 0, index, 1);
  }

  /// <summary>
  /// Reads the edge list built by Edges, and the aggregate must be an
  /// IReadOnlyWesh&lt;Wb3fPoint&gt; or NotSupportedException is thrown.
  /// </summary>
  internal IWrapperWesh<T, Wb3fPoint> CreateSubWesh<T>(IWeshFactory<T, Wb3fPoint> factory)
  {
    bool hasBoundary = false;
    // Counts, per face, how many of its sides lie on an edge shared by more than two faces.
    int[] boundaryEdgeCounts = new int[this._facesAggregate.FaceLength];
    for (int index1 = 0; index1 < this.EdgeCount; ++index1)
    {
      HalfEdge edge = this.GetEdge(index1);
      if (edge.HasManyFaces)
      {
        for (int index2 = 0; index2 < edge.FaceCount; ++index2)
        {
          int faceIndex = edge.GetAdjacentFaceIndex(index2, this);
          ++boundaryEdgeCounts[faceIndex];
          hasBoundary = true;
        }
      }
    }
    IReadOnlyWesh<Wb3fPoint> readOnlyWesh = this._facesAggregate as IReadOnlyWesh<Wb3fPoint>;
    if (readOnlyWesh == null)
      throw new NotSupportedException("Wrong mesh type state.");
    if (hasBoundary)
    {
      bool anySelected = false;
      bool[] results = new bool[this._facesAggregate.FaceLength];
      for (int index = 0; index < boundaryEdgeCounts.Length; ++index)
      {
        // Picks faces whose every side is such an edge; if none exist, the whole mesh is
        // subdivided without welding.
        if (this._facesAggregate.FaceAt(index).EdgesVerticesCount == boundaryEdgeCounts[index])
        {
          results[index] = true;
          anySelected = true;
        }
      }
      if (anySelected)
        return SubdivisionOperations.SubdivideMesh<T>(readOnlyWesh, new CopyInclusionActivity(new NegativeInclusion<bool[]>(results)), OperationSettings.Create<T>(factory));
    }
    return SubdivisionOperations.SubdivideMesh<T>(readOnlyWesh, WeldOperation.Unwelded, OperationSettings.Create<T>(factory));
  }

  /// <summary>
  /// One face side as a sorted vertex pair with its face; Edges sorts these with EdgeSortComparer.
  /// </summary>
  [DebuggerDisplay("V0: {V0}, V1: {V1}, F: {F}")]
  internal struct EdgeSortEntry
  {
    public int VertexA;
    public int VertexB;
    public int FaceIndex;

    public override string ToString()
    {
      return new StringBuilder(9).Append("F=").Append(this.FaceIndex).Append("; V=[").Append(this.VertexA).Append(",").Append(this.VertexB).Append("]").ToString();
    }
  }

  [DebuggerDisplay("V0: {V0}, V1: {V1}")]
  internal struct EdgeKey
  {
    public int VertexA;
    public int VertexB;

    public override string ToString()
    {
      return new StringBuilder(9).Append("; V=[").Append(this.VertexA).Append(",").Append(this.VertexB).Append("]").ToString();
    }
  }
}
