/*
 * Builds an n-sided prism mesh from a base circle and a top point, using a polygon inscribed in or
 * circumscribed about the circle. Each ring of n points is stored three times, so the side quads
 * and the caps each get their own vertices. The factory is asked for Sides+2 faces and 6·Sides
 * vertices, e.g. 8 faces and 36 vertices for a hexagon.
 */
using System;
using Weaverbird;
using Weaverbird.AbstractSupport;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Solids;

internal class PrismSolid : IDefinitionSolid
{
	public PrismSolid(int sides, Circle circle, Wb3fPoint top, EPolygonToCircle polygonToCircle) : base(sides, circle, top, polygonToCircle)
	{
	}

	public override IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> factory)
	{
		IWrapperWesh<T, Wb3fPoint> wrapperWesh = factory.Construct(this.Sides + 2, this.Sides * 2 * 3, false, false, new Nullable<bool>(true), new Nullable<bool>(false));
		WbPolyline3fClosed wbPolyline3fClosed = new WbPolyline3fClosed(this.Sides);
		if (this.Circumscribed == EPolygonToCircle.Circumscribed)
		{
			wbPolyline3fClosed.FillCircumscribedPolygon(this.Circle);
		}
		else
		{
			wbPolyline3fClosed.FillInscribedPolygon(this.Circle);
		}
		int vertexLength = wbPolyline3fClosed.VertexLength;
		// This array is read again after the second fill, so it is the polyline's live buffer; all
		// bottom copies must be taken before refilling.
		Wb3fPoint[] array = wbPolyline3fClosed.UncoverPrivateVertexArray();
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, 0, vertexLength);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, vertexLength, vertexLength);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, vertexLength * 2, vertexLength);
		Circle circle = this.Circle;
		// The top ring is the same polygon with the circle's origin set to Top.
		circle.Origin = (Wb3dPoint)this.Top;
		if (this.Circumscribed == EPolygonToCircle.Circumscribed)
		{
			wbPolyline3fClosed.FillCircumscribedPolygon(circle);
		}
		else
		{
			wbPolyline3fClosed.FillInscribedPolygon(circle);
		}
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, vertexLength * 3, vertexLength);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, vertexLength * 4, vertexLength);
		PointArray<Wb3fPoint>.CopyVertices(array, 0, wrapperWesh, vertexLength * 5, vertexLength);
		// Face slots 0..n-1 take the side quads built from the blocks at 0, n, 3n and 4n. Slots n
		// and n+1 take the bottom cap (block 2n) and the top cap (block 5n), with opposite flags.
		IDefinitionSolid.SetOffsetQuadRingFaces<Wb3fPoint>(wrapperWesh, this.Sides, 0, this.Sides, this.Sides * 3, this.Sides * 4, true, 0);
		IDefinitionSolid.SetSequentialFace<Wb3fPoint>(wrapperWesh, this.Sides, this.Sides * 2, false, this.Sides);
		IDefinitionSolid.SetSequentialFace<Wb3fPoint>(wrapperWesh, this.Sides, this.Sides * 5, true, this.Sides + 1);
		return wrapperWesh;
	}
}
