/*
 * Builds a closed solid of twelve pentagons on twenty vertices at the given radius, placed through
 * the given plane. MakeWesh gets an empty mesh from the factory, then FillWesh sets the per-thread
 * fill state and adds vertices through AddVertex, whose call order fixes the indices the
 * hard-coded faces use.
 */
using System;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Solids;

internal class PlaneSphereSolid : ISolid
{
	private Plane plane;

	private Wb3fPoint normal;

	private float radius;

	/// <summary>
	/// Fill state is kept per thread between FillWesh and AddVertex, so one instance can fill
	/// meshes on several threads at once.
	/// </summary>
	[ThreadStatic]
	private static int vertexIndex;

	[ThreadStatic]
	private static IWesh<Wb3fPoint> targetWesh;

	[ThreadStatic]
	private static IWesh<Wb2fPoint> coordinatesWesh;

	public PlaneSphereSolid(Plane plane, float sphereRadius)
	{
		// Only an invalid plane and a radius of exactly zero are rejected.
		if (!plane.IsValid)
		{
			throw new ArgumentException("plane");
		}
		this.plane = plane;
		this.normal = (Wb3fPoint)plane.Normal;
		if (sphereRadius == 0f)
		{
			throw new ArgumentOutOfRangeException("sphereRadius");
		}
		this.radius = sphereRadius;
	}

	public IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> factory)
	{
		// Sized for the 12 faces and 20 vertices that FillWesh writes by index.
		IWrapperWesh<T, Wb3fPoint> wrapperWesh = factory.Construct(12, 20, false, false, true, true);
		this.FillWesh(wrapperWesh);
		return wrapperWesh;
	}

	private void FillWesh(IWesh<Wb3fPoint> wesh)
	{
		vertexIndex = 0;
		targetWesh = wesh;
		coordinatesWesh = wesh.CoordinatesWesh;
		// Four rings of five, top to bottom, at fixed elevation angles; each ring steps 2π/5
		// around, and the two lower rings start π/5 round so their vertices fall between those
		// above.
		double num = 0.0;
		for (int i = 0; i < 5; i++)
		{
			this.AddVertex((double)this.radius * Math.Cos(num) * Math.Cos(0.9184381870105285), (double)this.radius * Math.Sin(num) * Math.Cos(0.9184381870105285), (double)this.radius * Math.Sin(0.9184381870105285), 0.0, 0.0);
			num += 1.2566370614359172;
		}
		num = 0.0;
		for (int i = 5; i < 10; i++)
		{
			this.AddVertex((double)this.radius * Math.Cos(num) * Math.Cos(0.18871053078356206), (double)this.radius * Math.Sin(num) * Math.Cos(0.18871053078356206), (double)this.radius * Math.Sin(0.18871053078356206), 0.0, 0.0);
			num += 1.2566370614359172;
		}
		num = 0.6283185307179586;
		for (int i = 10; i < 15; i++)
		{
			this.AddVertex((double)this.radius * Math.Cos(num) * Math.Cos(-0.18871053078356206), (double)this.radius * Math.Sin(num) * Math.Cos(-0.18871053078356206), (double)this.radius * Math.Sin(-0.18871053078356206), 0.0, 0.0);
			num += 1.2566370614359172;
		}
		num = 0.6283185307179586;
		for (int i = 15; i < 20; i++)
		{
			this.AddVertex((double)this.radius * Math.Cos(num) * Math.Cos(-0.9184381870105285), (double)this.radius * Math.Sin(num) * Math.Cos(-0.9184381870105285), (double)this.radius * Math.Sin(-0.9184381870105285), 0.0, 0.0);
			num += 1.2566370614359172;
		}
		// Face 0 caps the top ring; faces 1–5 each take two top-ring, two second-ring and one
		// third-ring vertex; faces 6–10 mirror this from the bottom ring; face 11 caps the bottom
		// ring in reverse order.
		wesh.SetFace(0, new WeshFace(new int[]
		{
			0,
			1,
			2,
			3,
			4
		}));
		wesh.SetFace(1, new WeshFace(new int[]
		{
			0,
			5,
			10,
			6,
			1
		}));
		wesh.SetFace(2, new WeshFace(new int[]
		{
			1,
			6,
			11,
			7,
			2
		}));
		wesh.SetFace(3, new WeshFace(new int[]
		{
			2,
			7,
			12,
			8,
			3
		}));
		wesh.SetFace(4, new WeshFace(new int[]
		{
			3,
			8,
			13,
			9,
			4
		}));
		wesh.SetFace(5, new WeshFace(new int[]
		{
			4,
			9,
			14,
			5,
			0
		}));
		wesh.SetFace(6, new WeshFace(new int[]
		{
			15,
			16,
			11,
			6,
			10
		}));
		wesh.SetFace(7, new WeshFace(new int[]
		{
			16,
			17,
			12,
			7,
			11
		}));
		wesh.SetFace(8, new WeshFace(new int[]
		{
			17,
			18,
			13,
			8,
			12
		}));
		wesh.SetFace(9, new WeshFace(new int[]
		{
			18,
			19,
			14,
			9,
			13
		}));
		wesh.SetFace(10, new WeshFace(new int[]
		{
			19,
			15,
			10,
			5,
			14
		}));
		wesh.SetFace(11, new WeshFace(new int[]
		{
			15,
			19,
			18,
			17,
			16
		}));
	}

	private void AddVertex(double x, double y, double z, double u, double v)
	{
		// Maps plane-frame coordinates out along the cached normal and stores at the next index,
		// so it is valid only after FillWesh has reset the state.
		Wb3dPoint wb3dPoint = this.plane.PointAt(x, y, z, (Wb3dPoint)this.normal);
		targetWesh.SetVertex(vertexIndex, (Wb3fPoint)wb3dPoint);
		vertexIndex++;
	}

	public IWesh<Wb3fPoint> MakeWesh()
	{
		return this.MakeWesh<Wesh>(WeshFactory.Instance);
	}
}
