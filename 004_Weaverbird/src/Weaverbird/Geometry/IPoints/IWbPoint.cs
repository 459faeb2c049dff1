/*
 * Point contract that exposes its number of dimensions; for struct coordinate types it adds an
 * indexer per coordinate and a setter that fills all of them.
 */
using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IPoints
{
    public interface IWbPoint
    {
        int Dimensions { get;}
    }
    public interface IWbPoint<T> : IWbPoint
        where T : struct
    {
        T this[int index] { get; set;}
        void SetAllCoordinates(T value);
    }
}
