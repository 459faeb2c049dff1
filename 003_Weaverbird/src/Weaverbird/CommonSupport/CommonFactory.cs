/*
 * Supplies the Rhino-side objects that generic geometry code builds on: mesh wrappers and point,
 * polyline and line arrays, all from one shared singleton. Callers reach it through Instance,
 * which is typed as IFullFactory, so the explicitly implemented Construct and Wrap members can
 * only be called through the matching interface.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Line = Rhino.Geometry.Line;

namespace Weaverbird.CommonSupport
{
	public class CommonFactory : ILineArrayFactory<Line>, IPointArrayFactory<Wb3fPoint, Point3d>, IPolylineArrayFactory<Polyline>, IFullFactory<Point3d, Line, Polyline, Mesh>, IWeshFactory<Mesh, Wb3fPoint>
	{
		private CommonFactory() { }
		static private IFullFactory<Point3d, Line, Polyline, Mesh> _instance = new CommonFactory();
		static public IFullFactory<Point3d, Line, Polyline, Mesh> Instance
		{
			get
			{
				return _instance;
			}
		}

		#region IWeshFactory<Mesh,Wb3fPoint> Members
		/// <summary>
		/// Builds an empty MeshWrapper sized for the given face and vertex counts, passing the
		/// nullable closed and welded flags on unchanged.
		/// </summary>
		public IWrapperWesh<Mesh, Wb3fPoint> Construct(int faces, int vertices, bool hasCoords, bool hasColor, bool? isClosed, bool? isWelded)
		{
			return new MeshWrapper(faces, vertices, hasCoords, hasColor, isClosed, isWelded);
		}
		/// <summary>
		/// Declares triangle and quad faces only, and no random access.
		/// </summary>
		public WeshFacesNgons FacesSupport { get { return WeshFacesNgons.TrisAndQuads; } }
		public bool SupportsRandomAccess { get { return false; } }
		#endregion
		#region IPointArrayFactory<Wb3fPoint,Point3d> Members

		IPointArray<Wb3fPoint, Point3d> IPointArrayFactory<Wb3fPoint, Point3d>.Construct(int c)
		{
			return new Point3dArray(c);
		}

		IPointArray<Wb3fPoint, Point3d> IPointArrayFactory<Wb3fPoint, Point3d>.Wrap(IList<Point3d> list)
		{
			// Point3d arrays are wrapped directly. Any other list is wrapped through reflection in
			// a PointListArray closed over the list's runtime type, so a List<Point3d> yields
			// PointListArray<List<Point3d>>. Null input returns null.
			Point3d[] isArray = list as Point3d[];
			if (isArray != null)
				return new Point3dArray(isArray);
			if (list != null)
				return (IPointArray<Wb3fPoint, Point3d>)Activator.CreateInstance(typeof(PointListArray<>).MakeGenericType(list.GetType()), list);
			return null;
		}

		#endregion


		#region IPolylineArrayFactory<Polyline> Members

		IPolylineArray<Polyline> IPolylineArrayFactory<Polyline>.Construct(int c)
		{
			return new PolylineArray(c);
		}

		#endregion

		#region ILineArrayFactory<Line> Members

		ILineArray<Line> ILineArrayFactory<Line>.Construct(int c)
		{
			return new LineArray(c);
		}

		#endregion
	}
}
