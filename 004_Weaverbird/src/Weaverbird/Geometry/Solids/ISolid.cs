/*
 * Solid that builds its mesh form, either through a supplied wesh factory that produces a wrapper
 * over T or as a plain Wb3fPoint wesh.
 */
using Weaverbird.Geometry.Surfaces;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IPoints;
using Weaverbird.AbstractSupport;

namespace Weaverbird.Geometry.Solids
{
    public interface ISolid
    {
        IWrapperWesh<T, Wb3fPoint> MakeWesh<T>(IWeshFactory<T, Wb3fPoint> weshFactory);
        IWesh<Wb3fPoint> MakeWesh();
    }
}
