/*
 * Builds one quad per boundary edge. Each quad joins two bands of vertices, one starting at
 * firstOffset and one at firstOffset + length, and FaceWriter.WriteFace sets its corners.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes;

internal sealed class FaceRangeTask<T, U, V> : FaceTaskBase<T, U, V>
    where T : IFacesAggregate
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    private int firstOffset;
    private int secondOffset;
    /// <summary>
    /// WriteFace XORs this with the adjacent face's orientation, so true reverses the winding of
    /// every quad compared with false.
    /// </summary>
    private bool flip;

    public FaceRangeTask(V topology, int firstOffset, int length, bool flip)
        : base(topology)
    {
        this.firstOffset = firstOffset;
        // Example: firstOffset 10 and length 6 give secondOffset 16, so an endpoint with base
        // index 3 maps to 13 and 19.
        this.secondOffset = firstOffset + length;
        this.flip = flip;
    }

    /// <summary>
    /// One face is written per edge with HasSingleFace set, so CountBoundaryEdges must count exactly
    /// those edges.
    /// </summary>
    public override int StorageSize
    {
        get
        {
            return TopologyExtensions.CountBoundaryEdges(this.topology);
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int edgeCount = this.topology.EdgeCount;
        // Faces are numbered from Progress, one per boundary edge, in edge order.
        int faceIndex = this.Progress;

        for (int edgeIndex = 0; edgeIndex < edgeCount; edgeIndex++)
        {
            HalfEdge edge = this.topology.GetEdge(edgeIndex);
            if (edge.HasSingleFace)
            {
                FaceWriter.WriteFace<T, U, V>(this.topology, this.output, faceIndex++, edge, firstOffset, secondOffset, this.flip);
            }
        }
    }
}
