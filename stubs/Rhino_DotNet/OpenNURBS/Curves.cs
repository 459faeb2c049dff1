// Stand-in for the old CAD SDK's planes, circles, lines, polylines and curves (RMA.OpenNURBS). Points and
// parameters are held for real and every query (evaluation, closest point, length, kinks, closedness) is computed
// from them. Only the members the plug-in calls.
using System;
using System.Collections.Generic;

namespace RMA.OpenNURBS
{
    /// <summary>
    /// Gives the plug-in planes, circles, lines, polylines and several curve types that answer
    /// geometric queries from their own stored data. Each curve class supplies only a parameter
    /// domain and a point evaluator, At. The OnCurve base builds its fallback length, linearity,
    /// closedness and closest-point answers from 512 evenly spaced evaluations. Line, polyline and
    /// edge curves instead use the shared Polyline helper, where parameter i is point i. Their
    /// NurbsCurve conversions end in degree-1 or rational quadratic OnNurbsCurve objects, which are
    /// evaluated by de Boor's algorithm. OnPolyCurve maps each segment onto a unit span of its own
    /// domain and evaluates through that segment's At.
    /// </summary>
    public interface IOnPlane
    {
        IOn3dPoint origin { get; }
        IOn3dVector xaxis { get; }
        IOn3dVector yaxis { get; }
        IOn3dVector zaxis { get; }
    }

    /// <summary>An origin and an orthonormal frame; z is x cross y.</summary>
    public class OnPlane : IOnPlane
    {
        public static readonly OnPlane World_xy = new OnPlane(new On3dPoint(0, 0, 0), new On3dVector(1, 0, 0), new On3dVector(0, 1, 0));

        public On3dPoint origin;
        private readonly On3dVector x, y, z;

        /// <summary>x is made a unit vector and y is made square to it in the plane of the two.</summary>
        public OnPlane(IOn3dPoint origin, IOn3dVector x, IOn3dVector y)
        {
            V3 ux = new V3(x).Unit();
            V3 vy = new V3(y);
            V3 uy = (vy - ux * V3.Dot(vy, ux)).Unit();
            this.origin = new On3dPoint(origin);
            this.x = ux.ToVector();
            this.y = uy.ToVector();
            z = V3.Cross(ux, uy).ToVector();
        }

        internal OnPlane(IOnPlane p) : this(p.origin, p.xaxis, p.yaxis) { }

        IOn3dPoint IOnPlane.origin { get { return origin; } }
        IOn3dVector IOnPlane.xaxis { get { return x; } }
        IOn3dVector IOnPlane.yaxis { get { return y; } }
        IOn3dVector IOnPlane.zaxis { get { return z; } }

        internal V3 At(double u, double v)
        {
            return new V3(origin) + new V3(x) * u + new V3(y) * v;
        }

        internal void Coordinates(V3 p, out double u, out double v)
        {
            V3 d = p - new V3(origin);
            u = V3.Dot(d, new V3(x));
            v = V3.Dot(d, new V3(y));
        }
    }

    public interface IOnCircle
    {
        double radius { get; }
        IOnPlane plane { get; }
    }

    /// <summary>A circle on a plane around the plane's origin; a new one is the unit circle on the world XY plane.</summary>
    public class OnCircle : IOnCircle
    {
        public OnPlane plane;
        public double radius;

        public OnCircle() : this(OnPlane.World_xy, 1.0) { }

        public OnCircle(IOnPlane plane, double radius)
        {
            this.plane = new OnPlane(plane);
            this.radius = radius;
        }

        double IOnCircle.radius { get { return radius; } }
        IOnPlane IOnCircle.plane { get { return plane; } }

        public On3dVector Normal()
        {
            IOn3dVector z = ((IOnPlane)plane).zaxis;
            return new On3dVector(z);
        }

        internal V3 At(double angle)
        {
            return plane.At(radius * Math.Cos(angle), radius * Math.Sin(angle));
        }
    }

