/*
 * Takes a wesh and its normals, builds the full topology and the face areas, and then walks the
 * edges around every vertex. Each edge must border one or two faces. Single-face edges are passed
 * over, and for two-face edges the angle between the adjacent face normals is computed with
 * VectorMath.AngleBetween.
 */
using System;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.Geometry.IWeshes.Topology;

internal class TwoManifoldNormalMapper<T, U> where T : INormalsArray where U : IReadOnlyWesh<Wb3fPoint>
{
  private readonly T normals;
  private readonly U wesh;
  private readonly IWeshTopology topology;
  private readonly Wb2fPoint[] coordinates;
  private readonly float[] areas;

  public TwoManifoldNormalMapper(U wesh, T normals)
  {
    if (wesh == null)
      throw new ArgumentNullException("wesh");
    if (normals == null)
      throw new ArgumentNullException("normals");
    this.normals = normals;
    this.wesh = wesh;
    // Built here so that MapNormals, called last, can read the vertices, edges and adjacent faces.
    this.topology = TopologyBuilder.BuildTopology<Wb3fPoint>(wesh, TopologyStep.Full, false);
    this.areas = wesh.GetAreas<U>();
    this.coordinates = this.MapNormals();
  }

  private Wb2fPoint[] MapNormals()
  {
    for (int vertexIndex = 0; vertexIndex < this.topology.VertexLength; ++vertexIndex)
    {
      TopologyVertex vertex = this.topology.GetVertex(vertexIndex);
      for (int corner = 0; corner < vertex.EdgeCount; ++corner)
      {
        int edgeIndex = vertex.GetEdgeIndex(corner, this.topology);
        HalfEdge edge = this.topology.GetEdge(edgeIndex);
        switch (edge.FaceCount)
        {
          case 1:
            continue;
          case 2:
            int firstFace = edge.GetAdjacentFaceIndex(0, this.topology);
            int secondFace = edge.GetAdjacentFaceIndex(1, this.topology);
            VectorMath.AngleBetween(this.normals.FaceNormalAt(firstFace), this.normals.FaceNormalAt(secondFace));
            break;
          default:
            // Any other face count, including zero or three or more, means the mesh is not
            // two-manifold, and processing stops.
            throw new WbProcessingException("This mesh in non-two manifold");
        }
      }
    }
    return null;
  }
}
