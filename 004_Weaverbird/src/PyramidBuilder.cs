using System;
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Solids;

/// <summary>
/// A pyramid: one triangle per side of the base polygon, meeting at the top, and the base cap.
/// </summary>
internal class PyramidBuilder : IDefinitionSolid
{
	public PyramidBuilder(int sides, Circle circle, Wb3fPoint top, EPolygonToCircle polygonToCircle) : base(sides, circle, top, polygonToCircle)
	{
	}

	public override IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> factory)
	{
		// Sides + 1 faces. Vertices: three copies of the base polygon (two for the side
		// triangles, one for the cap) and Sides copies of the top, Sides * 4 in all, so every face
		// has vertices of its own, as in PrismSolid.
		IWrapperWesh<T, Wb3fPoint> wrapperWesh = factory.Construct(this.Sides + 1, this.Sides * 4, false, false, new Nullable<bool>(true), new Nullable<bool>(false));
		WbPolyline3fClosed wbPolyline3fClosed = new WbPolyline3fClosed(this.Sides);
		if (this.Circumscribed == EPolygonToCircle.Circumscribed)
		{
			wbPolyline3fClosed.FillCircumscribedPolygon(this.Circle);
		}
		else
		{
			wbPolyline3fClosed.FillInscribedPolygon(this.Circle);
		}
		Wb3fPoint[] array = wbPolyline3fClosed.UncoverPrivateVertexArray();
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, 0, this.Sides);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, this.Sides, this.Sides);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, this.Sides * 2, this.Sides);
		for (int i = this.Sides * 3; i < this.Sides * 4; i++)
		{
			wrapperWesh.SetVertex(i, this.Top);
		}
		// The side triangles are wound as the upper ring of PolygonalDomeSolid, facing outward;
		// the cap is reversed, as the bottom cap of PrismSolid.
		IDefinitionSolid.SetQuadRingFacesReversed<Wb3fPoint>(wrapperWesh, this.Sides, 0, this.Sides, this.Sides * 3, true, 0);
		IDefinitionSolid.SetSequentialFace<Wb3fPoint>(wrapperWesh, this.Sides, this.Sides * 2, false, this.Sides);
		return wrapperWesh;
	}
}
