/*
 * Wraps one double in the ICalculable interface, so generic accumulation code can sum and scale
 * plain numbers the same way it handles points. Every operation works on X alone.
 */
using System;

namespace Weaverbird.Numbers
{
	/// <summary>
	/// A single double that can be summed and scaled like a point, for example as the running total
	/// of triangle areas or volumes.
	/// </summary>
	public struct WbDouble : ICalculable<WbDouble>
	{
		public double X;

		public WbDouble(double value)
		{
			X = value;
		}

		public WbDouble Value
		{
			get { return this; }
			set { this = value; }
		}

		public float Length
		{
			// The absolute value is the one-dimensional norm; for example, -2.5 has length 2.5.
			get { return (float) Math.Abs( X ); }
		}

		public double PreciseLength
		{
			get { return Math.Abs( X ); }
		}

		public void Multiply(int scalar)
		{
			X *= scalar;
		}

		public void Multiply(float scalar)
		{
			X *= scalar;
		}

		public void Multiply(double scalar)
		{
			X *= scalar;
		}

		public void Negate()
		{
			X = -X;
		}

		public void Subtract(WbDouble value)
		{
			X -= value.X;
		}

		public void Add(WbDouble value)
		{
			X += value.X;
		}

		public void Add(WbDouble value, float scalar)
		{
			X += value.X * scalar;
		}

		public void Add(WbDouble value, double scalar)
		{
			X += value.X * scalar;
		}

		public float DistanceToSquared(WbDouble value)
		{
			return (float) DistanceToSquaredP( value );
		}

		public double DistanceToSquaredP(WbDouble value)
		{
			double d = X - value.X;
			return d * d;
		}

		public float DistanceTo(WbDouble value)
		{
			return (float) DistanceToP( value );
		}

		public double DistanceToP(WbDouble value)
		{
			// With one component, the square root of the squared distance is the absolute
			// difference, so no Math.Sqrt is needed; 3 and -1 are 4 apart.
			return Math.Abs( X - value.X );
		}

		public float DotProductTo(WbDouble value)
		{
			return (float) (X * value.X);
		}

		public double DotProductToP(WbDouble value)
		{
			return X * value.X;
		}
	}
}
