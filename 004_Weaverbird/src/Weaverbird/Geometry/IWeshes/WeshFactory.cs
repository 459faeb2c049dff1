/*
 * Builds Wesh meshes through the factory interface, passing the vertex and face counts and the
 * flags straight through to Wesh constructors. The constructor is private, so code uses the single
 * shared Instance. The factory reports that faces of any polygon type are supported and that
 * random access is available.
 */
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
        private WeshFactory()
        {
        }

        private static WeshFactory _instance = new WeshFactory();

        public WeshFacesNgons FacesSupport
        {
            get { return WeshFacesNgons.NgonAnyType; }
        }

        public bool SupportsRandomAccess
        {
            get { return true; }
        }

        public IWrapperWesh<Wesh, Wb3fPoint> Construct( int vertexCount, int faceCount )
        {
            return new Wesh( vertexCount, faceCount, default( bool? ), default( bool? ) );
        }

        public IWrapperWesh<Wesh, Wb3fPoint> Construct( int vertexCount, int faceCount, bool flag1, bool flag2, bool? option1, bool? option2 )
        {
            return new Wesh( vertexCount, faceCount, false, flag1, flag2, option1, option2 );
        }

        public static WeshFactory Instance
        {
            get { return _instance; }
        }
    }
}
