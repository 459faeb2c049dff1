using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Weaverbird.Numbers;
using Weaverbird.Storage;

namespace Weaverbird.Geometry.IPoints
{
	/// <summary>
	/// Value type: assignment, Clone and argument passing all copy both coordinates, so the
	/// mutating methods change only the variable they are called on.
	/// </summary>
	[Serializable]
	[StructLayout( LayoutKind.Sequential, Pack = 4, Size = 8 )]
	[XmlType( TypeName = "T" )]
	public struct Wb2fPoint : ICalculable<Wb2fPoint>, IEquatable<Wb2fPoint>, IComparable<Wb2fPoint>, IPrecisionEquatable<Wb2fPoint>, IWbPoint<float>, IGeometry
	{
		[XmlIgnore]
		public float X;

		[XmlIgnore]
		public float Y;

		public Wb2fPoint( float xValue, float yValue )
		{
			X = xValue;
			Y = yValue;
		}

		/// <summary>
		/// 0, 0
		/// </summary>
		/// readonly
		public static Wb2fPoint Origin
		{
			// Each of these static properties builds a fresh value, so a caller that mutates the
			// result never changes what later calls return.
			get { return new Wb2fPoint(); }
		}

		/// <summary>
		/// X axis (1, 0)
		/// </summary>
		/// readonly
		public static Wb2fPoint XOne
		{
			get { return new Wb2fPoint( 1, 0 ); }
		}

		/// <summary>
		/// Y axis (0, 1)
		/// </summary>
		/// readonly
		public static Wb2fPoint YOne
		{
			get { return new Wb2fPoint( 0, 1 ); }
		}

		#region IGeometry Members

		/// <summary>
		/// Number of dimensions in this type.
		/// </summary>
		public int Dimensions
		{
			get { return 2; }
		}

		/// <summary>
		/// Determines if this type is not Single.NaN, Single.NegativeInfinity, or Single.PositiveInfinity.
		/// </summary>
		public bool IsValid
		{
			get { return X.IsValid() && Y.IsValid(); }
		}

		#endregion

		/// <summary>
		/// Gets the Length of the vector representing this Wb2fPoint.
		/// </summary>
		public float Length
		{
			// LengthSquared is float, so a coordinate above about 1.8e19 already overflows before
			// the square root. For example, X = 2e19 squares to 4e38, past float's maximum of
			// 3.4e38.
			get { return (float) Math.Sqrt( LengthSquared ); }
		}

		/// <summary>
		/// Gets the Length of the vector representing this Wb2fPoint.
		/// </summary>
		public double PreciseLength
		{
			// Only the square root is done in double. The squared sum is still float, so this is
			// no more exact than Length before its final rounding.
			get { return Math.Sqrt( LengthSquared ); }
		}

		/// <summary>
		/// Gets the squared Length of the vector representing this Wb2fPoint.
		/// </summary>
		public float LengthSquared
		{
			get { return X * X + Y * Y; }
		}

		/// <summary>
		/// Reads and writes to the string representation of the point.
		/// </summary>
		[XmlText]
		public string Representation
		{
			get
			{
				// "R" asks for round-trip formatting so the stored text parses back to the same
				// float. The parameterless ToString keeps only two decimals.
				return ToString( "R" );
			}
			set
			{
				// Both coordinates are reset first, so null, empty or unparsable text, and any
				// coordinate not present, leave zero rather than the previous value.
				Y = X = 0f;
				if( string.IsNullOrEmpty( value ) ) return;

				var values = value.Split( Wb3fPoint.Splitters, StringSplitOptions.RemoveEmptyEntries );

				var inv = CultureInfo.InvariantCulture;

				if( values.Length > 0 )
				{
					// A failed parse leaves that coordinate at zero, and any text after the second
					// value is never read.
					Single.TryParse( values[0], NumberStyles.Float, inv, out X );

					if( values.Length > 1 )
						Single.TryParse( values[1], NumberStyles.Float, inv, out Y );
				}
			}
		}

