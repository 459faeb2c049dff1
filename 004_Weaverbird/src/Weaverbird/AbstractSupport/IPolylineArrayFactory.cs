/*
 * Factory contract that creates an IPolylineArray of T from an initial capacity.
 */
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.AbstractSupport
{
    public interface IPolylineArrayFactory<T>
    {
        IPolylineArray<T> Construct(int initialCapacity);
    }
}
