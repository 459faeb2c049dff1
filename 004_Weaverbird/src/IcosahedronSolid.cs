/*
 * Builds a 12-vertex, 20-triangle icosahedron of the given radius in the local frame of a plane,
 * along with one 2D texture coordinate per vertex. The vertices go in this order: top pole, an
 * upper ring of five, a lower ring of five rotated half a step, then the bottom pole. Twenty fixed
 * index triples then connect them. BuildIcosahedron stores the write cursor and both target meshes
 * in thread-static fields, and AddVertex reads them. AddVertex therefore only works after
 * BuildIcosahedron has set them on the same thread, and builds running on separate threads do not
 * share a cursor.
 */
using System;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Solids;

internal class IcosahedronSolid : ISolid
{
	/// <summary>
	/// 2π/5, the angle between neighbouring vertices of a five-vertex ring.
	/// </summary>
	private const double AngleStep = 1.2566370614359172;

	private const double LatitudeAngle = 0.46364760398864746;

	/// <summary>
	/// Ring radius and height are fractions of the sphere radius. Since 0.894² + 0.447² = 1, ring
	/// vertices lie on the sphere.
	/// </summary>
	private const double UpperRingRadius = 0.8944271802902222;

	private const double LowerRingRadius = 0.8944271802902222;

	private const double UpperRingHeight = 0.4472135901451111;

	private const double LowerRingHeight = -0.4472135901451111;

	private Plane plane;

	private Wb3dPoint normal;

	private double radius;

	[ThreadStatic]
	private static int vertexIndex;

	[ThreadStatic]
	private static IWesh<Wb3fPoint> targetWesh;

	[ThreadStatic]
	private static IWesh<Wb2fPoint> coordinatesWesh;

	public IcosahedronSolid(Plane plane, double sphereRadius)
	{
		if (!plane.IsValid)
		{
			throw new ArgumentException("plane");
		}
		this.plane = plane;
		this.normal = plane.Normal;
		// Only exactly 0.0 is rejected; any other value is stored as given and scales every
		// coordinate.
		if (sphereRadius == 0.0)
		{
			throw new ArgumentOutOfRangeException("sphereRadius");
		}
		this.radius = sphereRadius;
	}

	public IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> factory)
	{
		// The counts 20 and 12 match the 20 faces and 12 vertices that BuildIcosahedron writes.
		IWrapperWesh<T, Wb3fPoint> wrapperWesh = factory.Construct(20, 12, true, false, true, true);
		IWesh<Wb3fPoint> wrapper = wrapperWesh;
		this.BuildIcosahedron(wrapper);
		return wrapperWesh;
	}

	private void BuildIcosahedron(IWesh<Wb3fPoint> wesh)
	{
		// The cursor resets so vertex and coordinate indices start at 0 on every build, including
		// repeated builds on the same thread.
		vertexIndex = 0;
		targetWesh = wesh;
		coordinatesWesh = wesh.CoordinatesWesh;
		// Top pole, vertex 0, with texture coordinate (0, 1).
		this.AddVertex(0.0, 0.0, (float)this.radius, 0f, 1f);
		double num = 0.0;
		for (int i = 1; i < 6; i++)
		{
			// Upper ring vertices 1–5 sit at angles 0, 72, 144, 216 and 288 degrees, with u = 0.2,
			// 0.4, 0.6, 0.8 and 1.0.
			this.AddVertex(this.radius * Math.Cos(num) * 0.8944271802902222, this.radius * Math.Sin(num) * 0.8944271802902222, this.radius * 0.4472135901451111, 0.2f * (float)i, 0.647584f);
			num += 1.2566370614359172;
		}
		// Starting the lower ring at π/5 (36°) places each lower vertex midway between two upper
		// ones. Its u values are likewise shifted by 0.1, giving 0.1, 0.3, … 0.9.
		num = 0.6283185307179586;
		for (int j = 1; j < 6; j++)
		{
			this.AddVertex(this.radius * Math.Cos(num) * 0.8944271802902222, this.radius * Math.Sin(num) * 0.8944271802902222, this.radius * -0.4472135901451111, 0.2f * (float)j - 0.1f, 0.352416f);
			num += 1.2566370614359172;
		}
		// Bottom pole, vertex 11, with texture coordinate (0, 0).
		this.AddVertex(0.0, 0.0, -(float)this.radius, 0f, 0f);
		// Faces 0–4 fan around the top pole, faces 5–14 form the band between the two rings, and
		// faces 15–19 fan around the bottom pole, vertex 11.
		wesh.SetFace(0, 0, 1, 2);
		wesh.SetFace(1, 0, 2, 3);
		wesh.SetFace(2, 0, 3, 4);
		wesh.SetFace(3, 0, 4, 5);
		wesh.SetFace(4, 0, 5, 1);
		wesh.SetFace(5, 1, 5, 10);
		wesh.SetFace(6, 1, 6, 2);
		wesh.SetFace(7, 1, 10, 6);
		wesh.SetFace(8, 2, 6, 7);
		wesh.SetFace(9, 2, 7, 3);
		wesh.SetFace(10, 3, 7, 8);
		wesh.SetFace(11, 3, 8, 4);
		wesh.SetFace(12, 4, 8, 9);
		wesh.SetFace(13, 4, 9, 5);
		wesh.SetFace(14, 5, 9, 10);
		wesh.SetFace(15, 6, 10, 11);
		wesh.SetFace(16, 6, 11, 7);
		wesh.SetFace(17, 7, 11, 8);
		wesh.SetFace(18, 8, 11, 9);
		wesh.SetFace(19, 9, 11, 10);
	}

	private void AddVertex(double x, double y, double z, float u, float v)
	{
		// Local x, y, z are mapped through the plane, so the solid is centred on the plane's
		// origin and its pole axis follows the stored normal.
		Wb3fPoint value = (Wb3fPoint)this.plane.PointAt(x, y, z, this.normal);
		targetWesh.SetVertex(vertexIndex, value);
		IWesh<Wb2fPoint> coordinates = coordinatesWesh;
		int num = vertexIndex;
		// Post-increment means the position and its texture coordinate share one index, and the
		// next call writes the following slot.
		vertexIndex = num + 1;
		coordinates.SetVertex(num, new Wb2fPoint(u, v));
	}

	public IWesh<Wb3fPoint> MakeWesh()
	{
		return this.MakeWesh<Wesh>(WeshFactory.Instance);
	}
}
