/*
 * Factory that constructs a NURBS surface of TSurfType from control vertex counts and orders in
 * the U and V directions.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry.Surfaces
{
    public interface ISurfaceFactory<TSurfType>
    {
        INurbsSurface3f<TSurfType> Construct(
                int vertexCountU,
                int vertexCountV,
                int orderU,
                int orderV          );
    }
}
