using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Numbers;

internal sealed class PointPair<T> where T : struct, ICalculable<T>, IEquatable<T>, IWbPoint<float>
{
  public T End;
  public T Start;

  private PointPair()
  {
  }

  private PointPair(T start, T end)
  {
    this.Start = start;
    this.End = end;
  }

  /// <summary>
  /// The region without bounds: Start is minus infinity and End plus infinity on every axis.
  /// </summary>
  public static PointPair<T> Unbounded()
  {
    PointPair<T> pair = new PointPair<T>();
    pair.Start.SetAllCoordinates(float.NegativeInfinity);
    pair.End.SetAllCoordinates(float.PositiveInfinity);
    return pair;
  }

  public PointPair<T> Reverse()
  {
    return new PointPair<T>(this.End, this.Start);
  }

  public override string ToString()
  {
    return this.Start.ToString() + "\n" + this.End.ToString() + "\n";
  }
}
