/*
 * Pointer helpers for bulk work on int, double and float buffers.
 */
using Weaverbird.Geometry.IPoints;

internal static class UnsafeArrayOps
{
  /// <summary>
  /// Compacts [start, end) in place, keeping the order of the entries not equal to value, and
  /// returns how many were removed. Slots past the new end keep their old contents. E.g. removing 1
  /// from 1,2,1,3 leaves 2,3,1,3 and returns 2.
  /// </summary>
  internal static unsafe int RemoveValue(int* start, int* end, int value)
  {
    int* target = start;
    while (start != end)
    {
      if (*start != value)
        *target++ = *start;
      ++start;
    }
    return (int) (end - target);
  }

  internal static unsafe void CopyDoubles(double* destination, double* source, int count)
  {
    while (count-- != 0)
      *destination++ = *source++;
  }

  /// <summary>
  /// Averages count points, stored as consecutive float coordinates with the number per point taken
  /// from a default T, into double accumulators. E.g. (1,2,3) and (3,4,5) give (2,3,4).
  /// </summary>
  internal static unsafe void AccumulateAverage<T>(float* source, int count, double* result) where T : struct, IWbPoint<float>
  {
    T point = new T();
    int dimensions = point.Dimensions;
    float* sourceEnd = source + count * dimensions;
    double* resultEnd = result + dimensions;
    for (double* current = result; current < resultEnd; ++current)
      *current = 0.0;
    while (source < sourceEnd)
    {
      for (double* current = result; current < resultEnd; ++current)
        *current += *source++;
    }
    double factor = 1.0 / (double) count;
    for (double* current = result; current < resultEnd; ++current)
      *current *= factor;
  }
}
