/*
 * Represents a 3D plane as an origin plus two in-plane axes, with the normal derived on demand as
 * their unitized cross product. The constructors orthonormalize the axes, and the projection and
 * distance methods depend on that frame, while the setters, Flip, the Invert methods and Rotate
 * change the axes in place. Intersections convert planes to PlaneEquation, whose normal and offset
 * become the rows of a 3x3 system solved by PlaneSolver. BuildFromPoints fits a plane to a point
 * set, handling zero, one and two points as special cases and using a singular value decomposition
 * with per-thread scratch arrays for more.
 */
using System;
using System.Linq;
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry
{
    using System.Xml.Serialization;
    using Weaverbird.Numbers;
    using Weaverbird.Storage;
    using Weaverbird.Utilities;

    [Serializable]
    [XmlType("Pld")]
    public partial struct Plane : IGeometry, IPrecisionEquatable<Plane>
    {
        /// <summary>
        /// Per-thread scratch arrays for BuildFromPoints; each thread has its own copies, but a
        /// later call on the same thread overwrites them.
        /// </summary>
        [ThreadStatic]
        private static double[] _s;

        [ThreadStatic]
        private static double[] _w;

        [ThreadStatic]
        private static double[] _u;

        #region Fields (3) 

        private Wb3dPoint _origin;
        private Wb3dPoint _xaxis;
        private Wb3dPoint _yaxis;

        #endregion Fields 

        /// <summary>
        /// Gram-Schmidt: y loses its component along the unit x before it is unitized. Example:
        /// x=(2,0,0), y=(1,1,0) gives x=(1,0,0), y=(0,1,0). An invalid result throws rather than
        /// returning a plane.
        /// </summary>
        public Plane(Wb3dPoint origin, Wb3dPoint xaxis, Wb3dPoint yaxis)
        {
            _origin = origin;

            _xaxis = xaxis;
            _xaxis.Unitize();

            _yaxis = yaxis - Wb3dPoint.DotProduct(yaxis, _xaxis) * _xaxis;
            _yaxis.Unitize();

            if (!this.IsValid)
                throw new NotFiniteNumberException();
        }

        /// <summary>
        /// y = normal x x, so Normal evaluates back to the given direction; this constructor
        /// performs no validity check.
        /// </summary>
        public Plane(Wb3dPoint O,Wb3dPoint normal)
        {
            this._origin = O;
            normal.Unitize();
            this._xaxis = new Wb3dPoint();
            this._xaxis.PerpendicularTo(normal);
            this._xaxis.Unitize();
            this._yaxis = Wb3dPoint.CrossProduct(normal, this._xaxis);
            this._yaxis.Unitize();
        }

        /// <param name="plane3d">return value on failure</param>
        public static bool TryConstruct(Wb3dPoint origin, Wb3dPoint xaxis, Wb3dPoint yaxis, out Plane plane3d)
        {
            var p = new Plane();
            p._origin = origin;
            p._xaxis = xaxis;

            bool unitized = p._xaxis.TryUnitize();
            if (unitized)
            {
                p._yaxis = yaxis - Wb3dPoint.DotProduct(yaxis, p._xaxis) * p._xaxis;
                unitized = p._yaxis.TryUnitize();
            }

            plane3d = p;
            return unitized && p.IsValid;
        }

        public static Plane WorldXY
        {
            get
            {
                return new Plane(Wb3dPoint.Origin, Wb3dPoint.XOne, Wb3dPoint.YOne);
            }
        }

        /// <summary>
        /// Normal = X x Z = (0,-1,0), pointing along negative Y; for WorldYZ it is world X.
        /// </summary>
        public static Plane WorldXZ
        {
            get
            {
                return new Plane(Wb3dPoint.Origin,Wb3dPoint.XOne,Wb3dPoint.ZOne);
            }
        }

        public static Plane WorldYZ
        {
            get
            {
                return new Plane(Wb3dPoint.Origin, Wb3dPoint.YOne, Wb3dPoint.ZOne);
            }
        }

        public bool IsValid
        {
            get
            {
                return this._origin.IsValid &&
                    this._xaxis.IsValid &&
                    this._yaxis.IsValid;
            }
        }

        /// <summary>
        /// Computed on every read, so it follows any change made to the axes; swapping or negating
        /// one axis reverses it.
        /// </summary>
        public Wb3dPoint Normal
        {
            get
            {
                Wb3dPoint zAxis = Wb3dPoint.CrossProduct(this._xaxis, this._yaxis);
                zAxis.Unitize();
                return zAxis;
            }
        }

        #region Properties 

        /// <summary>
        /// Gets or sets Serialized-able origin
        /// </summary>
        [XmlElement(ElementName = "O")]
        public Wb3dPoint Origin
        {
            get
            {
                return this._origin;
            }
            set
            {
                this._origin = value;
            }
        }

        /// <summary>
        /// Gets or sets Serialized-able X
        /// </summary>
        [XmlElement(ElementName = "X")]
        public Wb3dPoint XAxis
        {
            get
            {
                return this._xaxis;
            }
            // The setters store values as given, without unitizing, so assigned axes must already
            // be orthonormal for the projections to yield plane coordinates.
            set
            {
                this._xaxis = value;
            }
        }

        /// <summary>
        /// Gets or sets Serialized-able Y
        /// </summary>
        [XmlElement(ElementName = "Y")]
        public Wb3dPoint YAxis
        {
            get
            {
                return this._yaxis;
            }
            set
            {
                this._yaxis = value;
            }
        }

        /// <summary>
        /// Plane is a struct passed by value, so the caller's plane stays where it was and the
        /// moved copy is returned.
        /// </summary>
        public static Plane Translated(Plane plane, Wb3dPoint translation)
        {
            plane.Translate(translation);
            return plane;
        }

        #endregion Properties 

        /// <returns>The closest point in plane coordinates</returns>
        public Wb2dPoint ClosestPoint2D(Wb3dPoint point)
        {
            // Dot products with unit, perpendicular axes give plane coordinates: on WorldXY the
            // point (3,4,7) maps to (3,4).
            Wb3dPoint wcsDelta = point - this.Origin;
            return new Wb2dPoint(wcsDelta.DotProductToP(this._xaxis), 
                                 wcsDelta.DotProductToP(this._yaxis));
        }

        /// <returns>The closest point in plane coordinates</returns>
        public Wb2fPoint ClosestPoint2F(Wb3fPoint point)
        {
            Wb3dPoint wcsDelta = (Wb3dPoint)point - this.Origin;
            return new Wb2fPoint((float)wcsDelta.DotProductTo(this._xaxis),
                                 (float)wcsDelta.DotProductTo(this._yaxis));
        }

        #region Methods 

        public void ClosestPoint2D(Wb3dPoint point, out double u, out double v)
        {
            Wb3dPoint wcsDelta = point - this.Origin;
            u = wcsDelta.DotProductToP(this._xaxis);
            v = wcsDelta.DotProductToP(this._yaxis);
        }

        /// <summary>
        /// Maps to plane coordinates and back, dropping the component along the normal, so (3,4,7)
        /// on WorldXY becomes (3,4,0).
        /// </summary>
        public Wb3dPoint ClosestPoint(Wb3dPoint point)
        {
            Wb2dPoint cDelta = this.ClosestPoint2D(point);
            return this.PointAt(cDelta.X, cDelta.Y);
        }

        public double DistanceTo(Wb3dPoint point)
        {
            // The result is a signed distance, positive on the side the normal points to: on
            // WorldXY, (0,0,5) gives 5 and (0,0,-5) gives -5.
            return Wb3dPoint.DotProduct(point - this._origin, this.Normal);
        }

        public double DistanceTo(Wb3dPoint point, Wb3dPoint normal)
        {
            // The normal is used as given and must be of unit length for the result to be a
            // distance.
            return Wb3dPoint.DotProduct(point - this._origin, normal);
        }

        /// <returns>False on NULL</returns>
        public bool Equals(object other, IPrecision precision)
        {
            return (other is Plane) && this.Equals((Plane)other , precision);
        }

        public bool Equals(Plane other, IPrecision precision)
        {
            return 
                this._origin.Equals(other._origin, precision) &&
                this._xaxis.Equals(other._xaxis, precision) &&
                this._yaxis.Equals(other._yaxis, precision);
        }

        /// <returns>False on NULL</returns>
        public override bool Equals(object other)
        {
            return this.Equals(other , Precision.ZeroToleranceInstance);
        }

        /// <summary>
        /// Flips Y onto X
        /// </summary>
        public void Flip()
        {
            // Swapping the axes reverses Normal, since y x x = -(x x y).
            Wb3dPoint temp = this._xaxis;
            this._xaxis = this._yaxis;
            this._yaxis = temp;
        }

        public void InvertX()
        {
            this._xaxis.Negate();
        }

        public void InvertY()
        {
            this._yaxis.Negate();
        }

        public override int GetHashCode()
        {
            return this._origin.GetHashCode()
            ^ this._xaxis.GetHashCode() 
            ^ this._yaxis.GetHashCode();
        }
        
        public Wb3dPoint PointAt(double s, double t)
        {
            return this._origin + s*this._xaxis + t*this._yaxis;
        }

        public Wb3dPoint PointAt(double s,double t,double offset)
        {
            return this._origin + s*this._xaxis + t*this._yaxis + offset*this.Normal;
        }

        public Wb3dPoint PointAt(double s,double t,double offset , Wb3dPoint normal)
        {
            return this._origin + s*this._xaxis + t*this._yaxis + offset*normal;
        }

        public void Rotate(double theta)
        {
            this.Rotate(Math.Sin(theta), Math.Cos(theta));
        }
        
        public void Rotate(double sinTheta , double cosTheta )
        {
            // Rotates both axes within the plane, leaving the origin and normal unchanged.
            // Example: at 90 degrees, sin=1 and cos=0, so x becomes old y and y becomes minus old
            // x. The axes stay unit only if sin^2+cos^2=1.
            Wb3dPoint xxx = cosTheta*this._xaxis + sinTheta*this._yaxis;
            Wb3dPoint yyy = cosTheta*this._yaxis - sinTheta*this._xaxis;
            this._xaxis = xxx;
            this._yaxis = yyy;
        }

        public void SendToDocument(IDocument doc)
        {
            doc.Add(this);
        }

        public override string ToString()
        {
            return
            string.Format("O=[{0}], X=[{1}], Y=[{2}]"
                         , this._origin.ToString()
                         , this._xaxis.ToString()
                         , this._yaxis.ToString());
        }
        
        /// <summary>
        /// Translate this plane
        /// </summary>
        public void Translate(Wb3dPoint translation)
        {
            this._origin.Add(translation);
        }

        public Wb3dPoint EvaluateAt(double x , double y)
        {
            return this._origin + x*this._xaxis + y*this._yaxis;
        }

        public Wb3dPoint EvaluateAt(double x, double y, double z)
        {
            return this.EvaluateAt(x, y, z, this.Normal);
        }
        public Wb3dPoint EvaluateAt(double x, double y, double z,Wb3dPoint normal)
        {
            return this._origin + x * this._xaxis + y * this._yaxis + z * normal;
        }

        internal static unsafe bool TryIntersectPlanes(Plane first, Plane second, Plane third, out Wb3dPoint point)
        {
            double num = 0.0;
            PlaneEquation pE1 = first.ToEquation();
            PlaneEquation pE2 = second.ToEquation();
            PlaneEquation pE3 = third.ToEquation();
            // Each PlaneEquation is read through a double pointer, so its first three doubles X, Y
            // and Z form one coefficient row, and -D is the right-hand side (n.p = -D). The solver
            // writes into the pinned fields of point.
            fixed (double* numRef = &point.X)
            {
                fixed (double* numRef2 = &point.Y)
                {
                    fixed (double* numRef3 = &point.Z)
                    {
                        // Only a solver return value of 3 counts as success.
                        return (PlaneSolver.SolveLinear3x3((double*)(&pE1), (double*)(&pE2), (double*)(&pE3), -pE1.D, -pE2.D, -pE3.D, numRef, numRef2, numRef3, &num) == 3);
                    }
                }
            }
        }

        internal static bool IntersectToLine(Plane first, Plane second, out Line line)
        {
            // If the cross product of the two normals cannot be unitized, a default line and false
            // are returned.
            Wb3dPoint a = Wb3dPoint.CrossProduct(second.Normal, first.Normal);
            Wb3dPoint direction = a;
            if (!direction.TryUnitize())
            {
                line = default(Line);
                return false;
            }
            // A third plane through the midpoint of the origins, with the line direction as its
            // normal, crosses the line at one point, which the three-plane solve finds.
            Wb3dPoint b = Wb3dPoint.Avarage(second.Origin, first.Origin);
            Plane plane = new Plane(b, a);
            Wb3dPoint point;
            var ret = TryIntersectPlanes(first, second, plane, out point);
            // The line is built even when the solve fails, so callers must check the result.
            line = new Line(point + a, point);
            return ret;
        }

        internal PlaneEquation ToEquation()
        {
            return new PlaneEquation(this);
        }

        #endregion Methods 

        #region Construction from points 

        public static Plane ConstructFromPoints(Wb3fPoint[] points, out Wb3dPoint origin)
        {
            return BuildFromPoints(points, true, out origin);
        }
        public static Plane ConstructFromPoints(Wb3fPoint[] points)
        {
            Wb3dPoint unusedOrigin;
            return BuildFromPoints(points, false, out unusedOrigin);
        }

        private static Plane BuildFromPoints(Wb3fPoint[] points, bool createOrigin, out Wb3dPoint origin)
        {
            origin = new Wb3dPoint();
            switch (points.Length)
            {
                default:
                    // _u and _w are always created together, so testing _w covers both; _s is only
                    // created when an origin is requested.
                    if (_w == null)
                    {
                        _u = new double[9];
                        _w = new double[9];
                    }
                    if (createOrigin && _s == null)
                    {
                        _s = new double[3];
                    }
                    unsafe
                    {
                        Wb3dPoint center;
                        // This buffer grows with the point count, so it is taken from the heap
                        // and pinned rather than placed on the stack.
                        double[] buffer = new double[points.Length * 3];
                        fixed (double* data = buffer)
                        {
                            // Fills the buffer from the points and returns the point that becomes
                            // the plane's origin; the buffer then goes to the decomposition with
                            // dimensions 3 and points.Length.
                            center = CopyCenteredCoordinates(points, data);

                            PlaneSolver.SingularValueDecomposition(data, 3, points.Length, createOrigin ? _s : null, _u, null, _w);
                        }
                        if (createOrigin)
                        {
                            origin = new Wb3dPoint(_s[0], _s[1], _s[2]);
                        }
                        // The first two triples of _u become the axes, which the constructor
                        // orthonormalizes. They are copied into new points before a later call on
                        // this thread can overwrite the scratch arrays.
                        var xAxis = new Wb3dPoint(_u[0], _u[1], _u[2]);
                        var yAxis=new Wb3dPoint(_u[3], _u[4], _u[5]);

                        return new Plane(center, xAxis, yAxis);
                    }
                case 0:
                    return new Plane();
                case 1:
                    return new Plane(points[0], Wb3dPoint.XOne ,Wb3dPoint.YOne);
                case 2:
                    // x runs from points[1] to points[0]. Coincident points fall back to X, and a
                    // difference parallel to Y falls back to -X, because the fixed second axis Y
                    // would otherwise be removed completely by the projection.
                    Wb3fPoint point = points[0] - points[1];
                    if (point == Wb3dPoint.Origin)
                    {
                        point = Wb3fPoint.XOne;
                    }
                    else if (Wb3dPoint.CrossProduct((Wb3dPoint)point, Wb3dPoint.YOne) == Wb3dPoint.Origin)
                    {
                        point = -Wb3fPoint.XOne;
                    }
                    // Example: (0,3,0) and (0,0,0) give a difference parallel to Y, so the plane
                    // sits at (0,1.5,0) with axes -X and Y.
                    Wb3dPoint avarage = Wb3dPoint.Avarage((Wb3dPoint)points[0], (Wb3dPoint)points[1]);

                    if (createOrigin)
                    {
                        origin = new Wb3dPoint(points[0].DistanceToP(points[1]), 0.0, 0.0);
                    }
                    return new Plane(avarage, point, new Wb3dPoint(0.0, 1.0, 0.0));
            }
        }

        #endregion Construction from points
    }

    /// <summary>
    /// The plane equation is a fundamental tool for implicit constructions
    /// and computing which side of a plane a point is on.
    /// 
    /// The equation of a plane is:
    ///       (X,Y,Z) dot normal + D = 0.
    /// </summary>
    [Serializable]
    internal struct PlaneEquation
    {
        /// <summary>
        /// X, Y and Z hold the normal and must remain the first three fields in this order, because
        /// TryIntersectPlanes reads them through a pointer to the struct.
        /// </summary>
        public double X;
        public double Y;
        public double Z;

        /// <summary>
        /// distance
        /// </summary>
        public double D;

        public PlaneEquation(Plane plane )
            : this(plane.Origin, plane.Normal)
        {
        }

        public PlaneEquation(Wb3dPoint O, Wb3dPoint vectorNormal)
        {
            if (!O.IsValid)
            {
                throw new ArgumentException("O is invalid", "O");
            }
            if (!vectorNormal.IsValid)
            {
                throw new ArgumentException("vectorNormal is invalid", "vectorNormal");
            }
            // Normals within 1E-12 of unit length are kept as they are; the rest are unitized so
            // that the equation gives a signed distance.
            if (Math.Abs((double)(1.0 - vectorNormal.Length)) > 1E-12)
            {
                vectorNormal.Unitize();
            }
            this.X = vectorNormal.X;
            this.Y = vectorNormal.Y;
            this.Z = vectorNormal.Z;
            // Example: origin (0,0,2) with normal (0,0,1) gives D=-2, so the point (0,0,5)
            // evaluates to 5-2=3.
            this.D = -(((this.X * O.X) + (this.Y * O.Y)) + (this.Z * O.Z));
        }
    }
}
