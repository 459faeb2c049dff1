using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Weaverbird.Numbers;
using Weaverbird.Storage;

namespace Weaverbird.Geometry.IPoints
{
	/// <summary>
	/// Value type: assignment, Clone and argument passing all copy the three coordinates, so the
	/// mutating methods change only the variable they are called on. The layout is three packed
	/// floats, X, Y, Z, which UnsafeArrayOps reads as an interleaved float array.
	/// </summary>
	[Serializable]
	[StructLayout( LayoutKind.Sequential, Pack = 4, Size = 12 )]
	[XmlType( TypeName = "V" )]
	public struct Wb3fPoint : ICalculable<Wb3fPoint>, IEquatable<Wb3fPoint>, IComparable<Wb3fPoint>, IPrecisionEquatable<Wb3fPoint>, IWbPoint<float>, IGeometry
	{
		[XmlIgnore]
		public float X;

		[XmlIgnore]
		public float Y;

		[XmlIgnore]
		public float Z;

		/// <summary>
		/// Separators accepted between the numbers of a text representation.
		/// </summary>
		public static readonly char[] Splitters = new char[] { ' ', '\t', '\r', '\n' };

		public Wb3fPoint( float xValue, float yValue, float zValue )
		{
			X = xValue;
			Y = yValue;
			Z = zValue;
		}

		/// <summary>
		/// Z is 0.
		/// </summary>
		public Wb3fPoint( float xValue, float yValue )
			: this( xValue, yValue, 0f )
		{
		}

		/// <summary>
		/// Reads the first three entries as x, y, z.
		/// </summary>
		public Wb3fPoint( float[] xyz )
			: this( xyz, 0 )
		{
		}

		/// <summary>
		/// Reads the x, y, z triple that starts at offset.
		/// </summary>
		public Wb3fPoint( float[] array, int offset )
			: this( array[offset], array[offset + 1], array[offset + 2] )
		{
		}

		// Each of these static properties builds a fresh value, so a caller that mutates the
		// result never changes what later calls return.

		/// <summary>
		/// 0, 0, 0
		/// </summary>
		public static Wb3fPoint Origin
		{
			get { return new Wb3fPoint(); }
		}

		/// <summary>
		/// X axis (1, 0, 0)
		/// </summary>
		public static Wb3fPoint XOne
		{
			get { return new Wb3fPoint( 1, 0, 0 ); }
		}

		/// <summary>
		/// The largest float on every axis, the start of a minimum search.
		/// </summary>
		public static Wb3fPoint MaxValue
		{
			get { return new Wb3fPoint( float.MaxValue, float.MaxValue, float.MaxValue ); }
		}

		/// <summary>
		/// The most negative float on every axis, the start of a maximum search.
		/// </summary>
		public static Wb3fPoint MinValue
		{
			get { return new Wb3fPoint( float.MinValue, float.MinValue, float.MinValue ); }
		}

		public static Wb3fPoint PositiveInfinity
		{
			get { return new Wb3fPoint( float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity ); }
		}

		public static Wb3fPoint NegativeInfinity
		{
			get { return new Wb3fPoint( float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity ); }
		}

		public static Wb3fPoint NaN
		{
			get { return new Wb3fPoint( float.NaN, float.NaN, float.NaN ); }
		}

		/// <summary>
		/// As a Predicate: true when the point is valid.
		/// </summary>
		public static bool Validate( Wb3fPoint point )
		{
			return point.IsValid;
		}

		/// <summary>
		/// The midpoint of a and b.
		/// </summary>
		public static Wb3fPoint Avarage( Wb3fPoint a, Wb3fPoint b )
		{
			return new Wb3fPoint( (a.X + b.X) * 0.5f, (a.Y + b.Y) * 0.5f, (a.Z + b.Z) * 0.5f );
		}

		public static float DotProduct( Wb3fPoint a, Wb3fPoint b )
		{
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}

		#region IGeometry Members

		/// <summary>
		/// Number of dimensions in this type.
		/// </summary>
		public int Dimensions
		{
			get { return 3; }
		}

		/// <summary>
		/// Determines if no coordinate is Single.NaN, Single.NegativeInfinity, or Single.PositiveInfinity.
		/// </summary>
		public bool IsValid
		{
			get { return X.IsValid() && Y.IsValid() && Z.IsValid(); }
		}

		#endregion

