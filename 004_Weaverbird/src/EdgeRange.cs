/*
 * Describes a contiguous run of EdgeCount slots beginning at StartIndex inside a CurveTopology.
 * Each slot's incident curve and filled flag are read through that topology.
 */
using System;
using Weaverbird.Geometry.IPoints;

internal struct EdgeRange
{
    private int edgeCount;
    private int startIndex;

    public EdgeRange(int start, int count)
    {
        startIndex = start;
        edgeCount = count;
    }

    public int EdgeCount
    {
        get
        {
            return edgeCount;
        }
        internal set
        {
            edgeCount = value;
        }
    }

    internal int StartIndex
    {
        get
        {
            return startIndex;
        }
        set
        {
            startIndex = value;
        }
    }

    public int GetVertex<T>(int i, CurveTopology<T> curveTopology) where T : ICurve
    {
        if ((i < 0) || (i >= EdgeCount))
        {
            throw new ArgumentOutOfRangeException("i", "index must be smaller than EdgeCount and larger than 0");
        }
        // Position i maps to topology slot startIndex + i. With start 10 and count 3, only slots
        // 10 through 12 are reachable and any other i throws.
        return curveTopology.GetIncidentCurve(startIndex + i);
    }

    public bool IsReversed<T>(int i, CurveTopology<T> curveTopology) where T : ICurve
    {
        if ((i < 0) || (i >= EdgeCount))
        {
            throw new ArgumentOutOfRangeException("i", "index must be smaller than EdgeCount and larger than 0");
        }
        // Reports whether that topology slot is filled; the same bounds rule applies.
        return curveTopology.IsSlotFilled(startIndex + i);
    }

    public override string ToString()
    {
        return string.Format("Edge with {0} vertices", edgeCount.ToString());
    }
}
