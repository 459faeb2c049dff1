/*
 * Equality under an IPrecision supplied by the caller, with an object overload and a typed
 * overload for T.
 */
using Weaverbird.Numbers;

namespace Weaverbird.Geometry
{
    public interface IPrecisionEquatable
    {
        bool Equals(object other, IPrecision precision);
    }

    public interface IPrecisionEquatable<T> : IPrecisionEquatable
    {
        bool Equals(T other, IPrecision precision);
    }
}
