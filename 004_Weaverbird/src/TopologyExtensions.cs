/*
 * Extension helpers over the half-edge topology. They classify edges by how many faces they touch
 * and vertices by the edges around them, and locate an edge or vertex by position within a face's
 * or vertex's ring. They also pick the face beside an edge as seen from one endpoint and build a
 * vertex-to-faces map. Each works by a linear scan of the topology or of one ring.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Experience.Exceptions;

internal static class TopologyExtensions {
    public static int CountEdgeFaceLinks(this IWeshTopology topology) {
        var cnt = 0;
        for (int i = 0; i < topology.EdgeCount; i++) {
            var theEdge = topology.GetEdge(i);
            // Edges with one face add nothing, with two add one, with three or more add their face
            // count, and an edge with no face throws; edges with 1, 2 and 3 faces give 0 + 1 + 3 =
            // 4.
            switch (theEdge.FaceCount) {
                case 1:
                    continue;
                case 2:
                    cnt++;
                    break;
                default:
                    if (theEdge.FaceCount <= 2) {
                        throw WbProcessingException.MakeOne("An edge cannot be connected to no face");
                    }
                    cnt += theEdge.FaceCount;
                    break;
            }
        }
        return cnt;
    }

    /// <summary>
    /// Counts the vertices IsSpecialVertex rejects: those with exactly two edges, and those with
    /// three edges that touch a one-face edge.
    /// </summary>
    public static int CountNonSmoothVertices(this IWeshTopology topology) {
        var cnt = 0;
        for (int i = 0; i < topology.VertexCount; i++) {
            if (!topology.GetVertex(i).IsSpecialVertex(topology)) {
                cnt++;
            }
        }
        return cnt;
    }

    public static Line ToLine(this HalfEdge edge,
        IReadOnlyVertex3fAggregate<Wb3fPoint> vertices) {
        return new Line(vertices.VertexAt(edge.VertexA),
            vertices.VertexAt(edge.VertexB));
    }

    public static Wb3fPoint EdgeVector<T>(this HalfEdge edge, T vertices)
        where T : IReadOnlyVertex3fAggregate<Wb3fPoint> {
        return vertices.VertexAt(edge.VertexB) - vertices.VertexAt(edge.VertexA);
    }

    public static int FindEdgeOnFace(this HalfEdge edge, TopologyFace face,
        IWeshTopology topology) {
        for (int i = 0; i < face.EdgeRevLength; i++) {
            // Matching is by the FirstFace of the oriented edge, and the result is a position in
            // the face's ring, not an edge index.
            if (face.GetOrientedEdge(i, topology).FirstFace == edge.FirstFace) {
                return i;
            }
        }
        throw new KeyNotFoundException("The edge does not exist on the searched face");
    }

    public static int FindVertexIndexInEdge(this TopologyVertex vertex, int edgeIndex, IWeshTopology topology) {
        for (int i = 0; i < vertex.EdgeCount; i++) {
            int theEdgeIndex = vertex.GetEdgeIndex(i, topology);
            if (theEdgeIndex == edgeIndex) {
                return i;
            }
        }
        throw WbProcessingException.MakeOne("No vertex found. This edge is not part of this vertex.");
    }

    public static bool IsSpecialVertex(this TopologyVertex vertex, IWeshTopology topology) {
        // Valence 2 is never special and valence 3 is special only without a one-face edge; any
        // other valence, such as 4, is special whether interior or on a boundary.
        return (vertex.EdgeCount != 2) && ((vertex.EdgeCount != 3) || !vertex.HasBoundaryFace(topology));
    }

    /// <summary>
    /// Returns the first unvisited edge with HasSingleFace set, or -1 when there is none.
    /// </summary>
    internal static int FindUnvisitedEdgeVertex(this TopologyVertex vertex, bool[] visited, IWeshTopology topology) {
        int valuedVertex = -1;
        for (int i = 0; i < vertex.EdgeCount; i++) {
            int j = vertex.GetEdgeIndex(i, topology);
            // visited is indexed by edge index, so it must cover every edge index this ring can
            // return.
            if (!visited[j]) {
                if (topology.GetEdge(j).HasSingleFace) {
                    valuedVertex = j;
                    break;
                }
            }
        }
        return valuedVertex;
    }

    internal static int FindEdgeIndexTo<T>(this TopologyVertex vertex, int vertexIndex, T topology)
        where T : IWeshTopology {
        var ret = -1;
        // The result is the ring position i, not the edge index j, and the first edge with either
        // endpoint equal to vertexIndex wins.
        for (int i = 0; i < vertex.EdgeCount; i++) {
            int j = vertex.GetEdgeIndex(i, topology);
            HalfEdge kk = topology.GetEdge(j);
            if (kk.VertexA == vertexIndex) {
                ret = i;
                break;
            }
            if (kk.VertexB == vertexIndex) {
                ret = i;
                break;
            }
        }
        return ret;
    }

    internal static bool HasNoBoundaryFace(this TopologyVertex vertex, IWeshTopology topology) {
        // This and HasBoundaryFace always return opposite values; a vertex with no edges has no
        // boundary face.
        var ret = !false;
        for (int i = 0; i < vertex.EdgeCount; i++) {
            if (vertex.GetEdgeAt(i, topology).FaceCount == 1) {
                ret = false;
                break;
            }
        }
        return ret;
    }

    internal static bool HasBoundaryFace(this TopologyVertex vertex, IWeshTopology topology) {
        var ret = false;
        for (int i = 0; i < vertex.EdgeCount; i++) {
            if (vertex.GetEdgeAt(i, topology).FaceCount == 1) {
                ret = true;
                break;
            }
        }
        return ret;
    }

    internal static bool IsManifoldVertex(this TopologyVertex vertex, IWeshTopology topology) {
        // True when no edge has more than two faces; a vertex with no edges passes both this test
        // and IsInteriorVertex.
        var ret = true;
        for (int i = 0; i < vertex.EdgeCount; i++) {
            if (vertex.GetEdgeAt(i, topology).FaceCount > 2) {
                ret = false;
                break;
            }
        }
        return ret;
    }

    internal static bool IsInteriorVertex(this TopologyVertex vertex, IWeshTopology topology) {
        var ret = true;
        for (int i = 0; i < vertex.EdgeCount; i++) {
            if (vertex.GetEdgeAt(i, topology).FaceCount != 2) {
                ret = false;
                break;
            }
        }
        return ret;
    }

    internal static int CountOpenEdges(this IWeshTopology topology) {
        int unmanifoldEdges = 0;
        for (int i = 0; i < topology.EdgeCount; i++) {
            // Counts every edge whose HasTwoFaces is false, while CountBoundaryEdges below counts
            // only those with HasSingleFace.
            if (!topology.GetEdge(i).HasTwoFaces) {
                unmanifoldEdges++;
            }
        }
        return unmanifoldEdges;
    }

    internal static int CountBoundaryEdges(this IWeshTopology topology) {
        int valuedEdges = 0;
        for (int i = 0; i < topology.EdgeCount; i++) {
            if (topology.GetEdge(i).HasSingleFace) {
                valuedEdges++;
            }
        }
        return valuedEdges;
    }

    /// <summary>
    /// A crease vertex here is any vertex that has at least one edge with exactly one face.
    /// </summary>
    internal static int CountCreaseVertices(this IWeshTopology topology) {
        int unmanifoldVertices = 0;
        for (int i = 0; i < topology.VertexLength; i++) {
            if (topology.GetVertex(i).HasBoundaryFace(topology)) {
                unmanifoldVertices++;
            }
        }
        return unmanifoldVertices;
    }

    internal static int GetNeighborVertex(this IWeshTopology topology, int vertexIndex, int edgePosition) {
        TopologyVertex disk = topology.GetVertex(vertexIndex);
        HalfEdge edge = disk.GetEdgeAt(edgePosition, topology);
        // The value is whatever FindRightVertex returns: an adjacent face index or −1, not a
        // vertex index.
        int ret = edge.FindRightVertex(vertexIndex, topology);
        return ret;
    }

    internal static int FindRightVertex(this HalfEdge edge, int vertexIndex, IWeshTopology topology) {
        if (edge.FaceCount > 2) {
            throw new NotSupportedException("Cannot use non-two manifold edge with right vertex rule.");
        }
        // The edge's reversal flag on its first face is compared with whether the vertex is
        // VertexA. When they differ the second face is taken, or −1 for a one-face edge; when they
        // agree the first face is returned.
        bool isStart = (edge.VertexA == vertexIndex);
        int startIndex = edge.GetAdjacentFaceIndex(0, topology);
        var startTopologyFace = topology.GetFace(startIndex);
        int startEdgeDisplacementOnStartFace =
            edge.FindEdgeOnFace(startTopologyFace, topology);
        int ret;
        if (startTopologyFace.IsReversed(startEdgeDisplacementOnStartFace, topology) != isStart) {
            if (edge.FaceCount > 1) {
                ret = edge.GetAdjacentFaceIndex(1, topology);
            } else {
                return -1;
            }
        } else {
            ret = startIndex;
        }
        return ret;
    }

    internal static int[][] BuildVertexFaceMap(this IWeshTopology topology) {
        // Two passes: first size each vertex's array, then fill it with the faces whose corners
        // include that vertex, in ascending face order, using inspector as a per-vertex write
        // cursor.
        var ret = new int[topology.VertexLength][];
        var inspector = new int[topology.VertexLength];
        // For a closed topology each vertex's face count is taken to equal its edge count, so a
        // valence-4 vertex gets 4 slots; otherwise corners are counted face by face.
        if (topology.IsClosed ?? false) {
            for (int i = 0; i < ret.Length; i++) {
                ret[i] = new int[topology.GetVertex(i).EdgeCount];
            }
        } else {
            for (int i = 0; i < topology.FaceCount; i++) {
                var topologyFace = topology.GetFace(i);
                int countTheFace = topologyFace.EdgeRevLength;
                for (int j = 0; j < countTheFace; j++) {
                    int k = topology.GetVertexNeighbourAt(i, j);
                    inspector[k]++;
                }
            }
            for (int l = 0; l < ret.Length; l++) {
                ret[l] = new int[inspector[l]];
            }
            // Counts are reset so inspector can serve as the fill cursor; the closed branch never
            // wrote to it.
            Array.Clear(inspector, 0, inspector.Length);
        }
        for (int m = 0; m < topology.FaceCount; m++) {
            int countTheFace = topology.GetFace(m).EdgeRevLength;
            for (int j = 0; j < countTheFace; j++) {
                int k = topology.GetVertexNeighbourAt(m, j);
                ret[k][(inspector[k]++)] = m;
            }
        }
        return ret;
    }
}
