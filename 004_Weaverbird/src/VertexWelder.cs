/*
 * Welds vertices that are equal, or that lie within a distance threshold, by mapping each vertex
 * index to a group and counting the groups. ComputeWeld first gathers the points into an array. It
 * matches exactly through a hash dictionary when the squared threshold is zero, and uses a kd-tree
 * nearest search otherwise. UpdateWeshPointsToNewMapping then turns the remap into output points
 * according to ThresholdKind. Below High, the remap holds the original index of each group's
 * representative; High gives dense group numbers and an optional compacted point list.
 */
using System;
using System.Collections.Generic;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes.Topology;

internal class VertexWelder
{
    public static int ComputeWeldMap<T>(T points,
        float threshold,
        ThresholdKind kind,
        out int[] remap)
        where T : IReadOnlyVertex3fAggregate<Wb3fPoint>
    {
        Wb3fPoint[] wb3fPoint;
        return ComputeWeld(points, threshold, kind, out remap, false, out wb3fPoint);
    }

    public static int ComputeWeld<T>(T points,
        float threshold,
        ThresholdKind kind,
        out int[] remap,
        bool mustComputePointList,
        out Wb3fPoint[] weldedPoints)
        where T : IReadOnlyVertex3fAggregate<Wb3fPoint>
    {
        int returnCount;
        Wb3fPoint[] wb3fPoints = VertexWelder.VertexToArray<IReadOnlyVertex3fAggregate<Wb3fPoint>, Wb3fPoint>(points);
        // The threshold is squared once and compared with the tree's reported distance. A
        // threshold that squares to 0 takes the exact-equality path instead.
        float num = threshold * threshold;
        if (num != 0f)
        {
            VertexWelder.FillRemaps(points, wb3fPoints, kind, num, out remap, out returnCount);
        }
        else
        {
            VertexWelder.FillRemaps(points, wb3fPoints, kind, out remap, out returnCount);
        }
        weldedPoints = VertexWelder.UpdateWeshPointsToNewMapping(wb3fPoints, kind, returnCount, remap, mustComputePointList);
        return returnCount;
    }

    private static U[] VertexToArray<T, U>(T points)
        where T : IReadOnlyVertex3fAggregate<U>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    {
        // For a wesh, the array returned by UncoverPrivateVertexArray is used. Any exception from
        // that call falls back to reading each vertex with VertexAt into a new array.
        IReadOnlyWesh<U> weshs = points as IReadOnlyWesh<U>;
        if (weshs != null)
        {
            try
            {
                return weshs.UncoverPrivateVertexArray();
            }
            catch
            {
            }
        }
        U[] u = new U[points.VertexLength];
        for (int i = 0; i < u.Length; i++)
        {
            u[i] = points.VertexAt(i);
        }
        return u;
    }

    private static void FillRemaps<T>(T points,
        Wb3fPoint[] wbPoints,
        ThresholdKind kind,
        out int[] remaps,
        out int returnCount)
        where T : IReadOnlyVertex3fAggregate<Wb3fPoint>
    {
        remaps = new int[points.VertexLength];
        // Keys are vertex indices compared by the points they refer to, and each key stores its
        // own index. A lookup for i therefore yields the first earlier index holding an equal
        // point.
        Dictionary<int, int> dictionary = new Dictionary<int, int>(new PointEqualityComparer(wbPoints));
        returnCount = 0;

        for (int i = 0; i < points.VertexLength; i++)
        {
            int innerCount;
            // Example with points A, B, B, C: below High the remap is 0, 1, 1, 3, while High gives
            // 0, 1, 1, 2. Both return a count of 3.
            if (dictionary.TryGetValue(i, out innerCount))
            {
                if (kind < ThresholdKind.High)
                {
                    remaps[i] = innerCount;
                }
                else
                {
                    // A representative always has a smaller index, so its group number is already
                    // assigned.
                    remaps[i] = remaps[innerCount];
                }
            }
            else
            {
                dictionary.Add(i, i);
                if (kind < ThresholdKind.High)
                {
                    remaps[i] = i;
                }
                else
                {
                    remaps[i] = returnCount;
                }
                returnCount++;
            }
        }
    }

