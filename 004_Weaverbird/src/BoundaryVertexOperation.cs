/*
 * Writes one output point per topology edge at Progress plus the edge index. An interior edge gets
 * a blend of its own point with the points of its two adjacent faces. A boundary edge gets its own
 * point unchanged.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class BoundaryVertexOperation<T, U, V> : VertexTaskBase<T, U, V>
    where T : IVertex3fAggregate<U>
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    /// <summary>
    /// _posVertices is indexed by edge index and _negVertices by face index.
    /// </summary>
    PointArray<U> _posVertices, _negVertices;

    public BoundaryVertexOperation(V gasFunction, PointArray<U> posVertices, PointArray<U> negVertices) : base(gasFunction)
    {
        _posVertices = posVertices;
        _negVertices = negVertices;
    }

    public override int StorageSize
    {
        get { return topology.EdgeCount; }
    }

    public override void ActOntoInternal(ThreadPolice police)
    {
        int len = topology.EdgeCount;
        HalfEdge vAR;

        for (int i = 0; i < len; i++)
        {
            vAR = topology.GetEdge(i);
            // Only edges with two adjacent faces are blended. Edges with one face copy their edge
            // point, so the boundary stays where it is.
            if (vAR.HasTwoFaces)
            {
                U div = _posVertices[i];

                // Half the edge point plus a quarter of each face point. For example, edge point
                // (2,0,0) with face points (0,4,0) and (0,0,4) gives (1,1,1).
                div.Multiply(.5);
                div.Add(_negVertices[vAR.GetAdjacentFaceIndex(0, topology)], .25);
                div.Add(_negVertices[vAR.GetAdjacentFaceIndex(1, topology)], .25);

                output.SetVertex(Progress + i, div);

            }
            else
                output.SetVertex(Progress + i, _posVertices[i]);

        }
    }
}
