using System;

namespace Weaverbird.Numbers
{
	/// <summary>
	/// Number tests, array fills and the generic point blends the weavers share.
	/// </summary>
	internal static class NumberUtil
	{
		/// <summary>
		/// Below this magnitude a double counts as zero in Zero and NonZero.
		/// </summary>
		private const double ZeroTolerance = 1E-12;

		/// <summary>
		/// False for NaN and both infinities.
		/// </summary>
		public static bool IsValid(this float value)
		{
			return !float.IsNaN( value ) && !float.IsInfinity( value );
		}

		public static bool IsValid(this double value)
		{
			return !double.IsNaN( value ) && !double.IsInfinity( value );
		}

		public static bool Zero(double value)
		{
			return Math.Abs( value ) < ZeroTolerance;
		}

		/// <summary>
		/// The exact complement of Zero; NaN counts as non-zero.
		/// </summary>
		public static bool NonZero(double value)
		{
			return !Zero( value );
		}

		public static double Square(double value)
		{
			return value * value;
		}

		public static double Clamp(double value, double min, double max)
		{
			if( value < min ) return min;
			if( value > max ) return max;
			return value;
		}

		/// <summary>
		/// n(n + 1) / 2, the count of points in a triangle with n rows; for example 6 for n = 3.
		/// </summary>
		public static int TriangularNumber(int n)
		{
			return n * (n + 1) / 2;
		}

		/// <summary>
		/// Midpoint of a and b.
		/// </summary>
		public static T Average<T>(T a, T b) where T : struct, ICalculable<T>
		{
			a.Add( b );
			a.Multiply( 0.5f );
			return a;
		}

		/// <summary>
		/// a at t = 0, b at t = 1, a + (b - a) t in between and beyond.
		/// </summary>
		public static T Interpolate<T>(T a, T b, float t) where T : struct, ICalculable<T>
		{
			a.Multiply( 1f - t );
			a.Add( b, t );
			return a;
		}

		/// <summary>
		/// a wa + b wb.
		/// </summary>
		public static T Plus<T>(T a, float wa, T b, float wb) where T : struct, ICalculable<T>
		{
			a.Multiply( wa );
			a.Add( b, wb );
			return a;
		}

		public static void FillArray(int[] array, int value)
		{
			for( int i = 0; i < array.Length; i++ )
				array[i] = value;
		}

		/// <summary>
		/// Writes the identity 0, 1, 2, ... into the array.
		/// </summary>
		public static void FillIntegerArray(int[] array)
		{
			for( int i = 0; i < array.Length; i++ )
				array[i] = i;
		}

		public static int[] FillNewIntegerArray(int length)
		{
			int[] array = new int[length];
			FillIntegerArray( array );
			return array;
		}

		public static int[] FillNewIntegerArrayWith(int length, int value)
		{
			int[] array = new int[length];
			FillArray( array, value );
			return array;
		}

		public static void ReverseEntries<T>(T[] array)
		{
			Array.Reverse( array );
		}
	}
}
