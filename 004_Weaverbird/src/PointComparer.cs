/*
 * Orders curve endpoints by the coordinates of their points, comparing X first, then Y, then Z.
 * Each endpoint's point is looked up by its packed raw value.
 */
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;

internal sealed class PointComparer : IComparer<CurveEndpoint>
{
    private readonly Wb3fPoint[] points;

    public PointComparer(Wb3fPoint[] points)
    {
        this.points = points;
    }

    public int Compare(CurveEndpoint p0, CurveEndpoint p1)
    {
        // points is indexed by RawValue, so it needs an entry at every packed value compared. For
        // example, the end of curve 2 reads points[5].
        Wb3fPoint first = this.points[p0.RawValue];
        Wb3fPoint second = this.points[p1.RawValue];
        if (first.X < second.X)
        {
            return -1;
        }
        if (first.X > second.X)
        {
            return 1;
        }
        if (first.Y < second.Y)
        {
            return -1;
        }
        if (first.Y > second.Y)
        {
            return 1;
        }
        if (first.Z < second.Z)
        {
            return -1;
        }
        if (first.Z > second.Z)
        {
            return 1;
        }
        return 0;
    }
}
