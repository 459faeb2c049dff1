// Stand-in for the CAD host's geometry library (assembly RhinoCommon): curves as the callers use
// them, which are polylines: Polyline, the abstract Curve and PolylineCurve. A polyline curve is
// parameterised by one value per point (0, 1, 2, ... when built from a polyline), so its domain,
// trims, closest points and joins are computed on the points. Not the host's code; written from the
// calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Collections;

namespace Rhino.Geometry
{
    public class Polyline : Point3dList
    {
        public Polyline(int initialCapacity)
            : base(initialCapacity)
        {
        }

        /// <summary>Closed when the last of at least four points repeats the first.</summary>
        public bool IsClosed
        {
            get { return Count > 3 && this[0] == this[Count - 1]; }
        }
    }

    public abstract class Curve : GeometryBase
    {
        public abstract Interval Domain { get; }

        public abstract bool IsClosed { get; }

        public abstract Curve DuplicateCurve();

        /// <summary>
        /// The part between two parameters of the domain; on a closed curve t0 &gt; t1 gives the
        /// part across the seam. Null when the span is empty or outside the domain.
        /// </summary>
        public abstract Curve Trim(double t0, double t1);

        /// <summary>
        /// A polyline approximation with the given limits (0 = no limit); the last argument keeps
        /// the start point.
        /// </summary>
        public abstract PolylineCurve ToPolyline(int mainSegmentCount, int subSegmentCount, double maxAngleRadians,
            double maxChordLengthRatio, double maxAspectRatio, double tolerance, double minEdgeLength,
            double maxEdgeLength, bool keepStartPoint);

        public abstract bool ClosestPoint(Point3d testPoint, out double t);

        public abstract bool IsPolyline();

        public abstract bool TryGetPolyline(out Polyline polyline);

