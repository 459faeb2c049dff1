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
	public struct Wb2dPoint : ICalculable<Wb2dPoint>, IEquatable<Wb2dPoint>, IComparable<Wb2dPoint>, IPrecisionEquatable<Wb2dPoint>, IWbPoint<double>, IGeometry
	{
		[XmlIgnore]
		public double X;

		[XmlIgnore]
		public double Y;

		public Wb2dPoint( double xValue, double yValue )
		{
			X = xValue;
			Y = yValue;
		}

		/// <summary>
		/// 0, 0
		/// </summary>
		/// readonly
		public static Wb2dPoint Origin
		{
			// Each of these static properties builds a fresh value, so a caller that mutates the
			// result never changes what later calls return.
			get { return new Wb2dPoint(); }
		}

		/// <summary>
		/// X axis (1, 0)
		/// </summary>
		/// readonly
		public static Wb2dPoint XOne
		{
			get { return new Wb2dPoint( 1, 0 ); }
		}

		/// <summary>
		/// Y axis (0, 1)
		/// </summary>
		/// readonly
		public static Wb2dPoint YOne
		{
			get { return new Wb2dPoint( 0, 1 ); }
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
		/// Determines if this type is not Double.NaN, Double.NegativeInfinity, or Double.PositiveInfinity.
		/// </summary>
		public bool IsValid
		{
			get { return X.IsValid() && Y.IsValid(); }
		}

		#endregion

		/// <summary>
		/// Gets the Length of the vector representing this Wb2dPoint.
		/// </summary>
		public float Length
		{
			// This is computed in double and narrowed only at the end. A length above float's
			// maximum of about 3.4e38 becomes infinity here, while PreciseLength stays finite.
			get { return (float) PreciseLength; }
		}

		/// <summary>
		/// Gets the Length of the vector representing this Wb2dPoint.
		/// </summary>
		public double PreciseLength
		{
			get { return Math.Sqrt( LengthSquared ); }
		}

		/// <summary>
		/// Gets the squared Length of the vector representing this Wb2dPoint.
		/// </summary>
		public double LengthSquared
		{
			// This overflows to infinity once a coordinate passes about 1.34e154, because its
			// square exceeds double's range.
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
				// double. The parameterless ToString keeps only two decimals.
				return ToString( "R" );
			}
			set
			{
				// Both coordinates are reset first, so null, empty or unparsable text, and any
				// coordinate not present, leave zero rather than the previous value.
				Y = X = 0f;
				if( string.IsNullOrEmpty( value ) ) return;

				// This uses the same separators as Wb3fPoint. Empty entries are dropped, so
				// repeated separators between the numbers are tolerated.
				var values = value.Split( Wb3fPoint.Splitters, StringSplitOptions.RemoveEmptyEntries );

				var inv = CultureInfo.InvariantCulture;

				if( values.Length > 0 )
				{
					// A failed parse leaves that coordinate at zero, and any text after the second
					// value is never read.
					Double.TryParse( values[0], NumberStyles.Float, inv, out X );

					if( values.Length > 1 )
						Double.TryParse( values[1], NumberStyles.Float, inv, out Y );
				}
			}
		}

		// ICalculable
		[XmlIgnore]
		public Wb2dPoint Value
		{
			get
			{
				return this;
			}
			set
			{
				// Assigning to this replaces both coordinates of the variable the property is
				// accessed through.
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

					default:
						// Only 0 (X) and 1 (Y) are accepted; negative indices throw as well.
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
		/// Adds a Wb2dPoint object to this Wb2dPoint instance.
		/// </summary>
		/// <param name="value">The Wb2dPoint to add.</param>
		public void Add( Wb2dPoint value )
		{
			X += value.X;
			Y += value.Y;
		}

		/// <summary>
		/// Adds a Wb2dPoint object to this Wb2dPoint instance.
		/// </summary>
		/// <param name="value">The Wb2dPoint to add.</param>
		/// <param name="scalar"></param>
		public void Add( Wb2dPoint value, float scalar )
		{
			X += value.X * scalar;
			Y += value.Y * scalar;
		}

		/// <summary>
		/// Adds a Wb2dPoint object to this Wb2dPoint instance.
		/// </summary>
		/// <param name="value">The Wb2dPoint to add.</param>
		/// <param name="scalar"></param>
		public void Add( Wb2dPoint value, double scalar )
		{
			X += value.X * scalar;
			Y += value.Y * scalar;
		}

		/// <summary>
		/// Clones this point.
		/// </summary>
		/// <returns></returns>
		public Wb2dPoint Clone()
		{
			return this;
		}

		/// <summary>
		/// Compares this point to the sent one and returns their relative value.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		/// <remarks>While not strictly in line with the notion of vectors, this implementation was required in order to have some way to compare points for sorting.</remarks>
		public int CompareTo( Wb2dPoint other )
		{
			// Points are ordered by X first, and Y only breaks ties, so (1, 9) sorts before (2,
			// 0). A NaN fails both tests and so counts as a tie on that axis.
			if( X < other.X ) return -1;
			if( X > other.X ) return 1;

			if( Y < other.Y ) return -1;
			if( Y > other.Y ) return 1;

			return 0;
		}

		/// <summary>
		/// Calculates the distance between two Wb2dPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float DistanceTo( Wb2dPoint value )
		{
			return (float) DistanceToP( value );
		}

		/// <summary>
		/// Calculates the distance between two Wb2dPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float DistanceToSquared( Wb2dPoint value )
		{
			return (float) DistanceToSquaredP( value );
		}

		/// <summary>
		/// Computes the DotProduct of this instance and the given Wb2dPoint.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public float DotProductTo( Wb2dPoint value )
		{
			return (float) DotProductToP( value );
		}

		/// <summary>
		/// Calculates the distance between two Wb2dPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double DistanceToP( Wb2dPoint value )
		{
			return Math.Sqrt( DistanceToSquaredP( value ) );
		}

		/// <summary>
		/// Calculates the distance between two Wb2dPoint instances.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double DistanceToSquaredP( Wb2dPoint value )
		{
			var xd = X - value.X;
			var yd = Y - value.Y;
			return xd * xd + yd * yd;
		}

		/// <summary>
		/// Computes the DotProduct of this instance and the given Wb2dPoint.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public double DotProductToP( Wb2dPoint value )
		{
			return X * value.X + Y * value.Y;
		}

		/// <summary>
		/// Compares equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals( object obj )
		{
			return obj is Wb2dPoint && Equals( (Wb2dPoint) obj );
		}

		/// <summary>
		/// Compares equality.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		public bool Equals( Wb2dPoint other )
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
		public bool Equals( Wb2dPoint obj, IPrecision precision )
		{
			// precision must not be null. Each axis has to pass on its own.
			return precision.DoubleCompare( X, obj.X ) && precision.DoubleCompare( Y, obj.Y );
		}

		/// <summary>
		/// Compares equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="precision"></param>
		/// <returns></returns>
		public bool Equals( object obj, IPrecision precision )
		{
			return obj is Wb2dPoint && Equals( (Wb2dPoint) obj, precision );
		}

		public override int GetHashCode()
		{
			// The shift binds before the XOR, so Y's hash moves 7 bits left and swapped
			// coordinates such as (1, 2) and (2, 1) usually hash differently.
			return X.GetHashCode() ^ Y.GetHashCode() << 7;
		}

		/// <summary>
		/// Multiplies this Wb2dPoint instance by the specified scalar.
		/// </summary>
		/// <param name="scalar"></param>
		public void Multiply( int scalar )
		{
			X *= scalar;
			Y *= scalar;
		}

		/// <summary>
		/// Multiplies this Wb2dPoint instance by the specified scalar.
		/// </summary>
		/// <param name="scalar"></param>
		public void Multiply( float scalar )
		{
			X *= scalar;
			Y *= scalar;
		}

		/// <summary>
		/// Multiplies this Wb2dPoint instance by the specified scalar.
		/// </summary>
		/// <param name="scalar"></param>
		public void Multiply( double scalar )
		{
			X *= scalar;
			Y *= scalar;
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
		/// Subtracts a Wb2dPoint from another Wb2dPoint.
		/// </summary>
		/// <param name="value">The Wb2dPoint to subtract.</param>
		public void Subtract( Wb2dPoint value )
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

		public void SetAllCoordinates( double val )
		{
			X = Y = val;
		}
	}
}
