/*
 * Builds one new face around each vertex that is interior and has more than two edges, using that
 * vertex's neighbours as corners in the vertex's edge order. The constructor rejects non-manifold
 * topology. It counts the qualifying vertices once, with the same IsManifoldFace test used while
 * writing, so StorageSize matches the faces written.
 */
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class ManifoldFaceBuilder<T, U, V> : FaceTaskBase<T, U, V>
  where T : IFacesAggregate
  where U : struct, ICalculable<U>, IPrecisionEquatable<U>
  where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
  private int faceCount;

  public ManifoldFaceBuilder(V topology)
    : base(topology)
  {
    if (!topology.IsManifold())
      throw WbConsideredImplementationException.MakeOne("This mesh is non-2 manifold");
    this.faceCount = ManifoldFaceBuilder<T, U, V>.CountManifoldFaces(this.topology);
  }

  public override int StorageSize
  {
    get
    {
      return this.faceCount;
    }
  }

  public override void ActOntoInternal(ThreadPolice police)
  {
    // Starts at -1 because it is incremented before each write, which makes the first face index
    // 0.
    int faceIndex = -1;
    for (int vertexIndex = 0; vertexIndex < ((IWeshTopology) this.topology).VertexLength; ++vertexIndex)
    {
      TopologyVertex vertex = this.topology.GetVertex(vertexIndex);
      if (ManifoldFaceBuilder<T, U, V>.IsManifoldFace(vertex, this.topology))
      {
        WeshFace weshFace = new WeshFace(vertex.EdgeCount, true);
        for (int corner = 0; corner < vertex.EdgeCount; ++corner)
        {
          HalfEdge edge = vertex.GetEdgeAt(corner, this.topology);
          // Corner k of the new face is the vertex at the far end of the k-th edge around the
          // centre vertex, as reported by FindRightVertex.
          int index = TopologyExtensions.FindRightVertex(edge, vertexIndex, this.topology);
          weshFace[corner] = index;
        }
        ++faceIndex;
        this.output.SetFace(faceIndex, weshFace);
      }
    }
  }

  internal static int CountManifoldFaces(V topology)
  {
    int count = 0;
    for (int index = 0; index < topology.VertexCount; ++index)
    {
      if (ManifoldFaceBuilder<T, U, V>.IsManifoldFace(topology.GetVertex(index), topology))
        ++count;
    }
    return count;
  }

  internal static bool IsManifoldFace(TopologyVertex vertex, V topology)
  {
    // Boundary vertices and vertices with two or fewer edges get no face, because a face needs at
    // least three corners.
    return TopologyExtensions.IsInteriorVertex(vertex, topology) && vertex.EdgeCount > 2;
  }
}
