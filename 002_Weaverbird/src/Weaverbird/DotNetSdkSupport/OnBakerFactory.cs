using RMA.OpenNURBS;
using Weaverbird.AbstractSupport;
using Weaverbird.Collections.Sequences;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Construction;
using Weaverbird.Scripting;

namespace Weaverbird.DotNetSdkSupport
{
    /// <summary>
    /// This factory creates a wesh kernel for onmeshbaker.
    /// </summary>
    public sealed class OnBakerFactory : IWeshFactory<OnMeshBaker, Wb3fPoint> {
        public OnBakerFactory()
        {
        }

        /// <summary>
        /// One shared instance; the factory holds no state of its own.
        /// </summary>
        private static OnBakerFactory _instance = new OnBakerFactory();

        /// <summary>
        /// The instance of this factory
        /// </summary>
        public static OnBakerFactory Instance
        {
            get {
                return _instance;
            }
        }

        /// <summary>
        /// Only triangles and quads are accepted
        /// </summary>
        public WeshFacesNgons FacesSupport
        {
            // Only faces of three or four sides are passed to Construct; n-gons are triangulated
            // first.
            get { 
                return WeshFacesNgons.TrisAndQuads;
            }
        }

        /// <summary>
        /// This kernel does not support random access writing
        /// </summary>
        public bool SupportsRandomAccess
        {
            get {
                return false;
            }
        }

        public IWrapperWesh<OnMeshBaker, Wb3fPoint> Construct( int faces, int vertices, bool hasCoords, bool hasColors, bool? isClosed, bool? isWelded )
        {
            // Only OnMeshWesh2 is built; its third argument is always false, whatever the caller
            // requests.
            return new OnMeshWesh2(faces, vertices, false, hasCoords, hasColors, isClosed, isWelded);
                
        }

    }
}