		// ICalculable
		[XmlIgnore]
		public Wb2fPoint Value
		{
			get
			{
				return this;
			}
			set
			{
				this = value;
			}
		}

		/// <summary>
		/// Gets or sets one of the vector coordinates of this vector.
		/// </summary>
		public float this[ int coordinate ]
		{
			get
			{
				switch( coordinate )
				{
					case 0:
						return X;
					case 1:
						return Y;

					default:
						throw new ArgumentOutOfRangeException( "coordinate" );
				}
			}
			set
			{
				switch( coordinate )
				{
					case 0:
						X = value;
						break;
					case 1:
						Y = value;
						break;

					default:
						throw new ArgumentOutOfRangeException( "coordinate" );
				}
			}
		}

		/// <summary>
		/// Adds a Wb2fPoint object to this Wb2fPoint instance.
		/// </summary>
		/// <param name="value">The Wb2fPoint to add.</param>
		public void Add( Wb2fPoint value )
		{
			X += value.X;
			Y += value.Y;
		}

		/// <summary>
		/// Adds a Wb2fPoint object to this Wb2fPoint instance.
		/// </summary>
		/// <param name="value">The Wb2fPoint to add.</param>
		/// <param name="scalar"></param>
		public void Add( Wb2fPoint value, float scalar )
		{
			X += value.X * scalar;
			Y += value.Y * scalar;
		}

		/// <summary>
		/// Adds a Wb2fPoint object to this Wb2fPoint instance.
		/// </summary>
		/// <param name="value">The Wb2fPoint to add.</param>
		/// <param name="scalar"></param>
		public void Add( Wb2fPoint value, double scalar )
		{
			// The product is formed in double and rounded to float once per coordinate.
			X += (float) (value.X * scalar);
			Y += (float) (value.Y * scalar);
		}

		/// <summary>
		/// Clones this point.
		/// </summary>
		/// <returns></returns>
		public Wb2fPoint Clone()
		{
			return this;
		}

		/// <summary>
		/// Compares this point to the sent one and returns their relative value.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		/// <remarks>While not strictly in line with the notion of vectors, this implementation was required in order to have some way to compare points for sorting.</remarks>
		public int CompareTo( Wb2fPoint other )
		{
			if( X < other.X ) return -1;
			if( X > other.X ) return 1;

			if( Y < other.Y ) return -1;
			if( Y > other.Y ) return 1;

			return 0;
		}

		/// <summary>
		/// Calculates the distance between two Wb2fPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float DistanceTo( Wb2fPoint value )
		{
			// This uses the float squared distance, so it overflows at the same point as Length.
			return (float) Math.Sqrt( DistanceToSquared( value ) );
		}

		/// <summary>
		/// Calculates the distance between two Wb2fPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float DistanceToSquared( Wb2fPoint value )
		{
			var xd = X - value.X;
			var yd = Y - value.Y;
			return xd * xd + yd * yd;
		}

		/// <summary>
		/// Computes the DotProduct of this instance and the given Wb2fPoint.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float DotProductTo( Wb2fPoint value )
		{
			return X * value.X + Y * value.Y;
		}

		/// <summary>
		/// Calculates the distance between two Wb2fPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double DistanceToP( Wb2fPoint value )
		{
			// This takes the float squared distance, unlike DistanceToSquaredP, so large
			// differences can already be infinity here.
			return Math.Sqrt( DistanceToSquared( value ) );
		}

		/// <summary>
		/// Calculates the distance between two Wb2fPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double DistanceToSquaredP( Wb2fPoint value )
		{
			// The difference is taken in float and then widened, so squaring cannot overflow. From
			// (2e19, 0) to the origin this gives 4e38, while DistanceToSquared gives infinity.
			double xd = X - value.X;
			double yd = Y - value.Y;
			return xd * xd + yd * yd;
		}

