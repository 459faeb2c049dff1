/*
 * Represents an axis-aligned box as per-axis minimum and maximum corners, built by scanning a
 * point list, with linear interpolation between the corners and a midpoint.
 */
using Weaverbird.Geometry.IPoints;

internal struct BoundingBox
{
    public Wb3fPoint Min;
    public Wb3fPoint Max;

    public BoundingBox(Wb3fPoint min, Wb3fPoint max)
    {
        Min = min;
        Max = max;
    }

    public static BoundingBox FromPoints<T>(T points) where T : System.Collections.Generic.IList<Wb3fPoint>
    {
        // The minimum starts at MaxValue and the maximum at MinValue, so the first point replaces
        // every component. With an empty list the result keeps these inverted seeds.
        Wb3fPoint point = Wb3fPoint.MaxValue;
        Wb3fPoint point2 = Wb3fPoint.MinValue;

        for (int i = 0; i < points.Count; i++)
        {
            Wb3fPoint current = points[i];
            if (current.X < point.X)
            {
                point.X = current.X;
            }
            if (current.Y < point.Y)
            {
                point.Y = current.Y;
            }
            if (current.Z < point.Z)
            {
                point.Z = current.Z;
            }
            if (current.X > point2.X)
            {
                point2.X = current.X;
            }
            if (current.Y > point2.Y)
            {
                point2.Y = current.Y;
            }
            if (current.Z > point2.Z)
            {
                point2.Z = current.Z;
            }
        }
        return new BoundingBox(point, point2);
    }

    public Wb3fPoint Lerp(float tx, float ty, float tz)
    {
        // A parameter of 0 gives Min and 1 gives Max on that axis. For Min.X 2, Max.X 6 and tx
        // 0.25, X is 3.
        return new Wb3fPoint(
            (Max.X - Min.X)*tx + Min.X, 
            (Max.Y - Min.Y)*ty + Min.Y,
            (Max.Z - Min.Z)*tz + Min.Z);
    }

    public Wb3fPoint Center
    {
        get
        {
            return ((Max + Min)*0.5f);
        }
    }
}
