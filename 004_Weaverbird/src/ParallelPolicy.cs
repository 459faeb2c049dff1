/*
 * Decides once, when the type initializes, whether to run in parallel: true only on machines with
 * more than one processor.
 */
using System;

internal class ParallelPolicy
{
  private static bool isParallel;

  static ParallelPolicy()
  {
    ParallelPolicy.isParallel = Environment.ProcessorCount > 1;
  }

  private ParallelPolicy()
  {
  }

  public static bool IsParallel
  {
    get
    {
      return ParallelPolicy.isParallel;
    }
  }
}
