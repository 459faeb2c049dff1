/*
 * Helpers for picking prime sizes. PrimeAtLeast returns the first entry of a fixed ascending table
 * that is not below the request. Only past the largest entry does it fall back to NextPrime, which
 * searches by trial division.
 */
using System;

internal static class PrimeNumbers
{
  private static readonly int[] primes = new int[34]
  {
    11,
    19,
    37,
    73,
    109,
    163,
    251,
    367,
    557,
    823,
    1237,
    1861,
    2777,
    4177,
    6247,
    9371,
    14057,
    21089,
    31627,
    47431,
    71143,
    106721,
    160073,
    240101,
    360163,
    540217,
    810343,
    1215497,
    1823231,
    2734867,
    4102283,
    6153409,
    9230113,
    13845163
  };

  public static bool IsPrime(int value)
  {
    // Odd values are tested against odd divisors up to the square root. Among even values, only 2
    // passes.
    if ((value & 1) != 0)
    {
      int limit = (int) Math.Sqrt((double) value);
      for (int divisor = 3; divisor <= limit; divisor += 2)
      {
        if (value % divisor == 0)
          return false;
      }
      return true;
    }
    return value == 2;
  }

  public static int NextPrime(int value)
  {
    int candidate;
    // value | 1 gives the first odd number not below value, e.g. 20 becomes 21.
    for (candidate = value | 1; candidate < int.MaxValue; candidate += 2)
    {
      if (PrimeNumbers.IsPrime(candidate))
        return candidate;
    }
    return value;
  }

  public static int PrimeAtLeast(int value)
  {
    int index;
    for (index = 0; index < PrimeNumbers.primes.Length; ++index)
    {
      // E.g. a request of 100 returns 109.
      if (value <= PrimeNumbers.primes[index])
        return PrimeNumbers.primes[index];
    }
    return PrimeNumbers.NextPrime(value);
  }
}
