using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IPoints
{
    /// <summary>
    /// An array that is mutable.
    /// </summary>
    public interface IVertex3fAggregate<T> : IReadOnlyVertex3fAggregate<T>
        where T : Weaverbird.Numbers.ICalculable<T>, IPrecisionEquatable<T>
    {
        void SetVertex(int index, T value);
    }
}
