/*
 * Computes vertex offsets from intersections of adjacent planes, averaged normals, and the Loop
 * edge-point rule on triangle meshes. ApplyPlaneIntersectionOffset visits each topology vertex and
 * builds a plane from each pair of consecutive edges around it, dropping near-duplicates. It
 * pushes every plane out by that vertex's distance, intersects the planes, and writes the result
 * to every mesh vertex index of that topology vertex. The two averaging helpers sum vertex normals
 * listed for a topology vertex and are also used by NormalOffsetOperation.
 */
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using INumber = Weaverbird.Numbers.INumberProvider;

internal static class PlaneIntersectionOffset
{
    /// <summary>
    /// Moves each vertex to the intersection of its adjacent planes, each offset by the vertex distance
    /// </summary>
    internal static void ApplyPlaneIntersectionOffset(
        WeshTopology tess, INumber distances, INormalsArray forceData, IVertex3fAggregate<Wb3fPoint> outsourceVertices,
        int vertexFhOffset)
    {
        // Holds the plane normals already accepted for the current vertex. It is cleared after
        // each vertex so that one vertex's planes do not suppress another's.
        IndexLookup<Wb3fPoint, int> collection = new IndexLookup<Wb3fPoint, int>();

        for (int i = 0; i < tess.VertexLength; i++)
        {
            Wb3fPoint vertexLocation = tess.VertexAt(i);
            TopologyVertex facesAttachedToMe = tess.GetVertex(i);
            float distanceToExtrude = distances[i];
            // Used only as a reference side for orienting each plane.
            Wb3fPoint normalOfVertex = AverageFaceNormal(tess, facesAttachedToMe, forceData);
            var planes= new System.Collections.Generic.List<Plane>();

            int j;
            for (j = 0; j < facesAttachedToMe.EdgeCount; j++)
            {
                HalfEdge curEdge= facesAttachedToMe.GetEdgeAt(j, tess);


                Line otherEdge = TopologyExtensions.ToLine(curEdge,tess);
                // Pairs edge j with the next edge around the vertex, wrapping to 0 after the last.
                // With 4 edges the pairs are (0,1), (1,2), (2,3) and (3,0).
                HalfEdge prevEdge = facesAttachedToMe.GetEdgeAt((j + 1) % facesAttachedToMe.EdgeCount,
                    tess);
                Wb3fPoint otherVertexLocation = TopologyExtensions.EdgeVector(prevEdge, tess);

                Wb3dPoint lineDirection = otherEdge.Direction;

                Plane firstPlane;
                // Pairs from which no plane can be built are skipped rather than failing the whole
                // vertex.
                if (!Plane.TryConstruct((Wb3dPoint) vertexLocation, lineDirection, (Wb3dPoint) otherVertexLocation, out firstPlane)) continue;

                Wb3fPoint planeNormal = (Wb3fPoint) firstPlane.Normal;
                float dotPort = VectorMath.DotProduct(planeNormal, normalOfVertex);

                // Flipping keeps every plane normal on the same side as the averaged normal, so
                // the positive offset below moves all planes the same way.
                if (dotPort < 0)
                {
                    firstPlane.Flip();
                    planeNormal = -planeNormal;
                }

                // A normal within 0.001 of one already kept counts as the same direction. Keeping
                // both would add a parallel plane that meets the first in no point.
                if (collection.FindMatch(planeNormal, 0.001f)) continue;
                collection.Add(planeNormal,0);
                planes.Add(firstPlane);
            }


            // If every pair was skipped, the normal of the first adjacent face of the first edge
            // is used. This means the switch below always has at least one plane.
            if (planes.Count ==0 )
                planes.Add(new Plane((Wb3dPoint) vertexLocation,
                    (Wb3dPoint)forceData.FaceNormalAt(facesAttachedToMe.GetEdgeAt(0, tess).GetAdjacentFaceIndex(0, tess))));

            collection.Clear();


            for (int win = 0; win < planes.Count;win++)
            {
                Plane planess = planes[win];
                Wb3dPoint normalAdjustmentOfPlane = planess.Normal;
                // Unitizing first makes the shift equal to the distance. For example, distance 0.5
                // moves the origin 0.5 along the normal whatever length the stored normal has.
                normalAdjustmentOfPlane.Unitize();
                normalAdjustmentOfPlane.Multiply(distanceToExtrude);

                planess.Origin += normalAdjustmentOfPlane;
                planes[win] = planess;
            }


            Wb3fPoint eachVertLocat;
            Line intersectLineTwoPlanes;
            Wb3dPoint intersectPointThreePlanes;
            int myVert, planeCount;
            Wb3dPoint planesPoint;
            switch (planes.Count)
            {
                // With four or more planes, each cyclic triple is intersected and the points are
                // averaged. For 4 planes the triples are (0,1,2), (1,2,3), (2,3,0) and (3,0,1).
                default:
                    eachVertLocat = new Wb3fPoint();
                    planeCount = 0;
                    for (myVert = 0; myVert < planes.Count; myVert++)
                    {
                        if (Plane.TryIntersectPlanes(planes[myVert], planes[(myVert + 1) % planes.Count],  planes[(myVert + 2) % planes.Count],out planesPoint))
                        {
                            eachVertLocat.Add((Wb3fPoint) planesPoint);
                            planeCount++;
                        }
                    }
                    if (planeCount > 0)
                    {
                        eachVertLocat /= (float) planeCount;
                    }
                    else
                    {
                        // No triple met in a single point, so the first offset origin is used.
                        eachVertLocat = (Wb3fPoint) planes[0].Origin;
                    }
                    break;
                case 1:
                    eachVertLocat = (Wb3fPoint)planes[0].Origin;
                    break;
                case 2:
                    Plane.IntersectToLine(planes[0], planes[1], out intersectLineTwoPlanes);
                    // Two planes meet in a line, and the point on that line nearest the unmoved
                    // vertex is taken.
                    eachVertLocat = (Wb3fPoint) intersectLineTwoPlanes.ClosestPointTo((Wb3dPoint) vertexLocation);
                    break;
                case 3:
                    // With three planes their common point is taken, and the first offset origin
                    // is the fallback when they do not meet in one point.
                    if (Plane.TryIntersectPlanes(planes[0], planes[1], planes[2], out intersectPointThreePlanes))
                        eachVertLocat = (Wb3fPoint) intersectPointThreePlanes;
                    else
                        eachVertLocat = (Wb3fPoint) planes[0].Origin;
                    break;
            }


            // The same position is written to every index this topology vertex lists, shifted by
            // vertexFhOffset in the output.
            for (j=0; j < facesAttachedToMe.VertexCount; j++)
            {
                int curVertex = facesAttachedToMe.GetVertexIndexAt(j, tess);
                outsourceVertices.SetVertex(vertexFhOffset+curVertex,eachVertLocat);
            }
        }
    }

