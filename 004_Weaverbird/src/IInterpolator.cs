/// <summary>
/// Computes a value of type T from an integer step, a start and an end.
/// </summary>
internal interface IInterpolator<T>
{
    T Interpolate(int step, T start, T end);
}
