/*
 * Option holder with a Threshold that defaults to 0.3 and a private list of 2D points.
 */
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;

internal class TriangulationOptions
{
    public float Threshold = 0.3f;
    private List<Wb2fPoint> points;
}