		/// <summary>
		/// Gets the Length of the vector representing this Wb3fPoint.
		/// </summary>
		public float Length
		{
			get { return (float) PreciseLength; }
		}

		/// <summary>
		/// Gets the Length of the vector representing this Wb3fPoint.
		/// </summary>
		public double PreciseLength
		{
			// The squares are summed in double, so no float coordinate can overflow them.
			get { return Math.Sqrt( (double) X * X + (double) Y * Y + (double) Z * Z ); }
		}

		/// <summary>
		/// Reads and writes to the string representation of the point.
		/// </summary>
		[XmlText]
		public string Representation
		{
			get
			{
				return ToString( "long" );
			}
			set
			{
				// All coordinates are reset first, so null, empty or unparsable text, and any
				// coordinate not present, leave zero rather than the previous value.
				X = Y = Z = 0f;
				if( string.IsNullOrEmpty( value ) ) return;

				var values = value.Split( Splitters, StringSplitOptions.RemoveEmptyEntries );

				var inv = CultureInfo.InvariantCulture;

				if( values.Length > 0 )
					Single.TryParse( values[0], NumberStyles.Float, inv, out X );
				if( values.Length > 1 )
					Single.TryParse( values[1], NumberStyles.Float, inv, out Y );
				if( values.Length > 2 )
					Single.TryParse( values[2], NumberStyles.Float, inv, out Z );
			}
		}

		// ICalculable
		[XmlIgnore]
		public Wb3fPoint Value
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
					case 2:
						return Z;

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
					case 2:
						Z = value;
						break;

