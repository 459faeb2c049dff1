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
	/// mutating methods change only the variable they are called on.
	/// </summary>
	[Serializable]
	[StructLayout( LayoutKind.Sequential, Pack = 4, Size = 24 )]
	[XmlType( TypeName = "Vd" )]
	public struct Wb3dPoint : ICalculable<Wb3dPoint>, IEquatable<Wb3dPoint>, IComparable<Wb3dPoint>, IPrecisionEquatable<Wb3dPoint>, IWbPoint<double>, IGeometry
	{
		[XmlIgnore]
		public double X;

		[XmlIgnore]
		public double Y;

		[XmlIgnore]
		public double Z;

		public Wb3dPoint( double xValue, double yValue, double zValue )
		{
			X = xValue;
			Y = yValue;
			Z = zValue;
		}

		// Each of these static properties builds a fresh value, so a caller that mutates the
		// result never changes what later calls return.

		/// <summary>
		/// 0, 0, 0
		/// </summary>
		public static Wb3dPoint Origin
		{
			get { return new Wb3dPoint(); }
		}

		/// <summary>
		/// X axis (1, 0, 0)
		/// </summary>
		public static Wb3dPoint XOne
		{
			get { return new Wb3dPoint( 1, 0, 0 ); }
		}

		/// <summary>
		/// Y axis (0, 1, 0)
		/// </summary>
		public static Wb3dPoint YOne
		{
			get { return new Wb3dPoint( 0, 1, 0 ); }
		}

		/// <summary>
		/// Z axis (0, 0, 1)
		/// </summary>
		public static Wb3dPoint ZOne
		{
			get { return new Wb3dPoint( 0, 0, 1 ); }
		}

		/// <summary>
		/// The midpoint of a and b.
		/// </summary>
		public static Wb3dPoint Avarage( Wb3dPoint a, Wb3dPoint b )
		{
			return new Wb3dPoint( (a.X + b.X) * 0.5, (a.Y + b.Y) * 0.5, (a.Z + b.Z) * 0.5 );
		}

		/// <summary>
		/// a × b, perpendicular to both and right-handed: XOne × YOne is ZOne.
		/// </summary>
		public static Wb3dPoint CrossProduct( Wb3dPoint a, Wb3dPoint b )
		{
			return new Wb3dPoint( a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X );
		}

		public static double DotProduct( Wb3dPoint a, Wb3dPoint b )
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
		/// Determines if no coordinate is Double.NaN, Double.NegativeInfinity, or Double.PositiveInfinity.
		/// </summary>
		public bool IsValid
		{
			get { return X.IsValid() && Y.IsValid() && Z.IsValid(); }
		}

		#endregion

		/// <summary>
		/// Gets the Length of the vector representing this Wb3dPoint.
		/// </summary>
		public float Length
		{
			// This is computed in double and narrowed only at the end.
			get { return (float) PreciseLength; }
		}

		public double PreciseLength
		{
			get { return Math.Sqrt( SquaredLength ); }
		}

		public double SquaredLength
		{
			get { return X * X + Y * Y + Z * Z; }
		}

		/// <summary>
		/// Reads and writes to the string representation of the point.
		/// </summary>
		[XmlText]
		public string Representation
		{
			get
			{
				return ToString( "R" );
			}
			set
			{
				// All coordinates are reset first, so null, empty or unparsable text, and any
				// coordinate not present, leave zero rather than the previous value.
				X = Y = Z = 0.0;
				if( string.IsNullOrEmpty( value ) ) return;

				var values = value.Split( Wb3fPoint.Splitters, StringSplitOptions.RemoveEmptyEntries );

				var inv = CultureInfo.InvariantCulture;

				if( values.Length > 0 )
					Double.TryParse( values[0], NumberStyles.Float, inv, out X );
				if( values.Length > 1 )
					Double.TryParse( values[1], NumberStyles.Float, inv, out Y );
				if( values.Length > 2 )
					Double.TryParse( values[2], NumberStyles.Float, inv, out Z );
			}
		}

		// ICalculable
		[XmlIgnore]
		public Wb3dPoint Value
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
		public double this[ int coordinate ]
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

		public void Add( Wb3dPoint value )
		{
			X += value.X;
			Y += value.Y;
			Z += value.Z;
		}

		public void Add( Wb3dPoint value, float scalar )
		{
			X += value.X * scalar;
			Y += value.Y * scalar;
			Z += value.Z * scalar;
		}

		public void Add( Wb3dPoint value, double scalar )
		{
			X += value.X * scalar;
			Y += value.Y * scalar;
			Z += value.Z * scalar;
		}

		public Wb3dPoint Clone()
		{
			return this;
		}

		/// <summary>
		/// Orders points by X, then Y, then Z.
		/// </summary>
		public int CompareTo( Wb3dPoint other )
		{
			if( X < other.X ) return -1;
			if( X > other.X ) return 1;

			if( Y < other.Y ) return -1;
			if( Y > other.Y ) return 1;

			if( Z < other.Z ) return -1;
			if( Z > other.Z ) return 1;

			return 0;
		}

		public float DistanceTo( Wb3dPoint value )
		{
			return (float) DistanceToP( value );
		}

		public float DistanceToSquared( Wb3dPoint value )
		{
			return (float) DistanceToSquaredP( value );
		}

		public float DotProductTo( Wb3dPoint value )
		{
			return (float) DotProductToP( value );
		}

		public double DistanceToP( Wb3dPoint value )
		{
			return Math.Sqrt( DistanceToSquaredP( value ) );
		}

		public double DistanceToSquaredP( Wb3dPoint value )
		{
			var xd = X - value.X;
			var yd = Y - value.Y;
			var zd = Z - value.Z;
			return xd * xd + yd * yd + zd * zd;
		}

		public double DotProductToP( Wb3dPoint value )
		{
			return X * value.X + Y * value.Y + Z * value.Z;
		}

		public override bool Equals( object obj )
		{
			return obj is Wb3dPoint && Equals( (Wb3dPoint) obj );
		}

		/// <summary>
		/// Exact comparison, so a point holding NaN is not equal to itself.
		/// </summary>
		public bool Equals( Wb3dPoint other )
		{
			return X == other.X && Y == other.Y && Z == other.Z;
		}

		public bool Equals( Wb3dPoint obj, IPrecision precision )
		{
			// precision must not be null. Each axis has to pass on its own.
			return precision.DoubleCompare( X, obj.X ) && precision.DoubleCompare( Y, obj.Y ) && precision.DoubleCompare( Z, obj.Z );
		}

		public bool Equals( object obj, IPrecision precision )
		{
			return obj is Wb3dPoint && Equals( (Wb3dPoint) obj, precision );
		}

		public override int GetHashCode()
		{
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
			X *= scalar;
			Y *= scalar;
			Z *= scalar;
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

		/// <summary>
		/// Sets this vector to one perpendicular to v (not unitized). It is v crossed with the world
		/// axis along which v is shortest, which keeps the result well away from zero. False when v
		/// is the zero vector, which leaves this at zero.
		/// </summary>
		public bool PerpendicularTo( Wb3dPoint v )
		{
			double ax = Math.Abs( v.X );
			double ay = Math.Abs( v.Y );
			double az = Math.Abs( v.Z );

			if( ax <= ay && ax <= az )
				this = new Wb3dPoint( 0, v.Z, -v.Y );
			else if( ay <= az )
				this = new Wb3dPoint( -v.Z, 0, v.X );
			else
				this = new Wb3dPoint( v.Y, -v.X, 0 );

			return SquaredLength != 0;
		}

		public void SendToDocument( IDocument doc )
		{
			doc.Add( this );
		}

		public void Subtract( Wb3dPoint value )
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
		/// The three coordinates separated by spaces, in the invariant culture, each in the given
		/// format.
		/// </summary>
		public string ToString( string format )
		{
			var inv = CultureInfo.InvariantCulture;

			return string.Format( inv, "{0} {1} {2}",
				X.ToString( format, inv ), Y.ToString( format, inv ), Z.ToString( format, inv ) );
		}

		public void SetAllCoordinates( double val )
		{
			X = Y = Z = val;
		}

		public static Wb3dPoint operator +( Wb3dPoint a, Wb3dPoint b )
		{
			return new Wb3dPoint( a.X + b.X, a.Y + b.Y, a.Z + b.Z );
		}

		public static Wb3dPoint operator -( Wb3dPoint a, Wb3dPoint b )
		{
			return new Wb3dPoint( a.X - b.X, a.Y - b.Y, a.Z - b.Z );
		}

		public static Wb3dPoint operator -( Wb3dPoint a )
		{
			return new Wb3dPoint( -a.X, -a.Y, -a.Z );
		}

		public static Wb3dPoint operator *( double scalar, Wb3dPoint a )
		{
			return new Wb3dPoint( a.X * scalar, a.Y * scalar, a.Z * scalar );
		}

		public static Wb3dPoint operator *( Wb3dPoint a, double scalar )
		{
			return new Wb3dPoint( a.X * scalar, a.Y * scalar, a.Z * scalar );
		}

		public static bool operator ==( Wb3dPoint a, Wb3dPoint b )
		{
			return a.Equals( b );
		}

		public static bool operator !=( Wb3dPoint a, Wb3dPoint b )
		{
			return !a.Equals( b );
		}

		/// <summary>
		/// Narrowing rounds each coordinate to the nearest float.
		/// </summary>
		public static explicit operator Wb3fPoint( Wb3dPoint point )
		{
			return new Wb3fPoint( (float) point.X, (float) point.Y, (float) point.Z );
		}
	}
}
