/*
 * For each topology vertex, collects one MeasureLength point from each incident half-edge, in the
 * order GetEdgeAt returns them. It then passes that array, together with the vertex position
 * converted to Wb3dPoint, to Circle.ConstructDormanLukePolygon. The inclusion predicate defaults
 * to AlwaysInPredicate and is handed to WritePolygons from ActOntoInternal.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Threading;

/// <summary>
/// Builds one polygon per topology vertex from the points returned by MeasureLength on each incident
/// half-edge around it.
/// </summary>
internal class DormanLukePolygonWriter<T, U, V> : VertexTaskBase<T, Wb3fPoint, V> where T : IVertex3fAggregate<Wb3fPoint> where U : IReadOnlyWesh<Wb3fPoint> where V : IWeshTopology, IReadOnlyVertex3fAggregate<Wb3fPoint>
{
	private InclusionPredicate<int> predicate;

    public DormanLukePolygonWriter(V topology) : this(topology, AlwaysInPredicate<int>.Instance)
    {
    }

    public DormanLukePolygonWriter(V topology, InclusionPredicate<int> predicate) : base(topology)
	{
		this.predicate = predicate;
	}

    public override int StorageSize
    {
		get { return topology.FaceCount; }
    }

	public override void ActOntoInternal(ThreadPolice threadPolice)
	{
		this.WritePolygons(this.predicate);
	}

	private void WritePolygons(InclusionPredicate<int> inclusion)
 	{
		ReciprocalTable table = ReciprocalTable.Instance;
		int faceCount = this.topology.FaceCount;
		for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
		{
			TopologyVertex vertex = this.topology.GetVertex(i);
			// The array length follows the vertex's edge count, so a vertex with no edges yields
			// an empty array.
			Wb3fPoint[] points = new Wb3fPoint[vertex.EdgeCount];
			for (int j = 0; j < vertex.EdgeCount; j++)
			{
				TopologyExtensions.GetNeighborVertex(this.topology, i, j);
				HalfEdge edge = vertex.GetEdgeAt(j, this.topology);
				Wb3fPoint point = edge.MeasureLength<V, Wb3fPoint>(this.topology);
				points[j] = point;
			}
		    Circle.ConstructDormanLukePolygon(points, (Wb3dPoint)this.topology.VertexAt(i));
		}
	}
}
