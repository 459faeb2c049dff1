/*
 * Declares a read-only vertex aggregate that also reports a boolean state through IsFlagged.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;

internal interface IFlaggedVertexAggregate<T> : IReadOnlyVertex3fAggregate<T>
    where T : struct, ICalculable<T>, IPrecisionEquatable<T>
{
    bool IsFlagged { get; }
}
