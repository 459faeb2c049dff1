/*
 * Produces one point per face corner. For each corner it pairs the corner's topology vertex with
 * the edge point on the edge entering the corner and the one on the edge leaving it, and combines
 * the three through MeshQueries.AddDifference. Edge points are stored two per edge, at edgeIndex *
 * 2 plus a side bit. Output is written face by face from Progress, so StorageSize is the total
 * face-edge count.
 */
using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;

internal class CornerSmoother<T, U, V> : VertexTaskBase<T, U, V> where T : IVertex3fAggregate<U> where U : struct, Weaverbird.Geometry.IPrecisionEquatable<U>, 
Weaverbird.Numbers.ICalculable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
	private IVertex3fAggregate<U> edgePoints;

	public CornerSmoother(V topology, IVertex3fAggregate<U> edgePoints) : base(topology)
	{
		this.edgePoints = edgePoints;
	}

    public override int StorageSize
    {
        get { return topology.FaceEdgesIndexCount; }
    }

	public override void ActOntoInternal(ThreadPolice threadPolice)
	{
		int position = this.Progress;
		for (int i = 0; i < this.topology.FaceCount; i++)
		{
			TopologyFace aled = this.topology.GetFace(i);
			int count = aled.EdgeRevLength;
			// previous starts at the last edge so the first corner wraps around: in a triangle,
			// j=0 pairs with edge 2, j=1 with edge 0 and j=2 with edge 1.
			int previous = count - 1;
			for (int j = 0; j < count; j++)
			{
				int edgeIndex = aled.GetEdgeRevIndex(j, this.topology);
				int previousEdgeIndex = aled.GetEdgeRevIndex(previous, this.topology);
				int flip = aled.GetRevisionValue(j, this.topology);
				int previousFlip = aled.GetRevisionValue(previous, this.topology);
				HalfEdge edge = this.topology.GetEdge(edgeIndex);
				int vertexIndex = edge.GetVertex(flip);
				int previousPointIndex = previousEdgeIndex * 2 + previousFlip;
				// flip ^ 1 selects the other side's slot of the current edge, while the previous
				// edge uses its own flip value unchanged.
				int nextPointIndex = edgeIndex * 2 + (flip ^ 1);
				U previousPoint = this.edgePoints.VertexAt(previousPointIndex);
				U corner = this.topology.VertexAt(vertexIndex);
				U nextPoint = this.edgePoints.VertexAt(nextPointIndex);
			    this.output.SetVertex(position++, MeshQueries.AddDifference(corner, previousPoint, nextPoint));
				previous = j;
			}
		}
	}
}
