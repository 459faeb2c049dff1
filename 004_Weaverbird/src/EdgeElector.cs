using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Writes one face at each elected vertex, joining the corner points of the faces around it.
/// The corner point of slot j of a face is output vertex (first slot of the face + j), as
/// CornerSmoother writes them. Interior vertices with at least three edges are elected.
/// </summary>
internal sealed class EdgeElector<T, U, V> : FaceTaskBase<T, U, V>
    where T : IFacesAggregate
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public EdgeElector(V topology)
        : base(topology)
    {
    }

    public override int StorageSize
    {
        get { return ManifoldFaceBuilder<T, U, V>.CountManifoldFaces(this.topology); }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceIndex = this.Progress;
        for (int i = 0; i < ((IWeshTopology)this.topology).VertexLength; i++)
        {
            if (!this.IsElected(i))
            {
                continue;
            }
            TopologyVertex vertex = this.topology.GetVertex(i);
            WeshFace face = new WeshFace(vertex.EdgeCount);
            int first = FaceCornerWalker.GetFirstLeavingEdge(this.topology, i);
            int edge = first;
            int around;
            int slot;
            for (int k = 0; k < vertex.EdgeCount && FaceCornerWalker.FindLeavingSide(this.topology, i, edge, out around, out slot); k++)
            {
                TopologyFace aroundFace = this.topology.GetFace(around);
                face.Add(aroundFace.EdgeRevInfoStart + slot);
                edge = FaceCornerWalker.GetReachingEdge(this.topology, aroundFace, slot);
                if (edge == first)
                {
                    break;
                }
            }
            this.output.SetFace(faceIndex++, face);
        }
    }

    private bool IsElected(int vertexIndex)
    {
        return ManifoldFaceBuilder<T, U, V>.IsManifoldFace(this.topology.GetVertex(vertexIndex), this.topology);
    }
}
