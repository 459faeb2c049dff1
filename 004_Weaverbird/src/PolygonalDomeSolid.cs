/*
 * Builds a solid from a polygon on the circle joined to a top point and to that point's mirror
 * through the circle's centre. Vertices are laid out in blocks of Sides: four copies of the
 * polygon, then Sides copies of the top, then Sides copies of the mirrored point.
 */
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Solids;

internal class PolygonalDomeSolid : IDefinitionSolid
{
	public PolygonalDomeSolid(int sides, Circle circle, Wb3fPoint top, EPolygonToCircle polygonToCircle) : base(sides, circle, top, polygonToCircle)
	{
	}

	public override IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> factory)
	{
		IWrapperWesh<T, Wb3fPoint> wrapperWesh = factory.Construct(base.Sides * 2, base.Sides * 2 + base.Sides * 4, false, false, true, false);
		WbPolyline3fClosed wbPolyline3fClosed = new WbPolyline3fClosed(base.Sides);
		if (this.Circumscribed == EPolygonToCircle.Circumscribed)
		{
			wbPolyline3fClosed.FillCircumscribedPolygon(this.Circle);
		}
		else
		{
			wbPolyline3fClosed.FillInscribedPolygon(this.Circle);
		}
		Wb3fPoint[] array = wbPolyline3fClosed.UncoverPrivateVertexArray();
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, 0, base.Sides);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, base.Sides, base.Sides);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, base.Sides * 2, base.Sides);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, base.Sides * 3, base.Sides);
		for (int i = base.Sides * 4; i < base.Sides * 5; i++)
		{
			wrapperWesh.SetVertex(i, this.Top);
		}
		// Reflects Top through the circle origin: origin (0,0,0) and Top (0,0,5) give (0,0,−5).
		Wb3fPoint vertex = (Wb3fPoint)(this.Circle.Origin - ((Wb3dPoint)this.Top - this.Circle.Origin));
		for (int i = base.Sides * 5; i < base.Sides * 6; i++)
		{
			wrapperWesh.SetVertex(i, vertex);
		}
		// The calls draw on separate blocks (0 and Sides with apex block 4·Sides, then 2·Sides and
		// 3·Sides with 5·Sides), so the two halves share no vertex indices.
		IDefinitionSolid.SetQuadRingFacesReversed(wrapperWesh, base.Sides, 0, base.Sides, base.Sides * 4, true, 0);
		IDefinitionSolid.SetQuadRingFaces(wrapperWesh, base.Sides, base.Sides * 2, base.Sides * 3, base.Sides * 5, true, base.Sides);
		return wrapperWesh;
	}
}
