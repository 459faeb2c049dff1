/*
 * Turns every corner of every topology face into one four-vertex output face. For slot j the face
 * joins four vertices: the vertex half-edge j gives on its recorded side, the index vertexCount +
 * EdgeRevInfoStart + j, the same index for the preceding slot, and the preceding half-edge's
 * vertex. Faces are written at Progress + EdgeRevInfoStart + j, so StorageSize reserves one face
 * for each edge slot in the topology.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

sealed class EdgeNeighborFaceBuilder<T, U, V> : FaceTaskBase<T, U, V> where T : IFacesAggregate where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    // Methods
    public EdgeNeighborFaceBuilder(V topology) : base(topology)
    {
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceCount = this.topology.FaceCount;
        int vertexCount = ((IWeshTopology)this.topology).VertexLength;
        for (int i = 0; i < faceCount; i++)
        {
            TopologyFace face = this.topology.GetFace(i);
            int count = face.EdgeRevLength;
            // previous starts at the last slot so that corner 0 pairs with the face's closing
            // edge; with count 4 the pairs run (3,0), (0,1), (1,2), (2,3).
            int previous = count - 1;
            for (int j = 0; j < count; j++)
            {
                int edge = face.GetEdgeRevIndex<V>(j, this.topology);
                int previousEdge = face.GetEdgeRevIndex<V>(previous, this.topology);
                int side = face.GetRevisionValue<V>(j, this.topology);
                int previousSide = face.GetRevisionValue<V>(previous, this.topology);
                HalfEdge halfEdge = this.topology.GetEdge(edge);
                HalfEdge previousHalfEdge = this.topology.GetEdge(previousEdge);
                int neighbour = halfEdge.GetVertex(side);
                int previousNeighbour = previousHalfEdge.GetVertex(previousSide);
                // EdgeRevInfoStart looks like the face's first edge-index slot, so output faces follow the
                // order given by FaceEdgesIndexCount; new points sit after vertexCount.
                this.output.SetFace((this.Progress + face.EdgeRevInfoStart) + j, neighbour, (face.EdgeRevInfoStart + vertexCount) + j, (face.EdgeRevInfoStart + vertexCount) + previous, previousNeighbour);
                previous = j;
            }
        }
    }

    // Properties
    public override int StorageSize
    {
        get
        {
            // One output face per edge slot, matching the indices written in ActOntoInternal.
            return this.topology.FaceEdgesIndexCount;
        }
    }
}
