using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// Standard implmentation.
    /// </summary>
    public class WeshFactory : IWeshFactory<Wesh, Wb3fPoint>
    {
        /// <summary>
        /// Private so that Instance stays the only factory.
        /// </summary>
        private WeshFactory()
        {
        }

        private static WeshFactory _instance = new WeshFactory();

        public WeshFacesNgons FacesSupport
        {
            // Faces of any vertex count are accepted.
            get { return WeshFacesNgons.NgonAnyType; }
        }

        public bool SupportsRandomAccess
        {
            get { return true; }
        }

        public IWrapperWesh<Wesh, Wb3fPoint> Construct( int faceCount, int vertexCount )
        {
            // Both nullable options are left null.
            return new Wesh( faceCount, vertexCount, default( bool? ), default( bool? ) );
        }

        public IWrapperWesh<Wesh, Wb3fPoint> Construct( int faceCount, int vertexCount, bool hasCoordinates, bool hasColors, bool? isClosed, bool? isWelded )
        {
            return new Wesh( faceCount, vertexCount, false, hasCoordinates, hasColors, isClosed, isWelded );
        }

        public static WeshFactory Instance
        {
            get { return _instance; }
        }
    }
}