    /// <summary>
    /// Sums VertexNormalAt over the indices listed for the vertex. The sum is unitized only when
    /// there are two or more, so a single normal is returned as stored and an empty list gives a
    /// zero vector.
    /// </summary>
    internal static Wb3fPoint AverageFaceNormal(WeshTopology gasFunction, TopologyVertex struc, INormalsArray faceNormals)
    {
        Wb3fPoint vectorAverager;
        vectorAverager = new Wb3fPoint();

        int j = 0;
        while (j < struc.VertexCount)
        {
            int curIndex = struc.GetVertexIndexAt(j++, gasFunction);

            vectorAverager = vectorAverager + faceNormals.VertexNormalAt(curIndex);
        }

        if (j > 1)
            vectorAverager.Unitize();

        return vectorAverager;
    }

    /// <summary>
    /// Returns the unit average of the listed vertex normals scaled by the mean of their scalars;
    /// scalars 1 and 3 give a unit vector of length 2. With one index, the normal is scaled by its
    /// scalar without being unitized.
    /// </summary>
    internal static Wb3fPoint AverageWeightedNormal(WeshTopology gasFunction, TopologyVertex struc, INormalsArray FaceVertexNormals,INumber scalars)
    {
        Wb3fPoint vectorAverager;
        vectorAverager = new Wb3fPoint();
        float modulusAverage = 0;

        int j = 0;

        while (j < struc.VertexCount)
        {
            int curIndex = struc.GetVertexIndexAt(j++, gasFunction);

            modulusAverage = modulusAverage + scalars[curIndex];

            vectorAverager = vectorAverager + FaceVertexNormals.VertexNormalAt(curIndex);
        }

        if (j > 1)
        {
            modulusAverage /= j;
            vectorAverager.Unitize();
        }

        vectorAverager.Multiply(modulusAverage);
        return vectorAverager;
    }
}

