/*
 * Stores an ARGB colour as four float channels and does the ICalculable arithmetic channel by
 * channel, so colours can be blended with the same generic helpers used for points. A
 * System.Drawing.Color comes in through the constructor or the Value setter and goes out through
 * the Value getter, which passes each channel through ToByte. The explicit ICalculable Value hands
 * out and replaces the raw float struct, so generic code never sees clamping. Length, distances
 * and dot products treat the colour as a four-dimensional vector and are computed in double before
 * any narrowing to float.
 */
using System;
using System.Drawing;
using Weaverbird.Geometry;

namespace Weaverbird.Numbers
{
	/// <summary>
	/// An ARGB colour with float channels on the 0..255 scale, so colours can be weighted, summed
	/// and averaged like points without rounding at each step. Channels may leave 0..255 on the
	/// way; Value clamps and rounds them.
	/// </summary>
	[Serializable]
	public struct WbDeepRgbColor : ICalculable<WbDeepRgbColor>, IEquatable<WbDeepRgbColor>, IPrecisionEquatable<WbDeepRgbColor>
	{
		public float A;

		public float R;

		public float G;

		public float B;

		/// <summary>
		/// Channels in alpha, red, green, blue order.
		/// </summary>
		public WbDeepRgbColor(float a, float r, float g, float b)
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		/// <summary>
		/// Color's byte channels convert to float exactly, so a colour written in and read back
		/// through Value is unchanged.
		/// </summary>
		public WbDeepRgbColor(Color color)
			: this( color.A, color.R, color.G, color.B )
		{
		}

		/// <summary>
		/// The colour with each channel rounded and clamped to 0..255.
		/// </summary>
		public Color Value
		{
			get { return Color.FromArgb( ToByte( A ), ToByte( R ), ToByte( G ), ToByte( B ) ); }
			set { this = new WbDeepRgbColor( value ); }
		}

		/// <summary>
		/// Explicit so that code holding a WbDeepRgbColor sees the Color-typed Value, while generic
		/// code through ICalculable gets the unclamped floats.
		/// </summary>
		WbDeepRgbColor ICalculable<WbDeepRgbColor>.Value
		{
			get { return this; }
			set { this = value; }
		}

		private static int ToByte(float channel)
		{
			// Math.Round on a double rounds halves to even, so 127.5 becomes 128 and 128.5 also
			// becomes 128; -3 then gives 0 and 300 gives 255.
			double rounded = Math.Round( (double) channel );
			if (rounded < 0) return 0;
			if (rounded > 255) return 255;
			// NaN fails both tests above and is taken as 0.
			return double.IsNaN( rounded ) ? 0 : (int) rounded;
		}

		public float Length
		{
			get { return (float) PreciseLength; }
		}

		public double PreciseLength
		{
			get { return Math.Sqrt( (double) A * A + (double) R * R + (double) G * G + (double) B * B ); }
		}

		public void Multiply(int scalar)
		{
			A *= scalar;
			R *= scalar;
			G *= scalar;
			B *= scalar;
		}

		public void Multiply(float scalar)
		{
			A *= scalar;
			R *= scalar;
			G *= scalar;
			B *= scalar;
		}

		public void Multiply(double scalar)
		{
			// Each product is formed in double and narrowed once, so a double scalar is not first
			// cut to float precision.
			A = (float) (A * scalar);
			R = (float) (R * scalar);
			G = (float) (G * scalar);
			B = (float) (B * scalar);
		}

		public void Negate()
		{
			A = -A;
			R = -R;
			G = -G;
			B = -B;
		}

		public void Subtract(WbDeepRgbColor value)
		{
			A -= value.A;
			R -= value.R;
			G -= value.G;
			B -= value.B;
		}

		public void Add(WbDeepRgbColor value)
		{
			A += value.A;
			R += value.R;
			G += value.G;
			B += value.B;
		}

		public void Add(WbDeepRgbColor value, float scalar)
		{
			A += value.A * scalar;
			R += value.R * scalar;
			G += value.G * scalar;
			B += value.B * scalar;
		}

		public void Add(WbDeepRgbColor value, double scalar)
		{
			A += (float) (value.A * scalar);
			R += (float) (value.R * scalar);
			G += (float) (value.G * scalar);
			B += (float) (value.B * scalar);
		}

		public float DistanceToSquared(WbDeepRgbColor value)
		{
			return (float) DistanceToSquaredP( value );
		}

		public double DistanceToSquaredP(WbDeepRgbColor value)
		{
			// Differences are taken in double; for example, from (255,255,0,0) to (255,0,0,0) the
			// sum is 255 squared, 65025.
			double a = A - value.A;
			double r = R - value.R;
			double g = G - value.G;
			double b = B - value.B;
			return a * a + r * r + g * g + b * b;
		}

		public float DistanceTo(WbDeepRgbColor value)
		{
			return (float) DistanceToP( value );
		}

		public double DistanceToP(WbDeepRgbColor value)
		{
			return Math.Sqrt( DistanceToSquaredP( value ) );
		}

		public float DotProductTo(WbDeepRgbColor value)
		{
			return (float) DotProductToP( value );
		}

		public double DotProductToP(WbDeepRgbColor value)
		{
			return (double) A * value.A + (double) R * value.R + (double) G * value.G + (double) B * value.B;
		}

		/// <summary>
		/// Exact comparison of the four channels.
		/// </summary>
		public bool Equals(WbDeepRgbColor other)
		{
			return A == other.A && R == other.R && G == other.G && B == other.B;
		}

		public override bool Equals(object obj)
		{
			return obj is WbDeepRgbColor && Equals( (WbDeepRgbColor) obj );
		}

		public bool Equals(WbDeepRgbColor other, IPrecision precision)
		{
			return precision.FloatCompare( A, other.A ) && precision.FloatCompare( R, other.R )
				&& precision.FloatCompare( G, other.G ) && precision.FloatCompare( B, other.B );
		}

		public bool Equals(object other, IPrecision precision)
		{
			return other is WbDeepRgbColor && Equals( (WbDeepRgbColor) other, precision );
		}

		public override int GetHashCode()
		{
			// The precision-based Equals can match colours whose hashes differ, so only the exact
			// Equals pairs with this hash.
			return A.GetHashCode() ^ (R.GetHashCode() << 7) ^ (G.GetHashCode() << 14) ^ (B.GetHashCode() << 21);
		}
	}
}
