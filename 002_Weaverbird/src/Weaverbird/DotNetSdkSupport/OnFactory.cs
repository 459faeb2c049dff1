/*
 * Singleton factory that builds Rhino-backed containers when generic Weaverbird code asks for
 * them: line arrays, point arrays, polyline arrays and OnMesh-wrapping weshes. Each Construct is
 * an explicit interface implementation, so it can only be reached through the interface types,
 * such as the IFullFactory returned by Instance. The factory advertises triangle and quad faces
 * only, with no random access.
 */
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using RMA.OpenNURBS;
namespace Weaverbird.DotNetSdkSupport
{
	public sealed class OnFactory : ILineArrayFactory<OnLine>, IPointArrayFactory<Wb3fPoint, On3dPoint>, IPolylineArrayFactory<OnPolyline>, IWeshFactory<OnMesh, Wb3fPoint>, IFullFactory<On3dPoint, OnLine, OnPolyline, OnMesh>
	{
		private OnFactory()
		{
		}
		public WeshFacesNgons FacesSupport
		{
			get
			{
				return WeshFacesNgons.TrisAndQuads;
			}
		}
		public bool SupportsRandomAccess
		{
			get
			{
				return false;
			}
		}
		ILineArray<OnLine> ILineArrayFactory<OnLine>.Construct(int c)
		{
			return new OnLineArray(c);
		}
		IPointArray<Wb3fPoint, On3dPoint> IPointArrayFactory<Wb3fPoint, On3dPoint>.Construct(int c)
		{
			return new PointArray2(c);
		}
		/// <summary>
		/// Builds a point array over the caller's existing list instead of allocating a new one by
		/// count.
		/// </summary>
		IPointArray<Wb3fPoint, On3dPoint> IPointArrayFactory<Wb3fPoint, On3dPoint>.Wrap(System.Collections.Generic.IList<On3dPoint> list)
		{
			return new PointArray2(list);
		}
		IPolylineArray<OnPolyline> IPolylineArrayFactory<OnPolyline>.Construct(int c)
		{
			return new OnPolylineArray(c);
		}
		IWrapperWesh<OnMesh, Wb3fPoint> IWeshFactory<OnMesh, Wb3fPoint>.Construct(int faces, int vertices, bool hasCoords, bool hasColors, bool? isClosed, bool? isWelded)
		{
			// hasCoords, hasColors, isClosed and isWelded are passed through unchanged, after a
			// fixed false in the third position.
			return new OnMeshWesh2(faces, vertices, false, hasCoords, hasColors, isClosed, isWelded);
		}
		public static IFullFactory<On3dPoint, OnLine, OnPolyline, OnMesh> Instance
		{
			get
			{
				return OnFactory.instance;
			}
		}
		private static IFullFactory<On3dPoint, OnLine, OnPolyline, OnMesh> instance = new OnFactory();
	}
}
