/*
 * Combines values by plain addition, ignoring the index.
 */
using Weaverbird.Numbers;

internal struct SumCombiner<T> : IInterpolator<T> where T : struct, ICalculable<T>
{
    public T Interpolate(int index, T first, T second)
    {
        first.Add(second);
        return first;
    }
}