					default:
						throw new ArgumentOutOfRangeException( "coordinate" );
				}
			}
		}

		/// <summary>
		/// Adds a Wb3fPoint object to this Wb3fPoint instance.
		/// </summary>
		public void Add( Wb3fPoint value )
		{
			X += value.X;
			Y += value.Y;
			Z += value.Z;
		}

		public void Add( Wb3fPoint value, float scalar )
		{
			X += value.X * scalar;
			Y += value.Y * scalar;
			Z += value.Z * scalar;
		}

		public void Add( Wb3fPoint value, double scalar )
		{
			// The product is formed in double and rounded to float once per coordinate.
			X += (float) (value.X * scalar);
			Y += (float) (value.Y * scalar);
			Z += (float) (value.Z * scalar);
		}

		public Wb3fPoint Clone()
		{
			return this;
		}

		/// <summary>
		/// Orders points by X, then Y, then Z, the same order as the Wb3fComparerXYZ classes and
		/// the less-than operator.
		/// </summary>
		public int CompareTo( Wb3fPoint other )
		{
			return Wb3fComparerXYZ_FewEqual.Instance.Compare( this, other );
		}

		public float DistanceTo( Wb3fPoint value )
		{
			return (float) DistanceToP( value );
		}

		public float DistanceToSquared( Wb3fPoint value )
		{
			var xd = X - value.X;
			var yd = Y - value.Y;
			var zd = Z - value.Z;
			return xd * xd + yd * yd + zd * zd;
		}

		public float DotProductTo( Wb3fPoint value )
		{
			return X * value.X + Y * value.Y + Z * value.Z;
		}

		public double DistanceToP( Wb3fPoint value )
		{
			return Math.Sqrt( DistanceToSquaredP( value ) );
		}

		public double DistanceToSquaredP( Wb3fPoint value )
		{
			// The difference is taken in float and then widened, so squaring cannot overflow.
			double xd = X - value.X;
			double yd = Y - value.Y;
			double zd = Z - value.Z;
			return xd * xd + yd * yd + zd * zd;
		}

		public double DotProductToP( Wb3fPoint value )
		{
			return (double) X * value.X + (double) Y * value.Y + (double) Z * value.Z;
		}

		public override bool Equals( object obj )
		{
			return obj is Wb3fPoint && Equals( (Wb3fPoint) obj );
		}

		/// <summary>
		/// Exact comparison, so a point holding NaN is not equal to itself. The IPrecision overload
		/// compares within a tolerance.
		/// </summary>
		public bool Equals( Wb3fPoint other )
		{
			return X == other.X && Y == other.Y && Z == other.Z;
		}

		public bool Equals( Wb3fPoint obj, IPrecision precision )
		{
			// precision must not be null. Each axis has to pass on its own.
			return precision.FloatCompare( X, obj.X ) && precision.FloatCompare( Y, obj.Y ) && precision.FloatCompare( Z, obj.Z );
		}

		public bool Equals( object obj, IPrecision precision )
		{
			return obj is Wb3fPoint && Equals( (Wb3fPoint) obj, precision );
		}

		public override int GetHashCode()
		{
			// Float hashes give 0 and -0 the same code, so points equal under Equals hash alike.
			return X.GetHashCode() ^ (Y.GetHashCode() << 7) ^ (Z.GetHashCode() << 14);
		}

		public void Multiply( int scalar )
		{
			X *= scalar;
			Y *= scalar;
			Z *= scalar;
		}

		public void Multiply( float scalar )
		{
			X *= scalar;
			Y *= scalar;
			Z *= scalar;
		}

		public void Multiply( double scalar )
		{
			// The product is computed in double and rounded to float only once.
			X = (float) (X * scalar);
			Y = (float) (Y * scalar);
			Z = (float) (Z * scalar);
		}

		/// <summary>
		/// Makes this point the opposite direction.
		/// </summary>
		public void Negate()
		{
			X = -X;
			Y = -Y;
			Z = -Z;
		}

		public void SendToDocument( IDocument doc )
		{
			doc.Add( this );
		}

		public void Subtract( Wb3fPoint value )
		{
			X -= value.X;
			Y -= value.Y;
			Z -= value.Z;
		}

		/// <summary>
		/// Scales this vector to length 1. There is no zero check: a zero vector gets non-finite
		/// coordinates.
		/// </summary>
		public void Unitize()
		{
			Multiply( 1.0 / PreciseLength );
		}

		/// <summary>
		/// As Unitize, but a vector of zero or non-finite length is left unchanged and false is
		/// returned.
		/// </summary>
		public bool TryUnitize()
		{
			double length = PreciseLength;
			if( length == 0 || !length.IsValid() ) return false;

			Multiply( 1.0 / length );
			return true;
		}

		/// <summary>
		/// String representation of this point, with at most two decimals.
		/// </summary>
		public override string ToString()
		{
			return ToString( "0.##" );
		}

		/// <summary>
		/// The three coordinates separated by spaces, in the invariant culture. The format "long"
		/// writes each coordinate in round-trip form, so parsing the text gives back the same
		/// point; any other format is applied to each coordinate.
		/// </summary>
		public string ToString( string format )
		{
			var inv = CultureInfo.InvariantCulture;

			if( format == "long" )
				format = "R";

			return string.Format( inv, "{0} {1} {2}",
				X.ToString( format, inv ), Y.ToString( format, inv ), Z.ToString( format, inv ) );
		}

		public void SetAllCoordinates( float val )
		{
			X = Y = Z = val;
		}

		public static Wb3fPoint operator +( Wb3fPoint a, Wb3fPoint b )
		{
			return new Wb3fPoint( a.X + b.X, a.Y + b.Y, a.Z + b.Z );
		}

		public static Wb3fPoint operator -( Wb3fPoint a, Wb3fPoint b )
		{
			return new Wb3fPoint( a.X - b.X, a.Y - b.Y, a.Z - b.Z );
		}

		public static Wb3fPoint operator -( Wb3fPoint a )
		{
			return new Wb3fPoint( -a.X, -a.Y, -a.Z );
		}

		public static Wb3fPoint operator *( Wb3fPoint a, float scalar )
		{
			return new Wb3fPoint( a.X * scalar, a.Y * scalar, a.Z * scalar );
		}

		public static Wb3fPoint operator /( Wb3fPoint a, float divisor )
		{
			return new Wb3fPoint( a.X / divisor, a.Y / divisor, a.Z / divisor );
		}

		public static bool operator ==( Wb3fPoint a, Wb3fPoint b )
		{
			return a.Equals( b );
		}

		public static bool operator !=( Wb3fPoint a, Wb3fPoint b )
		{
			return !a.Equals( b );
		}

		/// <summary>
		/// True when a sorts before b in the X, Y, Z order of CompareTo.
		/// </summary>
		public static bool operator <( Wb3fPoint a, Wb3fPoint b )
		{
			return a.CompareTo( b ) < 0;
		}

		public static bool operator >( Wb3fPoint a, Wb3fPoint b )
		{
			return a.CompareTo( b ) > 0;
		}

		/// <summary>
		/// Widening to double is exact.
		/// </summary>
		public static implicit operator Wb3dPoint( Wb3fPoint point )
		{
			return new Wb3dPoint( point.X, point.Y, point.Z );
		}
	}
}
