/*
 * Static helpers answering queries on triangle-or-polygon meshes. SplitComponents marks naked
 * edges in a shared visited array and hands each unvisited one to BuildComponentPoints, which
 * walks vertex to vertex along unvisited edges to produce a loop or chain of boundary points.
 * FindClosestFaceVertices goes from each query point to the nearest mesh vertex, then to the
 * nearest incident edge, then to the adjacent face with the largest angle sum. The conversion
 * helpers emit lines per edge, closed polylines per face or points per vertex. When the thread
 * mode is STA, they also add index-numbered text dots to all documents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Properties;
using Weaverbird.Threading;

internal static class MeshQueries
{
    internal static IList<PointArray<Wb3fPoint>> SplitComponents(IReadOnlyWesh<Wb3fPoint> wesh, out IList<int[]> indices)
    {
        // A full tolerance topology is needed here because the walk uses edges, faces and
        // vertex-to-edge links.
        WeshTopology topology = new ToleranceTopology(wesh, TopologyStep.Full);
        // Passing null lets the topology compute closedness itself. A closed mesh has no
        // single-face edges, so empty results are returned at once.
        if (topology.SetOrComputeIsClosed(default(bool?)))
        {
            indices = new int[0][];
            return new PointArray<Wb3fPoint>[0];
        }
        List<PointArray<Wb3fPoint>> list = new List<PointArray<Wb3fPoint>>();
        List<int[]> list2 = new List<int[]>();
        // Shared with every BuildComponentPoints call, so edges consumed by one traced boundary
        // are never used as a start or step for another.
        bool[] array = new bool[topology.EdgeCount];
        for (int i = 0; i < topology.EdgeCount; i++)
        {
            if (!array[i])
            {
                HalfEdge edge = topology.GetEdge(i);
                // Edge i is marked before the single-face test, so every edge is considered as a
                // possible start exactly once, whether or not it lies on a boundary.
                array[i] = true;
                if (edge.HasSingleFace)
                {
                    int[] array2;
                    PointArray<Wb3fPoint> item = MeshQueries.BuildComponentPoints<Wb3fPoint, WeshTopology>(topology, edge, out array2, array);
                    list2.Add(array2);
                    list.Add(item);
                }
            }
        }
        // indices[k] holds the vertex indices of the points in result k, so the two lists stay
        // parallel.
        indices = list2;
        return list;
    }

    internal static PointArray<T> BuildComponentPoints<T, U>(U topology, HalfEdge startEdge, out int[] indices, bool[] visited)
        where T : struct, IPrecisionEquatable<T>, ICalculable<T>
        where U : IWeshTopology, IReadOnlyVertex3fAggregate<T>
    {
        // The first adjacent face and the edge's revision value on that face determine which
        // endpoint of startEdge the walk begins from.
        int faceIndex = startEdge.GetAdjacentFaceIndex(0, topology);
        TopologyFace face = topology.GetFace(faceIndex);
        int edgeOnFace = TopologyExtensions.FindEdgeOnFace(startEdge, face, topology);
        int faceVertex = face.GetRevisionValue<U>(edgeOnFace, topology);
        bool reversed = false;
        int start = startEdge.GetVertex(faceVertex);
        int current = start;
        List<T> list = new List<T>();
        List<int> list2 = new List<int>();
        MeshQueries.AddPoint<T>(current, list, list2, topology);
        // Each step takes an unvisited edge at the current vertex, marks it and moves to its other
        // end. The walk stops when it reaches a vertex already collected, closes back to start, or
        // dead-ends a second time.
        while (true)
        {
            TopologyVertex vertex = topology.GetVertex(current);
            int nextEdge = TopologyExtensions.FindUnvisitedEdgeVertex(vertex, visited, topology);
            if (nextEdge != -1)
            {
                visited[nextEdge] = true;
                current = topology.GetEdge(nextEdge).GetOppositeVertex(current);
                // Reaching an already collected vertex closes a loop. That vertex is appended once
                // more, so the first and last entries can repeat an index.
                if (list2.Contains(current))
                {
                    MeshQueries.AddPoint<T>(current, list, list2, topology);
                    break;
                }
                MeshQueries.AddPoint<T>(current, list, list2, topology);
                continue;
            }
            // At a dead end, a chain of at least three points with an edge back to start is closed
            // by repeating start at the end.
            if (list2.Count >= 3 && TopologyExtensions.FindEdgeIndexTo(vertex, start, topology) != -1)
            {
                MeshQueries.AddPoint<T>(start, list, list2, topology);
                break;
            }
            // A second dead end, after the walk has already turned around, leaves an open chain.
            if (reversed)
            {
                break;
            }
            // On the first dead end the lists are flipped so the walk can grow from the other side
            // of startEdge. For example, A,B,C becomes C,B,A; D, the far end of startEdge from A,
            // is appended, and walking continues from D.
            list2.Reverse();
            list.Reverse();
            int previous = start;
            // start becomes the former dead end, so the closing test above now looks for an edge
            // back to it.
            start = current;
            current = startEdge.GetOppositeVertex(previous);
            MeshQueries.AddPoint<T>(current, list, list2, topology);
            // This marks startEdge as visited by its edge index.
            visited[topology.GetVertex(current).GetEdgeIndex(TopologyExtensions.FindEdgeIndexTo(topology.GetVertex(current), previous, topology), topology)] = true;
            reversed = true;
        }
        // Flipping back restores the first direction. In the example, C,B,A,D,E becomes E,D,A,B,C.
        if (reversed)
        {
            list.Reverse();
            list2.Reverse();
        }
        indices = list2.ToArray();
        return new PointArray<T>(list.ToArray());
    }

    /// <summary>
    /// Returns one face index per query point, replacing the nearest-vertex indices in place.
    /// </summary>
    internal static int[] FindClosestFaceVertices(IReadOnlyWesh<Wb3fPoint> wesh, IPointArrayBase<Wb3fPoint> points)
    {
        int[] array = MeshQueries.MapPointsToVertexIndices(wesh, points);
        // The mesh vertex indices from the lookup are converted to this topology's vertex
        // numbering before edges are read.
        WeshTopology topology = TopologyBuilder.Build<Wb3fPoint>(wesh, true);
        int i = 0;
        while (i < array.Length)
        {
            int index = topology.GetTopologyVertexIndex(array[i]);
            TopologyVertex vertex = topology.GetVertex(index);
            Wb3fPoint pt = points[i];
            double best = double.PositiveInfinity;
            int closestEdge = 0;
            int j = 0;
            while (j < vertex.EdgeCount)
            {
                HalfEdge edge = vertex.GetEdgeAt(j, topology);
                Line line = TopologyExtensions.ToLine(edge, topology);
                // Restricted distance is measured to the edge segment rather than its infinite
                // line. Strict < keeps the first edge on ties.
                double distance = line.DistanceToRestricted(pt);
                if (distance < best)
                {
                    closestEdge = j;
                    best = distance;
                }
                j++;
            }
            int edgeIndex = vertex.GetEdgeIndex(closestEdge, topology);
            HalfEdge nearestEdge = topology.GetEdge(edgeIndex);
            // The search now maximises, so best restarts at negative infinity. Among faces sharing
            // the nearest edge, the one with the larger SumOfAngles at the point, with tolerance
            // 0.001, wins, and the first face is kept on ties.
            best = double.NegativeInfinity;
            int bestFace = 0;
            int k = 0;
            while (k < nearestEdge.FaceCount)
            {
                int faceIndex = nearestEdge.GetAdjacentFaceIndex(k, topology);
                double angles = wesh.FaceAt(faceIndex).SumOfAngles<Wb3fPoint>(wesh, pt, 0.001f);
                if (angles > best)
                {
                    bestFace = faceIndex;
                    best = angles;
                }
                k++;
            }
            array[i] = bestFace;
            i++;
        }
        return array;
    }

    internal static int[] MapPointsToVertexIndices(IReadOnlyWesh<Wb3fPoint> wesh, IPointArrayBase<Wb3fPoint> points)
    {
        int[] array = NumberUtil.FillNewIntegerArray(wesh.VertexLength);
        // The lookup pairs each mesh vertex with its entry in array, and Nearest returns the
        // paired entry of the closest vertex.
        IndexLookup<Wb3fPoint, int> lookup = new IndexLookup<Wb3fPoint, int>(Functionals.YieldOrder<Wb3fPoint>(wesh, array), array);
        int[] array2 = new int[points.VertexLength];
        for (int i = 0; i < points.VertexLength; i++)
        {
            Wb3fPoint value = points[i];
            array2[i] = lookup.Nearest(value);
        }
        return array2;
    }

    internal static T[] ToLineArray<T, U>(this IReadOnlyWesh<Wb3fPoint> wesh, ILineArrayFactory<T> factory) where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    {
        WeshTopology topology = TopologyBuilder.Build<Wb3fPoint>(wesh, true);
        // One line per topology edge, in edge index order, running from VertexA to VertexB.
        ILineArray<T> lineArray = factory.Construct(topology.EdgeCount);
        for (int i = 0; i < topology.EdgeCount; i++)
        {
            HalfEdge edge = topology.GetEdge(i);
            lineArray.SetLineAt(i, topology.VertexAt(edge.VertexA), topology.VertexAt(edge.VertexB));
        }
        if (CoreSettings.Default.ThreadMode == ThreadMode.STA)
        {
            int j = 0;
            while (j < topology.EdgeCount)
            {
                // In STA mode every edge is labelled with its index at the point that
                // MeasureLength returns.
                WbApplication.AddToAllDocuments(new TextDot(topology.GetEdge(j).MeasureLength<IReadOnlyVertex3fAggregate<Wb3fPoint>, Wb3fPoint>(topology), j));
                j++;
            }
        }
        return lineArray.Content;
    }

    internal static IPolylineArray<T> ToPolylineArray<T>(this IReadOnlyWesh<Wb3fPoint> wesh, IPolylineArrayFactory<T> factory)
    {
        // One closed polyline per mesh face, in face order.
        IPolylineArray<T> polylineArray = factory.Construct(wesh.FaceLength);
        for (int i = 0; i < polylineArray.Length; i++)
        {
            polylineArray[i] = MeshQueries.ToClosedPolyline(wesh, wesh.FaceAt(i));
        }
        if (CoreSettings.Default.ThreadMode == ThreadMode.STA)
        {
            int j = 0;
            while (j < polylineArray.Length)
            {
                // Labels go at each polyline's area centroid, numbered by face index.
                WbApplication.AddToAllDocuments(new TextDot(polylineArray[j].GetAreaCentroid<WbPolyline3fClosed>().Centroid, j));
                j++;
            }
        }
        return polylineArray;
    }

    internal static T[] ToPointArray<T>(this IReadOnlyWesh<Wb3fPoint> wesh, bool weld, IPointArrayFactory<Wb3fPoint, T> factory)
    {
        IPointArray<Wb3fPoint, T> pointArray;
        // With weld, output follows the welded topology's vertices. Without it, the raw mesh
        // vertices are copied one to one, so counts can differ between the two modes.
        if (weld)
        {
            WeshTopology topology = new ToleranceTopology(wesh, TopologyStep.WeldVertices);
            pointArray = factory.Construct(topology.VertexLength);
            for (int i = 0; i < topology.VertexLength; i++)
            {
                pointArray[i] = topology.VertexAt(i);
            }
            if (CoreSettings.Default.ThreadMode == ThreadMode.STA)
            {
                for (int j = 0; j < topology.VertexLength; j++)
                {
                    Wb3fPoint point = topology.VertexAt(j);
                    WbApplication.AddToAllDocuments(new TextDot(point, j));
                }
            }
        }
        else
        {
            pointArray = factory.Construct(wesh.VertexLength);
            for (int k = 0; k < pointArray.VertexLength; k++)
            {
                pointArray[k] = wesh.VertexAt(k);
            }
            if (CoreSettings.Default.ThreadMode == ThreadMode.STA)
            {
                for (int l = 0; l < wesh.VertexLength; l++)
                {
                    Wb3fPoint point2 = wesh.VertexAt(l);
                    WbApplication.AddToAllDocuments(new TextDot(point2, l));
                }
            }
        }
        return pointArray.UncoverPrivateVertexArray();
    }

    /// <summary>
    /// Computes target + addend − subtrahend by calling Add and then Subtract on target and
    /// returning it.
    /// </summary>
    internal static T AddDifference<T>(T subtrahend, T addend, T target) where T : ICalculable<T>
    {
        target.Add(addend);
        target.Subtract(subtrahend);
        return target;
    }

    internal static WbPolyline3fClosed ToClosedPolyline(this IReadOnlyWesh<Wb3fPoint> wesh, WeshFace face)
    {
        WbPolyline3fClosed wbPolyline3fClosed = new WbPolyline3fClosed(face.EdgesVerticesCount);
        // Vertices are taken in the face's corner order, one per EdgesVerticesCount entry.
        for (int i = 0; i < face.EdgesVerticesCount; i++)
        {
            wbPolyline3fClosed.SetVertex(i, wesh.VertexAt(face.VertexIndexAt(i)));
        }
        return wbPolyline3fClosed;
    }

    private static void AddPoint<T>(int index, List<T> points, List<int> indices, IReadOnlyVertex3fAggregate<T> vertices) where T : struct, IPrecisionEquatable<T>, ICalculable<T>
    {
        // Appends the index and its point together, keeping the two lists the same length and
        // aligned.
        indices.Add(index);
        points.Add(vertices.VertexAt(index));
    }

    /// <summary>
    /// Orders indices by the points they select in the given array, using one shared static
    /// coordinate comparer.
    /// </summary>
    private sealed class PointIndexComparer : IComparer<int>
    {
        private Wb3fPoint[] points;

        public PointIndexComparer(Wb3fPoint[] pts)
        {
            if (pts == null)
            {
                throw new ArgumentNullException();
            }
            this.points = pts;
        }

        private static readonly Wb3fComparerXYZ_FewEqual comparer = new Wb3fComparerXYZ_FewEqual();
        public int Compare(int x, int y)
        {
            return MeshQueries.PointIndexComparer.comparer.Compare(this.points[x], this.points[y]);
        }
    }

    /// <summary>
    /// Orders mesh vertex indices by their positions, reading each vertex from the mesh at
    /// comparison time.
    /// </summary>
    private sealed class WeshIndexComparer : IComparer<int>
    {
        private static readonly Wb3fComparerXYZ_FewEqual comparer = new Wb3fComparerXYZ_FewEqual();
        private IReadOnlyWesh<Wb3fPoint> wesh;

        public WeshIndexComparer(IReadOnlyWesh<Wb3fPoint> pts)
        {
            if (pts == null)
            {
                throw new ArgumentNullException();
            }
            this.wesh = pts;
        }

        public int Compare(int x, int y)
        {
            return MeshQueries.WeshIndexComparer.comparer.Compare(this.wesh.VertexAt(x), this.wesh.VertexAt(y));
        }
    }
}
