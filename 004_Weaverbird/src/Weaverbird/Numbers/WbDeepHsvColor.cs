using System;
using Weaverbird.Geometry;

namespace Weaverbird.Numbers
{
	/// <summary>
	/// A colour as alpha (0..255), hue (degrees), saturation and value (0..1), all float, so
	/// colours can be weighted and averaged in HSV. The arithmetic is linear in each component;
	/// hue is not wrapped until the colour is turned back into RGB.
	/// </summary>
	[Serializable]
	public struct WbDeepHsvColor : ICalculable<WbDeepHsvColor>, IEquatable<WbDeepHsvColor>, IPrecisionEquatable<WbDeepHsvColor>
	{
		public float A;

		public float H;

		public float S;

		public float V;

		/// <summary>
		/// Converts from alpha, red, green and blue on the 0..255 scale; alpha is kept as it is.
		/// </summary>
		public WbDeepHsvColor(float a, float r, float g, float b)
		{
			A = a;
			r /= 255f;
			g /= 255f;
			b /= 255f;
			float max = Math.Max( r, Math.Max( g, b ) );
			float min = Math.Min( r, Math.Min( g, b ) );
			float delta = max - min;

			V = max;
			S = max > 0 ? delta / max : 0f;

			float sector;
			if (delta <= 0)
				sector = 0f;
			else if (max == r)
				sector = (g - b) / delta;
			else if (max == g)
				sector = (b - r) / delta + 2f;
			else
				sector = (r - g) / delta + 4f;
			if (sector < 0)
				sector += 6f;
			H = sector * 60f;
		}

		/// <summary>
		/// Converts back to red, green and blue on the 0..255 scale, rounded. The hue is taken modulo
		/// 360 and saturation and value are clamped to 0..1 first, so averaged or extrapolated
		/// colours still give valid channels.
		/// </summary>
		public void HsvToRgb(out int r, out int g, out int b)
		{
			double h = H % 360.0;
			if (h < 0)
				h += 360.0;
			double s = Clamp01( S );
			double v = Clamp01( V );

			h /= 60.0;
			int sector = (int) Math.Floor( h );
			double f = h - sector;
			double p = v * (1 - s);
			double q = v * (1 - s * f);
			double t = v * (1 - s * (1 - f));

			double rd, gd, bd;
			switch (sector)
			{
				case 0: rd = v; gd = t; bd = p; break;
				case 1: rd = q; gd = v; bd = p; break;
				case 2: rd = p; gd = v; bd = t; break;
				case 3: rd = p; gd = q; bd = v; break;
				case 4: rd = t; gd = p; bd = v; break;
				// Sector 5, and NaN hues, which give an unusable sector.
				default: rd = v; gd = p; bd = q; break;
			}
			r = (int) Math.Round( Clamp01( rd ) * 255 );
			g = (int) Math.Round( Clamp01( gd ) * 255 );
			b = (int) Math.Round( Clamp01( bd ) * 255 );
		}

		private static double Clamp01(double value)
		{
			// NaN fails the test and becomes 0.
			if (!(value > 0)) return 0;
			return value > 1 ? 1 : value;
		}

		public WbDeepHsvColor Value
		{
			get { return this; }
			set { this = value; }
		}

		public float Length
		{
			get { return (float) PreciseLength; }
		}

		public double PreciseLength
		{
			get { return Math.Sqrt( (double) A * A + (double) H * H + (double) S * S + (double) V * V ); }
		}

		public void Multiply(int scalar)
		{
			A *= scalar;
			H *= scalar;
			S *= scalar;
			V *= scalar;
		}

		public void Multiply(float scalar)
		{
			A *= scalar;
			H *= scalar;
			S *= scalar;
			V *= scalar;
		}

		public void Multiply(double scalar)
		{
			A = (float) (A * scalar);
			H = (float) (H * scalar);
			S = (float) (S * scalar);
			V = (float) (V * scalar);
		}

		public void Negate()
		{
			A = -A;
			H = -H;
			S = -S;
			V = -V;
		}

		public void Subtract(WbDeepHsvColor value)
		{
			A -= value.A;
			H -= value.H;
			S -= value.S;
			V -= value.V;
		}

		public void Add(WbDeepHsvColor value)
		{
			A += value.A;
			H += value.H;
			S += value.S;
			V += value.V;
		}

		public void Add(WbDeepHsvColor value, float scalar)
		{
			A += value.A * scalar;
			H += value.H * scalar;
			S += value.S * scalar;
			V += value.V * scalar;
		}

		public void Add(WbDeepHsvColor value, double scalar)
		{
			A += (float) (value.A * scalar);
			H += (float) (value.H * scalar);
			S += (float) (value.S * scalar);
			V += (float) (value.V * scalar);
		}

		public float DistanceToSquared(WbDeepHsvColor value)
		{
			return (float) DistanceToSquaredP( value );
		}

		public double DistanceToSquaredP(WbDeepHsvColor value)
		{
			double a = A - value.A;
			double h = H - value.H;
			double s = S - value.S;
			double v = V - value.V;
			return a * a + h * h + s * s + v * v;
		}

		public float DistanceTo(WbDeepHsvColor value)
		{
			return (float) DistanceToP( value );
		}

		public double DistanceToP(WbDeepHsvColor value)
		{
			return Math.Sqrt( DistanceToSquaredP( value ) );
		}

		public float DotProductTo(WbDeepHsvColor value)
		{
			return (float) DotProductToP( value );
		}

		public double DotProductToP(WbDeepHsvColor value)
		{
			return (double) A * value.A + (double) H * value.H + (double) S * value.S + (double) V * value.V;
		}

		/// <summary>
		/// Exact comparison of the four components.
		/// </summary>
		public bool Equals(WbDeepHsvColor other)
		{
			return A == other.A && H == other.H && S == other.S && V == other.V;
		}

		public override bool Equals(object obj)
		{
			return obj is WbDeepHsvColor && Equals( (WbDeepHsvColor) obj );
		}

		public bool Equals(WbDeepHsvColor other, IPrecision precision)
		{
			return precision.FloatCompare( A, other.A ) && precision.FloatCompare( H, other.H )
				&& precision.FloatCompare( S, other.S ) && precision.FloatCompare( V, other.V );
		}

		public bool Equals(object other, IPrecision precision)
		{
			return other is WbDeepHsvColor && Equals( (WbDeepHsvColor) other, precision );
		}

		public override int GetHashCode()
		{
			return A.GetHashCode() ^ (H.GetHashCode() << 7) ^ (S.GetHashCode() << 14) ^ (V.GetHashCode() << 21);
		}
	}
}