    private sealed class PointEqualityComparer : EqualityComparer<int>
    {
        private Wb3fPoint[] points;

        public PointEqualityComparer(Wb3fPoint[] pts)
        {
            points = pts;
        }

        public override bool Equals(int x, int y)
        {
            return points[x].Equals(points[y]);
        }

        public override int GetHashCode(int obj)
        {
            return points[obj].GetHashCode();
        }
    }

    private static void FillRemaps<T>(T points,
        Wb3fPoint[] wbPoints,
        ThresholdKind kind,
        float squaredThreshold,
        out int[] remaps,
        out int returnCount)
        where T : IReadOnlyVertex3fAggregate<Wb3fPoint>
    {
        remaps = new int[points.VertexLength];
        // Storage of the points to use the fast quadratic notion of distance
        PointKdTree<Wb3fPoint, T> aabbTree = new PointKdTree<Wb3fPoint, T>(wbPoints);
        BoundingBox aabb;
        int curAbscissa = VertexWelder.FindSortingAbscissaCenter(wbPoints, out aabb);
        returnCount = 0;

        for (int i = 0; i < points.VertexLength; i++)
        {
            // Visiting starts at curAbscissa and wraps around, so the first vertex of a cluster to
            // be visited becomes its representative. For example, with 10 vertices and a start of
            // 7, the order is 7, 8, 9, 0, and so on up to 6.
            int vertexIndex = (curAbscissa + i) % points.VertexLength;
            Wb3fPoint point = points.VertexAt(vertexIndex);

            float dist;
            int innerCount = aabbTree.FindNearest(point, out dist);
            if (dist <= squaredThreshold)
            {
                if (kind < ThresholdKind.High)
                {
                    remaps[vertexIndex] = innerCount;
                }
                else
                {
                    remaps[vertexIndex] = remaps[innerCount];
                }
            }
            else
            {
                aabbTree.InsertPoint(vertexIndex);
                if (kind < ThresholdKind.High)
                {
                    remaps[vertexIndex] = vertexIndex;
                }
                else
                {
                    remaps[vertexIndex] = returnCount;
                }
                returnCount++;
            }
        }
    }

    private static Wb3fPoint[] UpdateWeshPointsToNewMapping(Wb3fPoint[] wbPoints,
        ThresholdKind kind,
        int returnCount,
        int[] remaps,
        bool mustComputePointList)
    {
        // High always goes through CompactPoints, even when no point list is wanted, because
        // CompactPoints also renumbers remap in place. The other kinds build points only on
        // request.
        switch (kind)
        {
            case ThresholdKind.Medium:
                if (mustComputePointList)
                {
                    return VertexWelder.AveragePoints(wbPoints, remaps);
                }
                return null;

            case 0:
                if (mustComputePointList)
                {
                    return VertexWelder.RemapPoints(wbPoints, remaps);
                }
                return null;

            case ThresholdKind.High:
                return VertexWelder.CompactPoints(wbPoints, remaps, returnCount, mustComputePointList);
        }
        throw new ArgumentOutOfRangeException("mode");
    }