		/// <summary>
		/// Computes the DotProduct of this instance and the given Wb2fPoint.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double DotProductToP( Wb2fPoint value )
		{
			// The operands are float, so the expression has float type and is widened only on
			// return; it matches DotProductTo.
			return X * value.X + Y * value.Y;
		}

		/// <summary>
		/// Compares equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals( object obj )
		{
			return obj is Wb2fPoint && Equals( (Wb2fPoint) obj );
		}

		/// <summary>
		/// Compares equality.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals( Wb2fPoint other )
		{
			// The comparison is exact, so a point holding NaN is not equal to itself. The
			// IPrecision overload compares within a tolerance.
			return X == other.X && Y == other.Y;
		}

		/// <summary>
		/// Compares equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="precision"></param>
		/// <returns></returns>
		public bool Equals( Wb2fPoint obj, IPrecision precision )
		{
			// precision must not be null. Each axis has to pass on its own.
			return precision.FloatCompare( X, obj.X ) && precision.FloatCompare( Y, obj.Y );
		}

		/// <summary>
		/// Compares equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="precision"></param>
		/// <returns></returns>
		public bool Equals( object obj, IPrecision precision )
		{
			return obj is Wb2fPoint && Equals( (Wb2fPoint) obj, precision );
		}

		public override int GetHashCode()
		{
			// The shift binds before the XOR, so Y's hash moves 7 bits left and swapped
			// coordinates such as (1, 2) and (2, 1) usually hash differently.
			return X.GetHashCode() ^ Y.GetHashCode() << 7;
		}

		/// <summary>
		/// Multiplies this Wb2fPoint instance by the specified scalar.
		/// </summary>
		/// <param name="scalar"></param>
		public void Multiply( int scalar )
		{
			// The int is converted to float, so values above 2^24 lose digits; 16777217 acts as
			// 16777216.
			X *= scalar;
			Y *= scalar;
		}

		/// <summary>
		/// Multiplies this Wb2fPoint instance by the specified scalar.
		/// </summary>
		/// <param name="scalar"></param>
		public void Multiply( float scalar )
		{
			X *= scalar;
			Y *= scalar;
		}

		/// <summary>
		/// Multiplies this Wb2fPoint instance by the specified scalar.
		/// </summary>
		/// <param name="scalar"></param>
		public void Multiply( double scalar )
		{
			// The product is computed in double and rounded to float only once.
			X = (float) (X * scalar);
			Y = (float) (Y * scalar);
		}

		/// <summary>
		/// Makes this point the opposite direction.
		/// </summary>
		public void Negate()
		{
			X = -X;
			Y = -Y;
		}

		public void SendToDocument( IDocument doc )
		{
			doc.Add( this );
		}

		/// <summary>
		/// Subtracts a Wb2fPoint from another Wb2fPoint.
		/// </summary>
		/// <param name="value">The Wb2fPoint to subtract.</param>
		public void Subtract( Wb2fPoint value )
		{
			X -= value.X;
			Y -= value.Y;
		}

		/// <summary>
		/// String representation of this point.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// This shows at most two decimals for display, so (3.14159, 2) gives "3.14 2".
			return ToString( "0.##" );
		}

		/// <summary>
		/// String representation of this point.
		/// </summary>
		/// <param name="format"></param>
		/// <returns></returns>
		public string ToString( string format )
		{
			var inv = CultureInfo.InvariantCulture;

			// A zero Y is left out, so (3, 0) is written "3", and the Representation setter reads
			// a single value back as X with Y zero. Negative zero also equals 0 here, so it reads
			// back as positive zero.
			if( Y == 0 )
				return X.ToString( format, inv );

			return string.Format( inv, "{0} {1}", 
				X.ToString( format, inv ), Y.ToString( format, inv ) );
		}

		public void SetAllCoordinates( float val )
		{
			X = Y = val;
		}
	}
}