    /// <summary>Only ever a full circle here: circles become arc curves when added to the document.</summary>
    public class OnArc : OnCircle
    {
        internal OnArc(OnCircle circle) : base(circle.plane, circle.radius) { }
    }

    public class OnLine
    {
        public On3dPoint from;
        public On3dPoint to;

        public OnLine(IOn3dPoint from, IOn3dPoint to)
        {
            this.from = new On3dPoint(from);
            this.to = new On3dPoint(to);
        }
    }

    public interface IOnPolyline
    {
        bool IsClosed();
        int PointCount();
    }

    public class OnPolyline : IOnPolyline, IArrayOn3dPoint, IDisposable
    {
        internal readonly List<On3dPoint> points = new List<On3dPoint>();

        public OnPolyline() { }

        public int m_count { get { return points.Count; } }
        public int Count() { return points.Count; }
        public int PointCount() { return points.Count; }
        public On3dPoint this[int i] { get { return points[i]; } }
        public double get_X(int i) { return points[i].x; }
        public double get_Y(int i) { return points[i].y; }
        public double get_Z(int i) { return points[i].z; }

        public void Append(double x, double y, double z)
        {
            points.Add(new On3dPoint(x, y, z));
        }

        /// <summary>Appends a copy of the point.</summary>
        public void Append(IOn3dPoint p)
        {
            points.Add(new On3dPoint(p));
        }

        public void SetCapacity(int c)
        {
            points.Capacity = Math.Max(c, points.Count);
        }

        /// <summary>At least four points with the last on the first.</summary>
        public bool IsClosed()
        {
            return points.Count >= 4 && (V(0) - V(points.Count - 1)).Length <= Polyline.Tolerance;
        }

        public On3dPoint ClosestPointTo(IOn3dPoint p)
        {
            V3[] vs = Polyline.Of(points);
            return Polyline.At(vs, Polyline.ClosestParameter(vs, new V3(p))).ToPoint();
        }

        public void Dispose() { }

        private V3 V(int i) { return new V3(points[i]); }
    }

    /// <summary>Shared by the polyline-shaped curves: parameter i is point i, and each segment is straight.</summary>
    internal static class Polyline
    {
        internal const double Tolerance = 1e-9;

        internal static V3[] Of(IList<On3dPoint> points)
        {
            V3[] vs = new V3[points.Count];
            for (int i = 0; i < vs.Length; i++)
            {
                vs[i] = new V3(points[i]);
            }
            return vs;
        }

        internal static V3 At(V3[] vs, double t)
        {
            if (vs.Length == 1)
            {
                return vs[0];
            }
            int i = Math.Max(0, Math.Min(vs.Length - 2, (int)Math.Floor(t)));
            return vs[i] + (vs[i + 1] - vs[i]) * (t - i);
        }

        internal static double ClosestParameter(V3[] vs, V3 p)
        {
            double best = double.PositiveInfinity, bestT = 0.0;
            for (int i = 0; i + 1 < vs.Length; i++)
            {
                double s = V3.SegmentParameter(p, vs[i], vs[i + 1]);
                double d = (vs[i] + (vs[i + 1] - vs[i]) * s - p).LengthSquared;
                if (d < best)
                {
                    best = d;
                    bestT = i + s;
                }
            }
            return bestT;
        }

        internal static double Length(V3[] vs)
        {
            double l = 0.0;
            for (int i = 0; i + 1 < vs.Length; i++)
            {
                l += (vs[i + 1] - vs[i]).Length;
            }
            return l;
        }

