using System;
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Solids;

internal class PolygonalAntiprismSolid : IDefinitionSolid
{
    /// <summary>
    /// Constructs an antiprism from a polygon on the provided circle and a rotated polygon around the top point.
    /// </summary>
    /// <param name="polygonSides"> number of sides to each polygon.</param>
    /// <param name="solidDefinition">base circle</param>
    /// <param name="topPoint">origin of the top circle</param>
    /// <param name="circumscribed">circles circumscribed/inscribed</param>
    public PolygonalAntiprismSolid(int polygonSides, Circle solidDefinition, Wb3fPoint topPoint, EPolygonToCircle circumscribed)
        : base(polygonSides, solidDefinition, topPoint, circumscribed)
    {
    }

    public override IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> wbFactory)
    {
        // Room for eight copies of the polygon (four at the base, four at the top) plus two caps;
        // faces are two quads per side times four rings.
        IWrapperWesh<T, Wb3fPoint> wesh = wbFactory.Construct(Sides*2 + 2, Sides*2*4, false, false, true, false);

        //base polygon
        var polyLine = new WbPolyline3fClosed(Sides);
        if (Circumscribed == EPolygonToCircle.Circumscribed)
            polyLine.FillCircumscribedPolygon(Circle);
        else
            polyLine.FillInscribedPolygon(Circle);

        int vertexCount = polyLine.VertexLength;
        // This is the polyline's own array, so refilling the polyline later overwrites these same
        // points in place.
        Wb3fPoint[] polyLineVertices = polyLine.UncoverPrivateVertexArray(); //Danger but improves performance

        //copy polyline four times
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, 0, vertexCount);
        // Each ring gets its own copy of the base points so the faces on either side can keep
        // separate vertices and normals.
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, vertexCount, vertexCount);
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, vertexCount*2, vertexCount);
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, vertexCount*3, vertexCount);

        //rotate circle and set vertices into wesh
        Circle rotatedCircle = Circle;
        rotatedCircle.Origin = (Wb3dPoint) Top;
        // Rotating by half a side angle puts each top vertex over the middle of a base edge, which
        // makes it an antiprism rather than a prism.
        rotatedCircle.Rotate(-Math.PI/(double) Sides);
        if (Circumscribed == EPolygonToCircle.Circumscribed)
            polyLine.FillCircumscribedPolygon(rotatedCircle);
        else
            polyLine.FillInscribedPolygon(rotatedCircle);
        // The refill above changed polyLineVertices in place, so these copies take the rotated top
        // polygon.
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, vertexCount*4, vertexCount);
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, vertexCount*5, vertexCount);
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, vertexCount*6, vertexCount);
        PointArray<Wb3fPoint>.CopyVertices(polyLineVertices, 0, wesh, vertexCount*7, vertexCount);

        //make faces
        SetDoubleQuadRingFaces<Wb3fPoint>(wesh, Sides, 0, Sides, Sides*2, Sides*4, Sides*5, Sides*6, 0);
        // The base cap uses the fourth base ring, starting at Sides*3, and takes face slot
        // Sides*2.
        SetSequentialFace<Wb3fPoint>(wesh, Sides,Sides*3,false, Sides*2);
        // The top cap uses the last ring and is reversed so that it faces the other way from the
        // base; it takes the last face slot.
        SetSequentialFace<Wb3fPoint>(wesh, Sides, Sides * 7, true, Sides*2 + 1);

        return wesh;
    }
}
