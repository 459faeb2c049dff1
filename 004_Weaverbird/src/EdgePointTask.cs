/*
 * Writes one new vertex per face corner, in face order and starting at Progress. Each vertex is
 * built by MeshQueries.AddDifference from the corner's topology vertex and two precomputed points
 * taken from edgePoints.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class EdgePointTask<T, U, V> : VertexTaskBase<T, U, V>
       where T : IVertex3fAggregate<U>
       where U : struct, ICalculable<U>, IPrecisionEquatable<U>
       where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    /// <summary>
    /// Holds two points per edge, one for each side, stored at edgeIndex * 2 + side.
    /// </summary>
    private PointArray<U> edgePoints;
   
    public EdgePointTask(V topology, PointArray<U> edgePoints) : base(topology)
    {
        this.edgePoints = edgePoints;
    }

    public override int StorageSize
    {
        get { return this.topology.FaceEdgesIndexCount; }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceCount = this.topology.FaceCount;
        int faceSize;
        TopologyFace face;
        HalfEdge edge;
        int currentSide;
        int previousSide;
        int previousPointIndex;
        int nextPointIndex;
        int currentEdge;
        int previousEdge;
        int vertexIndex;

        // Output begins at the offset given by Reserve.
        int outputIndex = this.Progress;
        for (int faceIndex = 0; faceIndex < faceCount; faceIndex++)
        {
            face = this.topology.GetFace(faceIndex);
            faceSize = face.EdgeRevLength;
            // Starting previous at the last side lets corner 0 pair with the face's final side,
            // which closes the loop around the face.
            int previous = faceSize - 1;
            for (int current = 0; current < faceSize; current++)
            {
                currentEdge = face.GetEdgeRevIndex<V>(current, this.topology);
                previousEdge = face.GetEdgeRevIndex<V>(previous, this.topology);
                currentSide = face.GetRevisionValue<V>(current, this.topology);
                previousSide = face.GetRevisionValue<V>(previous, this.topology);
                edge = this.topology.GetEdge(currentEdge);
                // Example: previousEdge 4 with side 1 reads slot 9, and currentEdge 5 with side 0
                // gives nextPointIndex 11, which is the other side's slot on the current edge
                // because side ^ 1 swaps 0 and 1.
                previousPointIndex = previousEdge * 2 + previousSide;
                vertexIndex = edge.GetVertex(currentSide);
                nextPointIndex = currentEdge * 2 + (currentSide ^ 1);
                U previousPoint = this.edgePoints[previousPointIndex];
                U vertex = this.topology.VertexAt(vertexIndex);
                U nextPoint = this.edgePoints[nextPointIndex];
                this.output.SetVertex(outputIndex++, MeshQueries.AddDifference<U>(vertex, previousPoint, nextPoint));
                previous = current;
            }
        }

    }
}
