/*
 * Builds one output face per mesh vertex from the input faces around it, numbering each corner by
 * a running corner index across all input faces. The constructor sorts every vertex's edges before
 * any position lookup runs. For a closed mesh every vertex gets a face with one corner slot per
 * edge. Otherwise only vertices accepted by IsSpecialVertex get a face, and StorageSize is reduced
 * by the count of non-smooth vertices. Results are written to output starting at Progress.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class FaceAdjacencyBuilder<T, U, V> : FaceTaskBase<T, U, V>
    where T : IFacesAggregate
    where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public FaceAdjacencyBuilder(V mesh) : base(mesh)
    {
        topology.SortAllVertexEdges();
    }

    public override int StorageSize
    {
        get
        {
            // A closed mesh yields one face per vertex. An open mesh with 10 vertices, 2 of them
            // non-smooth, reserves 8.
            if (this.topology.IsClosed.Value)
            {
                return ((IWeshTopology)this.topology).VertexLength;
            }
            return ((IWeshTopology)this.topology).VertexLength - TopologyExtensions.CountNonSmoothVertices(this.topology);
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        if (this.topology.IsClosed.Value)
        {
            // Each face is sized up front by the vertex's EdgeCount, and corners are then placed by
            // position instead of appended.
            WeshFace[] faces = new WeshFace[((IWeshTopology)this.topology).VertexLength];
            for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
            {
                faces[i] = new WeshFace(this.topology.GetVertex(i).EdgeCount);
            }
            for (int j = 0; j < this.topology.FaceCount; j++)
            {
                TopologyFace topologyFace = this.topology.GetFace(j);
                int sideCount = topologyFace.EdgeRevLength;
                for (int t = 0; t < sideCount; t++)
                {
                    // side selects which end of the half-edge is this corner's vertex. The corner
                    // then lands in that vertex's face at the position FindVertexIndexInEdge gives
                    // for edgeIndex.
                    int edgeIndex = topologyFace.GetEdgeRevIndex<V>(t, this.topology);
                    int side = topologyFace.GetRevisionValue<V>(t, this.topology);
                    HalfEdge edge = this.topology.GetEdge(edgeIndex);
                    int vertexIndex = edge.GetVertex(side);
                    int position = TopologyExtensions.FindVertexIndexInEdge(this.topology.GetVertex(vertexIndex), edgeIndex, this.topology);
                    // Output vertex index is the face's EdgeRevInfoStart plus the corner number, so face
                    // j's corners take consecutive indices.
                    faces[vertexIndex].SetVertexAtAllCosts(position, (topologyFace.EdgeRevInfoStart + t));
                    faces[vertexIndex].SetVertexAtAllCosts(position, (topologyFace.EdgeRevInfoStart + t));
                }
            }
            for (int u = 0; u < faces.Length; u++)
            {
                // Faces are written in vertex order, so output face Progress + u belongs to vertex
                // u.
                this.output.SetFace(this.Progress + u, faces[u]);
            }
        }
        else
        {
            // Only special vertices own a face here, and slots maps each vertex to its face index
            // in the local array.
            WeshFace[] faces = new WeshFace[this.StorageSize];
            int counter = 0;
            int[] slots = new int[((IWeshTopology)this.topology).VertexLength];
            for (int v = 0; v < ((IWeshTopology)this.topology).VertexLength; v++)
            {
                TopologyVertex vertex = this.topology.GetVertex(v);
                if (TopologyExtensions.IsSpecialVertex(vertex, this.topology))
                {
                    WeshFace face;
                    if (TopologyExtensions.IsInteriorVertex(vertex, this.topology))
                    {
                        // An interior vertex gets a corner slot per edge, and any other special
                        // vertex gets one fewer. A boundary vertex with 4 edges therefore gets a
                        // face holding 3.
                        face = new WeshFace(vertex.EdgeCount);
                    }
                    else
                    {
                        face = new WeshFace(vertex.EdgeCount - 1);
                    }
                    // The local array is indexed from zero, matching the later reads through
                    // slots[v]; Progress is applied only when writing to the output.
                    faces[counter] = face;
                    slots[v] = counter++;
                }
                else
                {
                    // A non-special vertex records the next free index without consuming it. The
                    // second pass never reads it back, because it skips non-special vertices.
                    slots[v] = counter;
                }
            }
            // counter is reused as the running corner index across all faces, matching the EdgeRevInfoStart
            // + t numbering of the closed case.
            counter = 0;
            for (int w = 0; w < this.topology.FaceCount; w++)
            {
                TopologyFace topologyFace = this.topology.GetFace(w);
                int sideCount = topologyFace.EdgeRevLength;
                for (int x = 0; x < sideCount; x++)
                {
                    int edgeIndex = topologyFace.GetEdgeRevIndex<V>(x, this.topology);
                    int vertexIndex = this.topology.GetEdge(edgeIndex).GetVertex(topologyFace.GetRevisionValue<V>(x, this.topology));
                    TopologyVertex vertex = this.topology.GetVertex(vertexIndex);
                    if (TopologyExtensions.IsSpecialVertex(vertex, this.topology))
                    {
                        // Interior vertices place corners by edge position, as in the closed case.
                        // Other special vertices append through Add in face traversal order
                        // instead.
                        if (TopologyExtensions.IsInteriorVertex(vertex, this.topology))
                        {
                            int position = TopologyExtensions.FindVertexIndexInEdge(vertex, edgeIndex, this.topology);
                            faces[slots[vertexIndex]].SetVertexAtAllCosts(position, (this.Progress + counter));
                        }
                        else
                        {
                            faces[slots[vertexIndex]].Add(this.Progress + counter);
                        }
                    }
                    // counter advances for every corner, including corners of vertices without a
                    // face, so corner numbers stay aligned with the face traversal.
                    counter++;
                }
            }
            for (int z = 0; z < faces.Length; z++)
            {
                this.output.SetFace(this.Progress + z, faces[z]);
            }
        }
    }
}
