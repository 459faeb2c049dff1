/*
 * Singleton wesh factory whose wrappers store faces as closed polylines, so a face may have any
 * number of vertices. Construct uses only the face and vertex counts; the coordinate, colour,
 * closed and welded arguments are ignored.
 */
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
namespace Weaverbird.DotNetSdkSupport
{
	public sealed class OnNgonAwareFactory : IWeshFactory<OnPolylineArray, Wb3fPoint>
	{
		private OnNgonAwareFactory()
		{
		}
		public WeshFacesNgons FacesSupport
		{
			get
			{
				return WeshFacesNgons.NgonAnyType;
			}
		}
		public bool SupportsRandomAccess
		{
			get
			{
				return false;
			}
		}
		public IWrapperWesh<OnPolylineArray, Wb3fPoint> Construct(int faces, int vertices, bool hasCoords, bool hasColors, bool? isClosed, bool? isWelded)
		{
			return new PolylineWeshWrapper(faces, vertices);
		}
		public static OnNgonAwareFactory Instance
		{
			get
			{
				return OnNgonAwareFactory.instance;
			}
		}
		private static OnNgonAwareFactory instance = new OnNgonAwareFactory();
	}
}
