/*
 * Writes one new point for every face corner. It first computes one center per face in a single
 * InclusionFilteredOperation run, then walks the faces in index order. For each oriented edge it
 * takes the point that MeasureLength returns and interpolates it with that face's center. Hexagons
 * use a fixed factor of 0.33333334 with the edge point passed first. Every other face passes the
 * center first and takes its factor from CosineLookup, indexed by the face's edge count. Each face
 * fills a contiguous block of slots starting at Progress, so StorageSize equals
 * FaceEdgesIndexCount.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class FaceVertexTask<T, U, V> : VertexTaskBase<T, U, V> where T : IVertex3fAggregate<U> where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public FaceVertexTask(V topology) : base(topology)
    {
    }

    public override int StorageSize
    {
        get
        {
            return this.topology.FaceEdgesIndexCount;
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        // centers is indexed by face index, giving one center per face of this topology, and it is
        // read as centers[i] below.
        PointArray<U> centers = SubdivisionOperations.RunSingleTask<PointArray<U>, U>(new InclusionFilteredOperation<PointArray<U>, U, IReadOnlyWesh<U>, V>(this.topology), (int count) => PointArray<U>.CreateNew(count), threadPolice);
        int num = base.Progress;
        for (int i = 0; i < this.topology.FaceCount; i++)
        {
            TopologyFace face = this.topology.GetFace(i);
            int edgeCount = face.EdgeRevLength;
            if (edgeCount == 6)
            {
                this.SetHexagonVertices(centers[i], face, num);
            }
            else
            {
                this.SetPolygonVertices(centers[i], face, num);
            }
            // Advancing by the face's edge count keeps each face's block contiguous. For example,
            // with Progress 0, a triangle followed by a hexagon writes slots 0–2 and then 3–8.
            num += edgeCount;
        }
    }

    private void SetHexagonVertices(U center, TopologyFace face, int offset)
    {
        // The loop bound is fixed at 6 because the caller only routes faces whose EdgeRevLength is
        // 6 here.
        for (int i = 0; i < 6; i++)
        {
            HalfEdge edge = face.GetOrientedEdge<V>(i, this.topology);
            U point = edge.MeasureLength<V, U>(this.topology);
            // Unlike SetPolygonVertices, the edge point is the first interpolation argument and
            // the center the second, with a constant factor.
            this.output.SetVertex(offset + i, NumberUtil.Interpolate<U>(point, center, 0.33333334f));
        }
    }

    private void SetPolygonVertices(U center, TopologyFace face, int offset)
    {
        int count = face.EdgeRevLength;
        for (int i = 0; i < count; i++)
        {
            HalfEdge edge = face.GetOrientedEdge<V>(i, this.topology);
            U point = edge.MeasureLength<V, U>(this.topology);
            // The factor comes from CosineLookup at the face's edge count, so every corner of a
            // given face uses the same weight.
            this.output.SetVertex(offset + i, NumberUtil.Interpolate<U>(center, point, CosineLookup.Instance[count]));
        }
    }
}
