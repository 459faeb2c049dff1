using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Experience.Exceptions;

/// <summary>
/// Builds one quad per edge shared by two faces, joining corners of both faces.
/// </summary>
internal class QuadFaceTask<T, U, V> : FaceTaskBase<T, U, V>
        where T : IFacesAggregate
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
        where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public QuadFaceTask(V topology) : base(topology)
    {
    }

    /// <summary>
    /// On closed meshes this is one face per edge. On open meshes CountEdgeFaceLinks must equal the
    /// number of edges the loop writes, because faces go to consecutive indices starting at
    /// Progress.
    /// </summary>
    public override int StorageSize
    {
        get
        {
            if(this.topology.IsClosed.Value){
                return this.topology.EdgeCount;
            }
            else{
                return TopologyExtensions.CountEdgeFaceLinks(this.topology);
            }              
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceIndex = this.Progress;
        int edgeCount = this.topology.EdgeCount;
        for (int edgeIndex = 0; edgeIndex < edgeCount; edgeIndex++)
        {
            HalfEdge edge = this.topology.GetEdge(edgeIndex);
            // Only 2 writes a face, 1 is skipped, and any other value throws, so storage must
            // count only the case-2 edges.
            switch (edge.Int32_0)
            {
                case (1):
                    continue;
                case (2):
                    {
                        TopologyFace firstFace = edge.method_0(0, this.topology);
                        TopologyFace secondFace = edge.method_0(1, this.topology);

                        int firstEdge = TopologyExtensions.FindEdgeOnFace(edge, firstFace, this.topology);
                        int secondEdge = TopologyExtensions.FindEdgeOnFace(edge, secondFace, this.topology);

                        // Each orientation is used as a 0/1 step. The corners are
                        // firstEdge+orientation and firstEdge+1-orientation, taken modulo Int32_1
                        // and shifted by Int32_0. For example, with Int32_0 = 12, Int32_1 = 4,
                        // firstEdge = 3 and orientation 1, the corners are 12 and 15.
                        int firstOrientation = firstFace.method_3(firstEdge, this.topology);
                        int secondOrientation = secondFace.method_3(secondEdge, this.topology);

                        WeshFace face;
                        // The corner order depends on which face has the larger orientation, so
                        // all quads get the same winding.
                        if (firstOrientation > secondOrientation)
                        {
                            face = new WeshFace(
                                firstFace.Int32_0 + (firstEdge + (firstOrientation + 0)) % firstFace.Int32_1,
                                firstFace.Int32_0 + (firstEdge + (1 - firstOrientation)) % firstFace.Int32_1,
                                secondFace.Int32_0 + (secondEdge + (1 - secondOrientation)) % secondFace.Int32_1,
                                secondFace.Int32_0 + (secondEdge + (secondOrientation + 0)) % secondFace.Int32_1);
                        }
                        else
                        {
                            face = new WeshFace(
                                firstFace.Int32_0 + (firstEdge + (firstOrientation + 0)) % firstFace.Int32_1,
                                secondFace.Int32_0 + (secondEdge + (secondOrientation + 0)) % secondFace.Int32_1,
                                secondFace.Int32_0 + (secondEdge + (1 - secondOrientation)) % secondFace.Int32_1,
                                firstFace.Int32_0 + (firstEdge + (1 - firstOrientation)) % firstFace.Int32_1);
                        }

                        // The index is advanced first, so the write uses faceIndex - 1.
                        faceIndex++;
                        this.output.SetFace(faceIndex - 1, face);
                        break;
                    }
                default:
                    throw WbConsideredImplementationException.MakeOne("Weaverbird does not know how to handle non-2-manifolds.");
            }
        }
    }
}
