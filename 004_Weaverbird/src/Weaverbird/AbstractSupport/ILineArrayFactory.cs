/*
 * Factory contract that creates an ILineArray of T from an initial capacity.
 */
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.AbstractSupport
{
    public interface ILineArrayFactory<T>
    {
        ILineArray<T> Construct(int initialCapacity);
    }
}
