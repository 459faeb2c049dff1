/*
 * Pairs a copy of one 2D point's coordinates with its index in the source list and an integer mark
 * that starts at zero.
 */
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;

internal class PointHandle
{
    public Wb2fPoint point;
    public int index;
    public int mark;

    public PointHandle(List<Wb2fPoint> points, int pointIndex)
    {
        // Coordinates are stored through the write-only setters into the point field.
        this.PointX = points[pointIndex].X;
        this.PointY = points[pointIndex].Y;
        this.index = pointIndex;
        this.mark = 0;
    }

    public float PointX
    {
        set
        {
            this.point.X = value;
        }
    }

    public float PointY
    {
        set
        {
            this.point.Y = value;
        }
    }
}
