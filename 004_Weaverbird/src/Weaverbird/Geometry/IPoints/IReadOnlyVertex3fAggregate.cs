using Weaverbird.Numbers;

namespace Weaverbird.Geometry.IPoints
{
    /// <summary>
    /// Aggregates of vertexes that can be only read back.
    /// </summary>
    public interface IReadOnlyVertex3fAggregate<T>
        where T : Weaverbird.Numbers.ICalculable<T>, IPrecisionEquatable<T>
    {
        int VertexLength { get;}
        T VertexAt(int index);
        /// <summary>
        /// Null means the welded state is not yet known.
        /// </summary>
        bool? IsWelded { get;}
    }
}
