using System;

namespace Weaverbird.Geometry.IPoints
{
	internal static class VectorMath
	{
		public static float DotProduct(Wb3fPoint a, Wb3fPoint b)
		{
			return Wb3fPoint.DotProduct( a, b );
		}

		/// <summary>
		/// The angle between the two directions, from 0 to pi.
		/// </summary>
		public static double AngleBetween(Wb3fPoint a, Wb3fPoint b)
		{
			Wb3dPoint u = a;
			Wb3dPoint v = b;
			// atan2 of the cross and dot products stays accurate near 0 and pi, where acos does
			// not.
			return Math.Atan2( Wb3dPoint.CrossProduct( u, v ).PreciseLength, Wb3dPoint.DotProduct( u, v ) );
		}

		/// <summary>
		/// The angle by which vector turns from reference, counterclockwise seen from the tip of
		/// normal, from 0 up to 2 pi. Both are first projected onto the plane normal to normal.
		/// </summary>
		public static double TurnAngle(Wb3fPoint reference, Wb3fPoint vector, Wb3fPoint normal)
		{
			Wb3dPoint n = normal;
			n.Unitize();
			Wb3dPoint r = reference;
			Wb3dPoint v = vector;
			r = r - Wb3dPoint.DotProduct( r, n ) * n;
			v = v - Wb3dPoint.DotProduct( v, n ) * n;

			double angle = Math.Atan2( Wb3dPoint.DotProduct( Wb3dPoint.CrossProduct( r, v ), n ), Wb3dPoint.DotProduct( r, v ) );
			if (angle < 0)
				angle += 2 * Math.PI;
			return angle;
		}
	}
}