internal static class LoopEdgeRules
{
    /// <summary>
    /// Returns the face on the other side of edge edgeIndex from faceIndex. Throws
    /// WbProcessingException unless faceIndex is exactly one of the edge's two faces.
    /// </summary>
    internal static int FindOppositeVertex(int faceIndex, int edgeIndex, IWeshTopology tess)
    {
        HalfEdge edge = tess.GetEdge(edgeIndex);
        TopologyEdgeHelper.RequireTwoManifoldEdge(edge);
        int first = edge.GetAdjacentFaceIndex(0, tess);
        int second = edge.GetAdjacentFaceIndex(1, tess);
        int result;
        if (first == faceIndex && second != faceIndex)
            result = second;
        else if (first != faceIndex && second == faceIndex)
            result = first;
        else
            throw new WbProcessingException("Face was not found");
        return result;
    }

    /// <summary>
    /// Loop rule for the new vertex of an edge between two regular vertices
    /// </summary>
    internal static T ComputeLoopEdgeVertex<T, U>(int selfFaceIndex, HalfEdge selfFaceStructure, int vertexOne,
        int vertexTwo, U tess)
        where T : struct, ICalculable<T>, IPrecisionEquatable<T>
        where U : IWeshTopology, IReadOnlyVertex3fAggregate<T>
    {
        T tMp;
        // Starts at the edge midpoint, half of each endpoint.
        tMp = tess.VertexAt(vertexOne);
        tMp.Multiply(.5f);
        tMp.Add(tess.VertexAt(vertexTwo),.5f);

        // The weights sum to one. The endpoints give 0.5 + 0.5, the two opposite corners 0.125
        // each, and the four further corners -0.0625 each: 1 + 0.25 - 0.25.
        for (int i = 0; i < 2; i++) /* Outer condition, the two faces */
        {
            int curvFace = selfFaceStructure.GetAdjacentFaceIndex(i, tess);

            TopologyFace curFace = tess.GetFace(curvFace);

            // selfFaceIndex is compared with edge indices here and below, and callers pass the
            // edge's own index.
            tMp.Add(tess.VertexAt(TopologyEdgeHelper.FindLastThirdPoint(curFace, selfFaceIndex, tess)),.125f);
            for (int j = 0; j < 3; j++) /* Inner condition, the three edges of each face */
            {
                int index = curFace.GetEdgeRevIndex<U>(j, tess);
                // Each triangle has three edges, so skipping the shared one leaves two. Across
                // each of those, the far corner of the neighbouring face gets the negative weight.
                if (index != selfFaceIndex)
                {
                    int endIndex = FindOppositeVertex(curvFace, index, tess);
                    tMp.Add(tess.VertexAt(TopologyEdgeHelper.FindLastThirdPoint(tess.GetFace(endIndex), index, tess)),-.0625f);
                }
            }
        }

        return tMp;
    }
}
