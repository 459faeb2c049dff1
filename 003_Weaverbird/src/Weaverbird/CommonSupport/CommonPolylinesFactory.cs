/*
 * Provides the singleton factory that lets generic mesh code write its result as an array of
 * polyline curves, accepting n-gon faces of any type and offering no random access.
 */
using Rhino.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.AbstractSupport;

namespace Weaverbird.CommonSupport
{
	public class CommonPolylinesFactory : IWeshFactory<PolylineCurve[], Wb3fPoint>
	{
		private CommonPolylinesFactory() { }
		static private CommonPolylinesFactory commonPolylinesFactory = new CommonPolylinesFactory();
		static public CommonPolylinesFactory Instance
		{
			get
			{
				return commonPolylinesFactory;
			}
		}
		#region IWeshFactory<PolylineCurve[],Wb3fPoint> Members
		IWrapperWesh<PolylineCurve[], Wb3fPoint> IWeshFactory<PolylineCurve[], Wb3fPoint>.Construct(int faces, int vertices, bool hasCoords, bool hasColors, bool? isClosed, bool? isWelded)
		{
			// Only the face count, vertex count and hasCoords reach the wrapper; the color, closed
			// and welded flags are not passed on.
			return new RhinoPolylineCurveArrayWrapper(faces, vertices, hasCoords);
		}
		public WeshFacesNgons FacesSupport { get { return WeshFacesNgons.NgonAnyType; } }
		public bool SupportsRandomAccess { get { return false; } }
		#endregion
	}
}