    private static int FindSortingAbscissaCenter(Wb3fPoint[] wbPoints,
        out BoundingBox aabb)
    {
        aabb = BoundingBox.FromPoints<Wb3fPoint[]>(wbPoints);
        // Sets under 1000 points start at the middle index. Larger sets start at the vertex
        // nearest the box centre. If fewer than a fifth, or more than four fifths, of the points
        // order below that vertex under Wb3fPoint's < operator, the vertex nearest the 10% or 90%
        // point of the box is used instead. For 5000 points these bounds are 1000 and 4000.
        if (wbPoints.Length < 1000)
        {
            return wbPoints.Length / 2;
        }
        int half = PointSelector.FindClosestIndex<Wb3fPoint[], Wb3fPoint>(wbPoints, aabb.Center);
        int pointCount = VertexWelder.CountPointsBefore(wbPoints, wbPoints[half]);
        if (pointCount < (wbPoints.Length / 5))
        {
            return PointSelector.FindClosestIndex<Wb3fPoint[], Wb3fPoint>(wbPoints,
                aabb.Lerp(0.1f, 0.1f, 0.1f));
        }
        else if (pointCount > ((wbPoints.Length / 5) * 4))
        {
            return PointSelector.FindClosestIndex<Wb3fPoint[], Wb3fPoint>(wbPoints,
                aabb.Lerp(0.9f, 0.9f, 0.9f));
        }
        else
        {
            return half;
        }
    }

    private static int CountPointsBefore(Wb3fPoint[] wbPoints,
        Wb3fPoint limit)
    {
        int count = 0;
        for (int i = 0; i < wbPoints.Length; i++)
        {
            if (wbPoints[i] < limit)
            {
                count++;
            }
        }
        return count;
    }

    private static Wb3fPoint[] CompactPoints(Wb3fPoint[] wbPoints,
        int[] remaps,
        int returnCount,
        bool mustComputePointList)
    {
        Wb3fPoint[] wb3fPoints = mustComputePointList ? new Wb3fPoint[returnCount] : null;
        // Groups are renumbered in the order of the first vertex index that uses them, and that
        // vertex supplies the group's position. For example, remap 2, 0, 2, 1 becomes 0, 1, 0, 2.
        // Every incoming value must be below returnCount.
        int[] newIndices = NumberUtil.FillNewIntegerArrayWith(returnCount, -1);
        int nextIndex = 0;
        for (int i = 0; i < remaps.Length; i++)
        {
            int oldIndex = remaps[i];
            int newIndex = newIndices[oldIndex];
            if (newIndex == -1)
            {
                newIndex = nextIndex++;
                newIndices[oldIndex] = newIndex;
                if (mustComputePointList)
                {
                    wb3fPoints[newIndex] = wbPoints[i];
                }
            }
            remaps[i] = newIndex;
        }
        return wb3fPoints;
    }

    private static Wb3fPoint[] RemapPoints(Wb3fPoint[] wbPoints,
        int[] remaps)
    {
        // Keeps one entry per input vertex, with each one moved onto its representative's
        // position. Nothing is removed.
        Wb3fPoint[] wb3fPoints = new Wb3fPoint[remaps.Length];
        for (int i = 0; i < remaps.Length; i++)
        {
            wb3fPoints[i] = wbPoints[remaps[i]];
        }
        return wb3fPoints;
    }

    private static Wb3fPoint[] AveragePoints(Wb3fPoint[] wbPoints,
        int[] remaps)
    {
        Wb3fPoint[] wb3fPoints = new Wb3fPoint[remaps.Length];
        int[] numArray = new int[remaps.Length];
        // Sums each group in its representative's slot, relying on a default Wb3fPoint being zero,
        // then divides by the member count. For example, vertices at (0,0,0) and (2,0,0) in one
        // group both become (1,0,0).
        for (int i = 0; i < remaps.Length; i++)
        {
            int num2 = remaps[i];
            wb3fPoints[num2] += wbPoints[i];
            numArray[num2]++;
        }
        for (int j = 0; j < remaps.Length; j++)
        {
            if (numArray[j] != 0)
            {
                wb3fPoints[j] /= (float)numArray[j];
            }
        }
        // Representatives map to themselves, so slot r keeps its average however the loop is
        // ordered. Slots with no members are simply overwritten.
        for (int k = 0; k < remaps.Length; k++)
        {
            wb3fPoints[k] = wb3fPoints[remaps[k]];
        }
        return wb3fPoints;
    }
}