        /// <summary>Every point lies on the line through the first and last, and these differ.</summary>
        internal static bool IsLinear(V3[] vs)
        {
            V3 d = (vs[vs.Length - 1] - vs[0]).Unit();
            if (d.LengthSquared == 0.0)
            {
                return false;
            }
            foreach (V3 v in vs)
            {
                if (V3.Cross(v - vs[0], d).Length > Tolerance)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public interface IOnCurve : IOnGeometry
    {
        bool EvPoint(double t, ref On3dPoint point);
        bool GetClosestPoint(IOn3dPoint test, ref double t);
        bool GetDomain(ref double t0, ref double t1);
        bool GetLength(ref double length);
        bool GetNextDiscontinuity(IOn.continuity c, double t0, double t1, ref double t);
        bool IsArc();
        bool IsClosed();
        bool IsLinear();
        int IsPolyline();
        On3dPoint PointAtEnd();
        On3dPoint PointAtStart();
        OnNurbsCurve NurbsCurve();
    }

    /// <summary>
    /// A curve over the parameter domain [DomainStart, DomainEnd]. The defaults below work from evaluation alone;
    /// the curve classes replace them with exact answers where they have one.
    /// </summary>
    public abstract class OnCurve : OnGeometry, IOnCurve
    {
        private const int Samples = 512;

        internal OnCurve() { }

        internal abstract double DomainStart { get; }
        internal abstract double DomainEnd { get; }
        internal abstract V3 At(double t);

        public static IOnCurve ConstCast(IOnGeometry g)
        {
            return g as IOnCurve;
        }

        public override IOn.object_type ObjectType() { return IOn.object_type.curve_object; }

        /// <summary>A curve is valid when its domain is increasing and it has some length.</summary>
        public override bool IsValid()
        {
            double length = 0.0;
            return DomainEnd > DomainStart && GetLength(ref length) && length > 0.0;
        }

        public bool GetDomain(ref double t0, ref double t1)
        {
            t0 = DomainStart;
            t1 = DomainEnd;
            return true;
        }

        public bool EvPoint(double t, ref On3dPoint point)
        {
            V3 p = At(t);
            if (point == null)
            {
                point = new On3dPoint();
            }
            point.Set(p.X, p.Y, p.Z);
            return true;
        }

        public On3dPoint PointAtStart() { return At(DomainStart).ToPoint(); }
        public On3dPoint PointAtEnd() { return At(DomainEnd).ToPoint(); }

        public virtual bool IsClosed()
        {
            return (At(DomainStart) - At(DomainEnd)).Length <= Polyline.Tolerance && !IsLinear();
        }

        /// <summary>
        /// In this stub every curve except OnArcCurve reports that it is not an arc, even a NURBS
        /// curve shaped exactly like a circle. The SDK instead tests the shape of any curve type
        /// against an arc.
        /// </summary>
        public virtual bool IsArc() { return false; }
        public virtual int IsPolyline() { return 0; }
        public virtual bool IsLinear() { return Polyline.IsLinear(Sampled()); }

        public virtual bool GetLength(ref double length)
        {
            length = Polyline.Length(Sampled());
            return true;
        }

        /// <summary>The nearest of evenly spaced samples, refined by golden-section search between its neighbours.</summary>
        public virtual bool GetClosestPoint(IOn3dPoint test, ref double t)
        {
            V3 p = new V3(test);
            V3[] samples = Sampled();
            int best = 0;
            for (int i = 1; i < samples.Length; i++)
            {
                if ((samples[i] - p).LengthSquared < (samples[best] - p).LengthSquared)
                {
                    best = i;
                }
            }
            double step = (DomainEnd - DomainStart) / Samples;
            double a = DomainStart + step * Math.Max(best - 1, 0), b = DomainStart + step * Math.Min(best + 1, Samples);
            double g = (Math.Sqrt(5.0) - 1.0) / 2.0;
            for (int k = 0; k < 60; k++)
            {
                double c = b - g * (b - a), d = a + g * (b - a);
                if ((At(c) - p).LengthSquared < (At(d) - p).LengthSquared)
                {
                    b = d;
                }
                else
                {
                    a = c;
                }
            }
            t = (a + b) / 2.0;
            return true;
        }

        /// <summary>
        /// The first parameter strictly inside (t0, t1) where the tangent turns. Polyline-shaped curves can only turn
        /// at whole parameters, so only those are looked at; smooth curves never turn.
        /// </summary>
        public virtual bool GetNextDiscontinuity(IOn.continuity c, double t0, double t1, ref double t)
        {
            // The continuity kind c is ignored in this stub: any change of tangent direction or
            // reversal counts, and a curve that is not polyline-shaped never reports one. The SDK
            // tests the continuity that was asked for on every curve type.
            if (IsPolyline() == 0)
            {
                return false;
            }
            for (double k = Math.Floor(t0) + 1; k < t1; k++)
            {
                V3 before = (At(k) - At(k - 0.5)).Unit(), after = (At(k + 0.5) - At(k)).Unit();
                if (V3.Cross(before, after).Length > Polyline.Tolerance || V3.Dot(before, after) < 0)
                {
                    t = k;
                    return true;
                }
            }
            return false;
        }

        public abstract OnNurbsCurve NurbsCurve();

        private V3[] Sampled()
        {
            V3[] vs = new V3[Samples + 1];
            for (int i = 0; i <= Samples; i++)
            {
                vs[i] = At(DomainStart + (DomainEnd - DomainStart) * i / Samples);
            }
            return vs;
        }
    }

    public class OnLineCurve : OnCurve
    {
        private readonly V3[] ends;

        public OnLineCurve(IOn3dPoint a, IOn3dPoint b)
        {
            ends = new[] { new V3(a), new V3(b) };
        }

        internal override double DomainStart { get { return 0.0; } }
        internal override double DomainEnd { get { return 1.0; } }
        internal override V3 At(double t) { return Polyline.At(ends, t); }
        public override bool IsClosed() { return false; }
        public override int IsPolyline() { return 2; }
        public override bool IsLinear() { return Polyline.IsLinear(ends); }

        public override bool GetLength(ref double length)
        {
            length = Polyline.Length(ends);
            return true;
        }

        public override bool GetClosestPoint(IOn3dPoint test, ref double t)
        {
            t = Polyline.ClosestParameter(ends, new V3(test));
            return true;
        }

        public override OnNurbsCurve NurbsCurve() { return OnNurbsCurve.Degree1(ends); }
        internal override OnGeometry Duplicate() { return new OnLineCurve(ends[0].ToPoint(), ends[1].ToPoint()); }
    }

    public class OnPolylineCurve : OnCurve
    {
        public static readonly OnClassId m_ON_PolylineCurve_class_id = new OnClassId(typeof(OnPolylineCurve));

        public OnPolyline m_pline = new OnPolyline();

        public OnPolylineCurve(On3dPointArray points)
        {
            for (int i = 0; i < points.Count(); i++)
            {
                m_pline.Append(points[i]);
            }
        }

        internal OnPolylineCurve(OnPolyline pline)
        {
            foreach (On3dPoint p in pline.points)
            {
                m_pline.Append(p);
            }
        }

        public static OnPolylineCurve ConstCast(IOnGeometry g)
        {
            return g as OnPolylineCurve;
        }

        private V3[] Points { get { return Polyline.Of(m_pline.points); } }
        internal override double DomainStart { get { return 0.0; } }
        internal override double DomainEnd { get { return Math.Max(m_pline.Count() - 1, 0); } }
        internal override V3 At(double t) { return Polyline.At(Points, t); }
        public override bool IsClosed() { return m_pline.IsClosed(); }
        public override int IsPolyline() { return m_pline.Count(); }
        public override bool IsLinear() { return !IsClosed() && Polyline.IsLinear(Points); }

        public override bool GetLength(ref double length)
        {
            length = Polyline.Length(Points);
            return true;
        }

        public override bool GetClosestPoint(IOn3dPoint test, ref double t)
        {
            t = Polyline.ClosestParameter(Points, new V3(test));
            return true;
        }

        public override OnNurbsCurve NurbsCurve() { return OnNurbsCurve.Degree1(Points); }
        internal override OnGeometry Duplicate() { return new OnPolylineCurve(m_pline); }
    }

    /// <summary>A full circle, parameterised by angle over [0, 2 pi].</summary>
    public class OnArcCurve : OnCurve
    {
        public OnArc m_arc;

        internal OnArcCurve(OnCircle circle)
        {
            m_arc = new OnArc(circle);
        }

        public static OnArcCurve ConstCast(IOnGeometry g)
        {
            return g as OnArcCurve;
        }

        internal override double DomainStart { get { return 0.0; } }
        internal override double DomainEnd { get { return 2.0 * Math.PI; } }
        internal override V3 At(double t) { return m_arc.At(t); }
        public override bool IsClosed() { return m_arc.radius > 0.0; }
        public override bool IsArc() { return true; }
        public override bool IsLinear() { return false; }

        public override bool GetLength(ref double length)
        {
            length = 2.0 * Math.PI * m_arc.radius;
            return true;
        }

        public override bool GetClosestPoint(IOn3dPoint test, ref double t)
        {
            double u, v;
            m_arc.plane.Coordinates(new V3(test), out u, out v);
            t = Math.Atan2(v, u);
            if (t < 0)
            {
                t += 2.0 * Math.PI;
            }
            return true;
        }

        /// <summary>The exact rational quadratic circle: nine control points, the corner ones weighted 1/sqrt(2).</summary>
        public override OnNurbsCurve NurbsCurve()
        {
            double r = m_arc.radius, w = Math.Sqrt(0.5);
            double[,] uv = { { r, 0 }, { r, r }, { 0, r }, { -r, r }, { -r, 0 }, { -r, -r }, { 0, -r }, { r, -r }, { r, 0 } };
            V3[] cvs = new V3[9];
            double[] weights = new double[9];
            for (int i = 0; i < 9; i++)
            {
                cvs[i] = m_arc.plane.At(uv[i, 0], uv[i, 1]);
                weights[i] = i % 2 == 1 ? w : 1.0;
            }
            double h = Math.PI / 2.0;
            return new OnNurbsCurve(2, cvs, weights, new[] { 0, 0, 0, h, h, 2 * h, 2 * h, 3 * h, 3 * h, 4 * h, 4 * h, 4 * h });
        }

        internal override OnGeometry Duplicate() { return new OnArcCurve(m_arc); }
    }

    /// <summary>A rational B-spline: degree, control points with weights, and a clamped knot vector of count + degree + 1 knots.</summary>
    public class OnNurbsCurve : OnCurve
    {
        public static readonly OnClassId m_ON_NurbsCurve_class_id = new OnClassId(typeof(OnNurbsCurve));

        private readonly int degree;
        private readonly V3[] cvs;
        private readonly double[] weights;
        private readonly double[] knots;

        internal OnNurbsCurve(int degree, V3[] cvs, double[] weights, double[] knots)
        {
            this.degree = degree;
            this.cvs = cvs;
            this.weights = weights;
            this.knots = knots;
        }

        internal static OnNurbsCurve Degree1(V3[] points)
        {
            double[] weights = new double[points.Length];
            double[] knots = new double[points.Length + 2];
            for (int i = 0; i < points.Length; i++)
            {
                weights[i] = 1.0;
                knots[i + 1] = i;
            }
            knots[0] = 0;
            knots[points.Length + 1] = points.Length - 1;
            return new OnNurbsCurve(1, (V3[])points.Clone(), weights, knots);
        }

        public int CVCount() { return cvs.Length; }

        public bool GetCV(int i, ref On3dPoint p)
        {
            if (i < 0 || i >= cvs.Length)
            {
                return false;
            }
            if (p == null)
            {
                p = new On3dPoint();
            }
            p.Set(cvs[i].X, cvs[i].Y, cvs[i].Z);
            return true;
        }

        internal override double DomainStart { get { return knots[degree]; } }
        internal override double DomainEnd { get { return knots[cvs.Length]; } }

        /// <summary>De Boor's algorithm on the weighted control points.</summary>
        internal override V3 At(double t)
        {
            int span = degree;
            while (span < cvs.Length - 1 && t >= knots[span + 1])
            {
                span++;
            }
            V3[] d = new V3[degree + 1];
            double[] w = new double[degree + 1];
            for (int j = 0; j <= degree; j++)
            {
                int i = span - degree + j;
                w[j] = weights[i];
                d[j] = cvs[i] * weights[i];
            }
            for (int r = 1; r <= degree; r++)
            {
                for (int j = degree; j >= r; j--)
                {
                    int i = span - degree + j;
                    double denominator = knots[i + degree - r + 1] - knots[i];
                    double a = denominator > 0 ? (t - knots[i]) / denominator : 0.0;
                    d[j] = d[j - 1] * (1 - a) + d[j] * a;
                    w[j] = w[j - 1] * (1 - a) + w[j] * a;
                }
            }
            return d[degree] * (1.0 / w[degree]);
        }

        public override int IsPolyline() { return degree == 1 ? cvs.Length : 0; }
        public override OnNurbsCurve NurbsCurve() { return (OnNurbsCurve)Duplicate(); }

        internal override OnGeometry Duplicate()
        {
            return new OnNurbsCurve(degree, (V3[])cvs.Clone(), (double[])weights.Clone(), (double[])knots.Clone());
        }
    }

    /// <summary>Segments joined end to end; segment i runs over the parameters [i, i + 1].</summary>
    public class OnPolyCurve : OnCurve
    {
        public static readonly OnClassId m_ON_PolyCurve_class_id = new OnClassId(typeof(OnPolyCurve));

        private readonly List<OnCurve> segments = new List<OnCurve>();

        public OnPolyCurve(OnPolyCurve src)
        {
            foreach (OnCurve segment in src.segments)
            {
                segments.Add((OnCurve)segment.Duplicate());
            }
        }

        public static OnPolyCurve ConstCast(IOnGeometry g)
        {
            return g as OnPolyCurve;
        }

        public int Count() { return segments.Count; }
        public OnCurve this[int segment] { get { return segments[segment]; } }

        internal override double DomainStart { get { return 0.0; } }
        internal override double DomainEnd { get { return segments.Count; } }

        internal override V3 At(double t)
        {
            int i = Math.Max(0, Math.Min(segments.Count - 1, (int)Math.Floor(t)));
            OnCurve s = segments[i];
            return s.At(s.DomainStart + (s.DomainEnd - s.DomainStart) * (t - i));
        }

        public override int IsPolyline()
        {
            return IsPolyline(new ArrayOn3dPoint());
        }

        /// <summary>When every segment is polyline-shaped, fills points with the joined corners and returns their count; 0 otherwise.</summary>
        public int IsPolyline(ArrayOn3dPoint points)
        {
            List<On3dPoint> corners = new List<On3dPoint>();
            foreach (OnCurve s in segments)
            {
                OnNurbsCurve n = s.IsPolyline() > 0 ? s.NurbsCurve() : null;
                if (n == null)
                {
                    return 0;
                }
                for (int i = corners.Count == 0 ? 0 : 1; i < n.CVCount(); i++)
                {
                    On3dPoint p = null;
                    n.GetCV(i, ref p);
                    corners.Add(p);
                }
            }
            points.list.Items.Clear();
            points.list.Items.AddRange(corners);
            return corners.Count;
        }

        public override OnNurbsCurve NurbsCurve()
        {
            ArrayOn3dPoint corners = new ArrayOn3dPoint();
            // A poly curve with any segment that is not polyline-shaped gives null in this stub.
            // The SDK converts poly curves of any segments to a NURBS curve.
            return IsPolyline(corners) > 0 ? OnNurbsCurve.Degree1(Polyline.Of(corners.list.Items)) : null;
        }

        internal override OnGeometry Duplicate() { return new OnPolyCurve(this); }
    }
}