        /// <summary>
        /// Chains curves whose ends lie within joinTolerance of each other; without
        /// preserveDirection a curve may be reversed to fit. A chain whose ends meet is closed.
        /// </summary>
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance, bool preserveDirection)
        {
            var pieces = new List<List<Point3d>>();
            foreach (var curve in inputCurves)
            {
                Polyline pl;
                if (curve != null && curve.TryGetPolyline(out pl))
                    pieces.Add(new List<Point3d>(pl));
            }

            Func<Point3d, Point3d, bool> near = (a, b) => Geo.Distance(a, b) <= joinTolerance;
            var used = new bool[pieces.Count];
            var result = new List<Curve>();
            for (int i = 0; i < pieces.Count; i++)
            {
                if (used[i])
                    continue;
                used[i] = true;
                var chain = new List<Point3d>(pieces[i]);
                bool grew = true;
                while (grew && !(chain.Count > 2 && near(chain[0], chain[chain.Count - 1])))
                {
                    grew = false;
                    for (int j = 0; j < pieces.Count && !grew; j++)
                    {
                        if (used[j])
                            continue;
                        var p = pieces[j];
                        var r = Enumerable.Reverse(p).ToList();
                        if (near(chain[chain.Count - 1], p[0]))
                            chain.AddRange(p.Skip(1));
                        else if (near(chain[0], p[p.Count - 1]))
                            chain.InsertRange(0, p.Take(p.Count - 1));
                        else if (!preserveDirection && near(chain[chain.Count - 1], r[0]))
                            chain.AddRange(r.Skip(1));
                        else if (!preserveDirection && near(chain[0], r[r.Count - 1]))
                            chain.InsertRange(0, r.Take(r.Count - 1));
                        else
                            continue;
                        used[j] = true;
                        grew = true;
                    }
                }
                if (chain.Count > 3 && near(chain[0], chain[chain.Count - 1]))
                    chain[chain.Count - 1] = chain[0];
                result.Add(new PolylineCurve(chain, Enumerable.Range(0, chain.Count).Select(k => (double)k).ToList()));
            }
            return result.ToArray();
        }
    }

    public class PolylineCurve : Curve
    {
        private readonly List<Point3d> _points;
        private readonly List<double> _params;

        public PolylineCurve(Polyline polyline)
            : this(new List<Point3d>(polyline), Enumerable.Range(0, polyline.Count).Select(k => (double)k).ToList())
        {
        }

        internal PolylineCurve(List<Point3d> points, List<double> parameters)
        {
            _points = points;
            _params = parameters;
        }

        public int PointCount
        {
            get { return _points.Count; }
        }

        public Point3d Point(int index)
        {
            return _points[index];
        }

        public override bool IsValid
        {
            get
            {
                if (_points.Count < 2)
                    return false;
                for (int i = 1; i < _params.Count; i++)
                    if (!(_params[i] > _params[i - 1]))
                        return false;
                return true;
            }
        }

        public override Interval Domain
        {
            get { return _points.Count == 0 ? new Interval(0, 0) : new Interval(_params[0], _params[_params.Count - 1]); }
        }

        /// <summary>Four or more points, the last one on the first.</summary>
        public override bool IsClosed
        {
            get { return _points.Count >= 4 && _points[0] == _points[_points.Count - 1]; }
        }

        public override Curve DuplicateCurve()
        {
            return new PolylineCurve(new List<Point3d>(_points), new List<double>(_params));
        }

        public override Curve Trim(double t0, double t1)
        {
            const double eps = 1e-9;
            var d = Domain;
            if (_points.Count < 2 || t0 < d.T0 - eps || t0 > d.T1 + eps || t1 < d.T0 - eps || t1 > d.T1 + eps)
                return null;
            t0 = Math.Min(Math.Max(t0, d.T0), d.T1);
            t1 = Math.Min(Math.Max(t1, d.T0), d.T1);
            if (t0 < t1)
                return Span(t0, t1);
            if (t0 > t1 && IsClosed)
            {
                // Across the seam: from t0 to the end, then from the start to t1, numbered on.
                var tail = Span(t0, d.T1);
                var head = Span(d.T0, t1);
                double period = d.T1 - d.T0;
                tail._points.AddRange(head._points.Skip(1));
                tail._params.AddRange(head._params.Skip(1).Select(t => t + period));
                return tail;
            }
            return null;
        }

        private PolylineCurve Span(double t0, double t1)
        {
            var points = new List<Point3d> { PointAt(t0) };
            var parameters = new List<double> { t0 };
            for (int i = 0; i < _points.Count; i++)
            {
                if (_params[i] > t0 && _params[i] < t1)
                {
                    points.Add(_points[i]);
                    parameters.Add(_params[i]);
                }
            }
            points.Add(PointAt(t1));
            parameters.Add(t1);
            return new PolylineCurve(points, parameters);
        }

        private Point3d PointAt(double t)
        {
            for (int i = 0; i < _points.Count - 1; i++)
            {
                if (t <= _params[i + 1])
                {
                    double span = _params[i + 1] - _params[i];
                    return span > 0 ? Geo.Lerp(_points[i], _points[i + 1], (t - _params[i]) / span) : _points[i];
                }
            }
            return _points[_points.Count - 1];
        }

        /// <summary>
        /// The segments already are the curve, so the approximation holds the same points and
        /// parameters whatever the limits.
        /// </summary>
        public override PolylineCurve ToPolyline(int mainSegmentCount, int subSegmentCount, double maxAngleRadians,
            double maxChordLengthRatio, double maxAspectRatio, double tolerance, double minEdgeLength,
            double maxEdgeLength, bool keepStartPoint)
        {
            return _points.Count < 2 ? null : (PolylineCurve)DuplicateCurve();
        }

        public override bool ClosestPoint(Point3d testPoint, out double t)
        {
            t = 0;
            if (_points.Count == 0)
                return false;
            t = _params[0];
            double best = Geo.Distance(testPoint, _points[0]);
            for (int i = 0; i < _points.Count - 1; i++)
            {
                var seg = Geo.Sub(_points[i + 1], _points[i]);
                double len2 = Geo.Dot(seg, seg);
                double s = len2 > 0 ? Geo.Dot(Geo.Sub(testPoint, _points[i]), seg) / len2 : 0;
                s = Math.Min(Math.Max(s, 0), 1);
                double dist = Geo.Distance(testPoint, Geo.Lerp(_points[i], _points[i + 1], s));
                if (dist < best)
                {
                    best = dist;
                    t = _params[i] + s * (_params[i + 1] - _params[i]);
                }
            }
            return true;
        }

        public override bool IsPolyline()
        {
            return _points.Count >= 2;
        }

        public override bool TryGetPolyline(out Polyline polyline)
        {
            polyline = null;
            if (_points.Count < 2)
                return false;
            polyline = new Polyline(_points.Count);
            polyline.AddRange(_points);
            return true;
        }
    }
}
