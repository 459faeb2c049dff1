/*
 * Represents a circle as a plane plus a radius and evaluates it through that plane: points and
 * derivatives are radius-scaled cos and sin combinations of the plane's X and Y axes, and moving,
 * rotating or flipping the circle only changes the plane. Two static builders fit geometry to
 * point samples. One fits a plane, projects the samples into it, solves a least-squares system for
 * the centre and takes the radius as the root mean square distance. The other builds a polygon
 * whose edges lie on tangent lines of a circle through the samples' directions. Pinned heap
 * buffers carry the projected 2D points between the private unsafe helpers.
 */
namespace Weaverbird.Geometry
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Serialization;
    using Weaverbird.Geometry.IPoints;
    using Weaverbird.Numbers;
    using Weaverbird.Storage;

    [Serializable, XmlType(TypeName = "C")]
    public struct Circle : IPrecisionEquatable<Circle>, IGeometry, IPrecisionEquatable, IValidable
    {
        private Plane _plane;
        private double _radius;

        /// <summary>
        /// Default value with zero radius, so IsValid is false whatever the plane holds.
        /// </summary>
        public static readonly Circle Invalid = new Circle();

        public Circle(Plane plane, double radius)
        {
            this._plane = plane;
            this._radius = radius;
        }

        public static Circle XYOne
        {
            get
            {
                return new Circle(Plane.WorldXY, 1.0);
            }
        }

        public bool IsValid
        {
            get
            {
                // Any non-zero radius passes, negative ones included; the plane decides the rest.
                return (this._plane.IsValid && (this.Radius != 0.0));
            }
        }

        /// <summary>
        /// Not serialised on its own because it lives inside Plane, which is serialised as element
        /// Pl.
        /// </summary>
        [XmlIgnore]
        public Wb3dPoint Origin
        {
            get
            {
                return this._plane.Origin;
            }
            set
            {
                this._plane.Origin = value;
            }
        }

        [XmlElement(ElementName = "Pl")]
        public Plane Plane
        {
            get
            {
                return this._plane;
            }
            set
            {
                this._plane = value;
            }
        }

        [XmlAttribute(AttributeName = "r")]
        public double Radius
        {
            get
            {
                return this._radius;
            }
            set
            {
                this._radius = value;
            }
        }

        /// <summary>
        /// Returns false for any object that is not a boxed Circle, null included.
        /// </summary>
        public bool Equals(object obj, IPrecision precision)
        {
            return ((obj is Circle) && this.Equals((Circle) obj, precision));
        }

        public bool Equals(Circle other, IPrecision precision)
        {
            // Both the plane comparison and the radius comparison use the same given tolerance.
            return (this._plane.Equals(other._plane, precision) && precision.DoubleCompare(this._radius, other._radius));
        }

        public override bool Equals(object obj)
        {
            // Exact comparison through the zero-tolerance precision instance.
            return this.Equals(obj, Precision.ZeroToleranceInstance);
        }

        public void Flip()
        {
            // Only the plane changes and the radius is untouched; PointAt and DerivativeAt take
            // their Y direction from the plane.
            this._plane.InvertY();
        }

        public override int GetHashCode()
        {
            // Combines exact hashes, so two circles that are equal within a non-zero tolerance can
            // still hash differently.
            return (this._plane.GetHashCode() ^ this._radius.GetHashCode());
        }

        public Wb3dPoint PointAt(double t)
        {
            // t is in radians: t = 0 lies at radius along the plane's X axis and t = π/2 along its
            // Y axis.
            return this._plane.PointAt((Math.Cos(t) * this._radius), (Math.Sin(t) * this._radius));
        }

        public Wb3dPoint TangentAt(double t)
        {
            Wb3dPoint point = this.DerivativeAt(1, t);
            point.Unitize();
            return point;
        }

        /// <summary>
        /// Derivatives of (r cos t, r sin t) repeat every four orders, so the order is reduced
        /// modulo 4 and the matching signed cos/sin pair scales the X and Y axes. Example: order 5
        /// gives 5 % 4 = 1, i.e. (-r sin t, r cos t); order 0 gives the point's offset from the
        /// centre.
        /// </summary>
        public Wb3dPoint DerivativeAt(int nthDerivative, double t)
        {
            double r = this._radius;
            double s = this._radius;
            // A negative order is read as its absolute value, so -2 behaves like 2.
            if (nthDerivative < 0)
            {
                nthDerivative = Math.Abs(nthDerivative);
            }
            switch ((nthDerivative % 4))
            {
                case 0:
                    r *= Math.Cos(t);
                    s *= Math.Sin(t);
                    break;

                case 1:
                    r *= -Math.Sin(t);
                    s *= Math.Cos(t);
                    break;

                case 2:
                    r *= -Math.Cos(t);
                    s *= -Math.Sin(t);
                    break;

                case 3:
                    r *= Math.Sin(t);
                    s *= -Math.Cos(t);
                    break;
            }
            return ((r * this._plane.XAxis) + (s * this._plane.YAxis));
        }

        /// <summary>
        /// Reports the parameter of the nearest point as an angle in [0, 2π).
        /// </summary>
        public void ClosestPoint(Wb3dPoint wb3dPoint, out double t)
        {
            double x;
            double y;
            this._plane.ClosestPoint2D(wb3dPoint, out x, out y);
            // A point projecting onto the centre has no defined angle, so 0 is returned.
            if ((x == 0.0) && (y == 0.0))
            {
                t = 0.0;
            }
            else
            {
                t = Math.Atan2(y, x);
                // Atan2 returns values in (-π, π]; negatives are shifted by 2π, so local (0, -1)
                // gives -π/2 and then 3π/2.
                if (t < 0.0)
                {
                    t += 6.2831853071795862;
                }
            }
        }

        /// <summary>
        /// Projects onto the plane, then pushes the projection out to the radius along the
        /// direction from the centre.
        /// </summary>
        public Wb3dPoint ClosestPoint(Wb3dPoint wb3dPoint)
        {
            Wb3dPoint result;
            Wb3dPoint direction = this._plane.ClosestPoint(wb3dPoint) - this.Origin;
            if (direction.TryUnitize())
            {
                result = this.Origin + (this._radius * direction);
            }
            else
            {
                // When the projection hits the centre every circle point is equally near; the t =
                // 0 point is used, matching the other overload.
                result = this.PointAt(0.0);
            }
            return result;
        }

        public void Rotate(double sinA, double cosA)
        {
            this._plane.Rotate(sinA, cosA);
        }

        public void Rotate(double a)
        {
            this._plane.Rotate(a);
        }

        public void SendToDocument(IDocument document)
        {
            document.Add(this);
        }

        public override string ToString()
        {
            return string.Format("Plane={0}, Radius={1}", this._plane.ToString(), this._radius.ToString(CultureInfo.InvariantCulture));
        }

        public void Translate(Wb3fPoint wb3fPoint)
        {
            // Moves only the plane; the float point is widened to double precision.
            this._plane.Translate((Wb3dPoint) wb3fPoint);
        }

        /// <summary>
        /// Returns one vertex per input point, built on a plane fitted to pts whose origin is moved
        /// to the projection of normal onto it.
        /// </summary>
        public static Wb3fPoint[] ConstructDormanLukePolygon(Wb3fPoint[] pts, Wb3dPoint normal)
        {
            // Only a single point is rejected here; every other count goes on to the plane fit.
            if (pts.Length == 1)
            {
                throw new ArgumentOutOfRangeException("pts");
            }
            Plane plane = Plane.ConstructFromPoints(pts);
            Wb3dPoint thisPoint = plane.ClosestPoint(normal);
            plane.Origin = thisPoint;
            return ComputeDormanLukeVertices(pts, plane);
        }

        /// <summary>
        /// Works in the plane's 2D coordinates. Each point becomes a direction from the origin
        /// scaled to the mean distance R, so all of them lie on one circle. Output vertex i is
        /// where the tangent lines at points i-1 and i meet, found by solving x·px + y·py = R² and
        /// x·cx + y·cy = R².
        /// </summary>
        private static unsafe Wb3fPoint[] ComputeDormanLukeVertices<T>(T points, Plane plane) where T: IList<Wb3fPoint>
        {
            // This buffer grows with the point count, so it is taken from the heap and pinned
            // rather than placed on the stack.
            Wb2dPoint[] buffer = new Wb2dPoint[points.Count];
            fixed (Wb2dPoint* pointPtr = buffer)
            {
                double averageLength = 0.0;
                for (int i = 0; i < points.Count; i++)
                {
                    Wb2dPoint clo = plane.ClosestPoint2D((Wb3dPoint) points[i]);
                    double preciseLength = clo.PreciseLength;
                    averageLength += preciseLength;
                    // Scales to a unit direction; a zero-length point is divided by 0.0001, which
                    // keeps it at the origin while its zero length still counts toward the mean.
                    clo.Multiply((double) (1.0 / ((preciseLength != 0.0) ? preciseLength : 0.0001)));
                    pointPtr[i] = clo;
                }
                // averageLength now serves as the common radius R for every point.
                averageLength /= (double) points.Count;
                Wb2dPoint* endPtr = pointPtr + points.Count;
                for (Wb2dPoint* current = pointPtr; current < endPtr; current++)
                {
                    current->X *= averageLength;
                    current->Y *= averageLength;
                }
                Wb3fPoint[] clocs = new Wb3fPoint[points.Count];
                int index = 0;
                // Starting from the last point makes the first vertex close the loop between the
                // last and first points.
                Wb2dPoint* previous = pointPtr + (points.Count - 1);
                double squaredLength = NumberUtil.Square(averageLength);
                for (Wb2dPoint* current = pointPtr; current < endPtr; current++)
                {
                    // d is zero when the two tangents are parallel. Example with R = 1, previous
                    // (1, 0), current (0, 1): d = -1 and x = 1·(0 - 1)/(-1) = 1; previous Y is
                    // zero, so y = (1 - 0·1)/1 = 1, giving vertex (1, 1).
                    double d = (current->X * previous->Y) - (previous->X * current->Y);
                    // Parallel tangents have no intersection, so the X of the two points' midpoint
                    // is used instead.
                    double x = !NumberUtil.Zero(d) ? ((squaredLength * (previous->Y - current->Y)) / d) : (((current->X + previous->X) * 0.5));
                    // Y comes from whichever tangent equation has a non-zero Y coefficient, and
                    // from the midpoint if neither has one.
                    double y = !NumberUtil.Zero(previous->Y) ? ((squaredLength - (previous->X * x)) / previous->Y) : (!NumberUtil.Zero(current->Y) ? ((squaredLength - (current->X * x)) / current->Y) : (((current->Y + previous->Y) * 0.5)));
                    clocs[index++] = (Wb3fPoint) plane.PointAt(x, y);
                    previous = current;
                }
                return clocs;
            }
        }

        /// <summary>
        /// Writes one projected point per input into consecutive slots, so target must have room
        /// for points.Length entries.
        /// </summary>
        private static unsafe void ProjectToPlane(Wb3fPoint[] points, Plane plane, Wb2dPoint* target)
        {
            for (int i = 0; i < points.Length; i++)
            {
                Wb2dPoint point = plane.ClosestPoint2D((Wb3dPoint) points[i]);
                target[0] = point;
                target++;
            }
        }

        /// <summary>
        /// Fits a circle to points sampled from one: a plane through the points, a 2D centre by
        /// least squares, and a radius taken as the root mean square distance from that centre,
        /// with the plane's origin moved to the centre.
        /// </summary>
        public static unsafe Circle ConstructFromSamplesOfCircles(Wb3fPoint[] points)
        {
            Plane plane = Plane.ConstructFromPoints(points);
            // This buffer grows with the point count, so it is taken from the heap and pinned
            // rather than placed on the stack.
            Wb2dPoint[] buffer = new Wb2dPoint[points.Length];
            fixed (Wb2dPoint* projected = buffer)
            {
                ProjectToPlane(points, plane, projected);
                double centreX;
                double centreY;
                FitCentre(projected, points.Length, out centreX, out centreY);
                double radius = 0.0;
                for (int i = 0; i < points.Length; i++)
                {
                    // Example: (1,0), (0,1), (-1,0), (0,-1) fit centre (0,0); the squared
                    // distances sum to 4, and sqrt(4/4) gives radius 1.
                    radius += NumberUtil.Square(projected[i].X - centreX) + NumberUtil.Square(projected[i].Y - centreY);
                }
                radius = Math.Sqrt(radius / ((double) points.Length));
                Wb3dPoint centre = plane.EvaluateAt(centreX, centreY);
                plane.Origin = centre;
                return new Circle(plane, radius);
            }
        }

        /// <summary>
        /// Solves the 2x2 system [sxx sxy; sxy syy]·c = [bx; by] by Cramer's rule. When all samples
        /// lie on a line through the origin the determinant is zero, and the double division then
        /// gives infinite or NaN values rather than an exception.
        /// </summary>
        private static unsafe void FitCentre(Wb2dPoint* points, int totalNumberOfPoints, out double centreX, out double centreY)
        {
            double sxx;
            double sxy;
            double syy;
            double bx;
            double by;
            ComputeNormalEquations(points, totalNumberOfPoints, out sxx, out sxy, out syy, out bx, out by);
            double inverseDeterminant = 1.0 / ((sxx * syy) - (sxy * sxy));
            centreX = ((bx * syy) - (sxy * by)) * inverseDeterminant;
            centreY = ((sxx * by) - (sxy * bx)) * inverseDeterminant;
        }

        /// <summary>
        /// Every term is multiplied by count, and count cancels in FitCentre's ratios, so the
        /// centre does not depend on it.
        /// </summary>
        private static unsafe void ComputeNormalEquations(Wb2dPoint* points, int count, out double sxx, out double sxy, out double syy, out double bx, out double by)
        {
            MomentsInfo info = ComputeMoments(points, count);
            sxx = count * info.SumXSquared;
            sxy = count * info.SumXY;
            syy = count * info.SumYSquared;
            // bx is half of Σx·y² + Σx³ and by is half of Σy·x² + Σy³, i.e. half the sums of
            // x·(x²+y²) and y·(x²+y²).
            bx = 0.5 * (count * (info.SumXYSquared + info.SumXCubed));
            by = 0.5 * (count * (info.SumYXSquared + info.SumYCubed));
        }

        /// <summary>
        /// One pass accumulates the seven power sums of the projected coordinates; a count of zero
        /// leaves all of them at zero.
        /// </summary>
        private static unsafe MomentsInfo ComputeMoments(Wb2dPoint* points, int count)
        {
            double sumXSquared = 0.0;
            double sumYXSquared = 0.0;
            double sumXCubed = 0.0;
            double sumXY = 0.0;
            double sumXYSquared = 0.0;
            double sumYSquared = 0.0;
            double sumYCubed = 0.0;
            for (int i = 0; i < count; i++)
            {
                double x = points[i].X;
                double y = points[i].Y;
                sumXY += x * y;
                double xSquared = x * x;
                sumXSquared += xSquared;
                sumYXSquared += y * xSquared;
                double ySquared = y * y;
                sumYSquared += ySquared;
                sumXYSquared += x * ySquared;
                sumXCubed += xSquared * x;
                sumYCubed += ySquared * y;
            }
            MomentsInfo info = new MomentsInfo();
            info.SumXSquared = sumXSquared;
            info.SumXCubed = sumXCubed;
            info.SumXY = sumXY;
            info.SumXYSquared = sumXYSquared;
            info.SumYSquared = sumYSquared;
            info.SumYCubed = sumYCubed;
            info.SumYXSquared = sumYXSquared;
            return info;
        }

        /// <summary>
        /// SumXYSquared holds Σx·y² and SumYXSquared holds Σy·x².
        /// </summary>
        private struct MomentsInfo
        {
            public double SumXSquared;
            public double SumXCubed;
            public double SumXY;
            public double SumXYSquared;
            public double SumYSquared;
            public double SumYCubed;
            public double SumYXSquared;
        }
    }
}
