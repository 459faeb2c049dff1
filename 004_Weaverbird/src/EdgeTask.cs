using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Writes one face per vertex, joining the points of the edges around it: the point of edge e is
/// output vertex e. A naked vertex also takes its own point, written after the edge points in
/// vertex order, to close its face.
/// </summary>
internal sealed class EdgeTask<T, U, V> : FaceTaskBase<T, U, V>
    where T : IFacesAggregate
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    private int nakedPointsStart;

    public EdgeTask(V topology)
        : this(topology, -1)
    {
    }

    /// <param name="nakedPointsStart">Output index of the point of the first naked vertex; -1
    /// when no such points are written.</param>
    public EdgeTask(V topology, int nakedPointsStart)
        : base(topology)
    {
        this.nakedPointsStart = nakedPointsStart;
    }

    public override int StorageSize
    {
        get
        {
            int count = 0;
            for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
            {
                if (this.topology.GetVertex(i).EdgeCount > 0)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceIndex = this.Progress;
        int nakedPoint = this.nakedPointsStart;
        for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
        {
            TopologyVertex vertex = this.topology.GetVertex(i);
            if (vertex.EdgeCount == 0)
            {
                continue;
            }
            WeshFace face = new WeshFace(vertex.EdgeCount + 1);
            int first = FaceCornerWalker.GetFirstLeavingEdge(this.topology, i);
            int edge = first;
            for (int k = 0; k < vertex.EdgeCount && edge >= 0; k++)
            {
                face.Add(edge);
                int around;
                int slot;
                if (!FaceCornerWalker.FindLeavingSide(this.topology, i, edge, out around, out slot))
                {
                    break;
                }
                edge = FaceCornerWalker.GetReachingEdge(this.topology, this.topology.GetFace(around), slot);
                if (edge == first)
                {
                    break;
                }
            }
            if (!TopologyExtensions.IsInteriorVertex(vertex, this.topology))
            {
                if (this.nakedPointsStart >= 0)
                {
                    face.Add(nakedPoint);
                }
                nakedPoint++;
            }
            this.output.SetFace(faceIndex++, face);
        }
    }
}
