using Weaverbird.Geometry;

namespace Weaverbird.Logic
{
    /// <summary>
    /// Converts between two calculable value types in both directions. It is meant for a struct
    /// with no state, whose default value does the work.
    /// </summary>
    public interface ITypeTranslator<T, U> : IFreeTypeTranslator<T, U>
        where T : struct, Numbers.ICalculable<T>, IPrecisionEquatable<T>
        where U : struct, Numbers.ICalculable<U>, IPrecisionEquatable<U>
    {
    }
}
