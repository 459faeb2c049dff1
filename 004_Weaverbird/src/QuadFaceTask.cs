/*
 * Builds one quad face for each edge shared by two faces, joining the per-corner vertices of both
 * faces on either side of that edge. Edges with one face are skipped, and an edge with any other
 * face count stops the run with an exception. Quad corners are indices into per-corner storage,
 * where each face's corners begin at its EdgeRevInfoStart.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Experience.Exceptions;

internal class QuadFaceTask<T, U, V> : FaceTaskBase<T, U, V>
        where T : IFacesAggregate
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
        where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public QuadFaceTask(V topology) : base(topology)
    {
    }

    public override int StorageSize
    {
        get
        {
            // Closed topologies reserve EdgeCount faces and open ones reserve CountEdgeFaceLinks.
            // IsClosed must hold a value, or reading Value throws.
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
        // Faces are written one after another, starting at the offset set by Reserve.
        int faceIndex = this.Progress;
        int edgeCount = this.topology.EdgeCount;
        for (int edgeIndex = 0; edgeIndex < edgeCount; edgeIndex++)
        {
            HalfEdge edge = this.topology.GetEdge(edgeIndex);
            switch (edge.FaceCount)
            {
                case (1):
                    // Boundary edges produce no face and do not advance faceIndex.
                    continue;
                case (2):
                    {
                        TopologyFace firstFace = edge.GetAdjacentFace(0, this.topology);
                        TopologyFace secondFace = edge.GetAdjacentFace(1, this.topology);

                        // FindEdgeOnFace gives the edge's position within each face's side list,
                        // and that position is used as firstEdge and secondEdge below.
                        int firstEdge = TopologyExtensions.FindEdgeOnFace(edge, firstFace, this.topology);
                        int secondEdge = TopologyExtensions.FindEdgeOnFace(edge, secondFace, this.topology);

                        // Each orientation is used as a 0/1 step. The corners are
                        // firstEdge+orientation and firstEdge+1-orientation, taken modulo EdgeRevLength
                        // and shifted by EdgeRevInfoStart. For example, with EdgeRevInfoStart = 12, EdgeRevLength = 4,
                        // firstEdge = 3 and orientation 1, the corners are 12 and 15.
                        int firstOrientation = firstFace.GetRevisionValue(firstEdge, this.topology);
                        int secondOrientation = secondFace.GetRevisionValue(secondEdge, this.topology);

                        WeshFace face;
                        // Only the orientation pair 1 then 0 takes this branch. The pairs 0/0, 0/1
                        // and 1/1 take the else branch, which puts the first face's corners at the
                        // two ends of the quad instead of the first two places.
                        if (firstOrientation > secondOrientation)
                        {
                            face = new WeshFace(
                                firstFace.EdgeRevInfoStart + (firstEdge + (firstOrientation + 0)) % firstFace.EdgeRevLength,
                                firstFace.EdgeRevInfoStart + (firstEdge + (1 - firstOrientation)) % firstFace.EdgeRevLength,
                                secondFace.EdgeRevInfoStart + (secondEdge + (1 - secondOrientation)) % secondFace.EdgeRevLength,
                                secondFace.EdgeRevInfoStart + (secondEdge + (secondOrientation + 0)) % secondFace.EdgeRevLength);
                        }
                        else
                        {
                            face = new WeshFace(
                                firstFace.EdgeRevInfoStart + (firstEdge + (firstOrientation + 0)) % firstFace.EdgeRevLength,
                                secondFace.EdgeRevInfoStart + (secondEdge + (secondOrientation + 0)) % secondFace.EdgeRevLength,
                                secondFace.EdgeRevInfoStart + (secondEdge + (1 - secondOrientation)) % secondFace.EdgeRevLength,
                                firstFace.EdgeRevInfoStart + (firstEdge + (1 - firstOrientation)) % firstFace.EdgeRevLength);
                        }

                        // Incrementing before SetFace and then writing at faceIndex - 1 has the
                        // same effect as writing at faceIndex and advancing afterwards.
                        faceIndex++;
                        this.output.SetFace(faceIndex - 1, face);
                        break;
                    }
                default:
                    // Any FaceCount other than 1 or 2, including 0, ends the loop with this
                    // exception.
                    throw WbConsideredImplementationException.MakeOne("Weaverbird does not know how to handle non-2-manifolds.");
            }
        }
    }
}
