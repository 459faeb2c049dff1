// Stand-in for the CAD host's geometry library (assembly RhinoCommon): Plane, Circle, Interval, Line
// and ControlPoint value types. Not the host's code; written from the calls.
using System;

namespace Rhino.Geometry
{
    public struct Plane
    {
        private Point3d _origin;
        private Vector3d _xAxis;
        private Vector3d _yAxis;
        private Vector3d _zAxis;

        /// <summary>
        /// The X axis follows xDirection; the Y axis is yDirection made perpendicular to it within
        /// the plane the two span. Parallel or zero directions give an invalid plane.
        /// </summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            _origin = origin;
            _xAxis = xDirection;
            _zAxis = Geo.Cross(xDirection, yDirection);
            if (Geo.Unitize(ref _xAxis) && Geo.Unitize(ref _zAxis))
            {
                _yAxis = Geo.Cross(_zAxis, _xAxis);
            }
            else
            {
                _xAxis = _yAxis = _zAxis = new Vector3d();
            }
        }

        private Plane(Point3d origin, Vector3d x, Vector3d y, Vector3d z)
        {
            _origin = origin;
            _xAxis = x;
            _yAxis = y;
            _zAxis = z;
        }

        /// <summary>
        /// Origin and the axes can only be read here. RhinoCommon's Plane also lets callers set
        /// Origin, XAxis and YAxis, and it exposes ZAxis, which this stub keeps private.
        /// </summary>
        public Point3d Origin
        {
            get { return _origin; }
        }

        public Vector3d XAxis
        {
            get { return _xAxis; }
        }

        public Vector3d YAxis
        {
            get { return _yAxis; }
        }

        /// <summary>
        /// A set origin and three unit axes, perpendicular to each other and right-handed.
        /// </summary>
        public bool IsValid
        {
            get
            {
                const double tol = 1e-9;
                if (_origin.X == Geo.UnsetValue || _origin.Y == Geo.UnsetValue || _origin.Z == Geo.UnsetValue)
                    return false;
                if (double.IsNaN(_origin.X + _origin.Y + _origin.Z) || double.IsInfinity(_origin.X + _origin.Y + _origin.Z))
                    return false;
                if (Math.Abs(Geo.Length(_xAxis) - 1) > tol || Math.Abs(Geo.Length(_yAxis) - 1) > tol || Math.Abs(Geo.Length(_zAxis) - 1) > tol)
                    return false;
                if (Math.Abs(Geo.Dot(_xAxis, _yAxis)) > tol || Math.Abs(Geo.Dot(_yAxis, _zAxis)) > tol || Math.Abs(Geo.Dot(_zAxis, _xAxis)) > tol)
                    return false;
                return Geo.Dot(Geo.Cross(_xAxis, _yAxis), _zAxis) > 0;
            }
        }

        public static Plane Unset
        {
            get
            {
                var u = new Vector3d(Geo.UnsetValue, Geo.UnsetValue, Geo.UnsetValue);
                return new Plane(Point3d.Unset, u, u, u);
            }
        }

        public static Plane WorldXY
        {
            get { return new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0), new Vector3d(0, 0, 1)); }
        }

        public static bool operator ==(Plane a, Plane b)
        {
            return a._origin == b._origin && Same(a._xAxis, b._xAxis) && Same(a._yAxis, b._yAxis) && Same(a._zAxis, b._zAxis);
        }

        public static bool operator !=(Plane a, Plane b)
        {
            return !(a == b);
        }

        private static bool Same(Vector3d a, Vector3d b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public override bool Equals(object obj)
        {
            return obj is Plane && this == (Plane)obj;
        }

        public override int GetHashCode()
        {
            return _origin.GetHashCode() ^ (_zAxis.X.GetHashCode() * 31) ^ (_zAxis.Y.GetHashCode() * 17) ^ _zAxis.Z.GetHashCode();
        }
    }

    public struct Circle
    {
        private Plane _plane;
        private double _radius;

        /// <summary>
        /// This stub keeps the plane and radius but exposes neither. RhinoCommon's Circle has Plane
        /// and Radius properties that can be read and set.
        /// </summary>
        public Circle(Plane plane, double radius)
        {
            _plane = plane;
            _radius = radius;
        }
    }

    public struct Interval
    {
        private double _t0;
        private double _t1;

        /// <summary>
        /// The constructor is internal here, so only stub code can build an interval. RhinoCommon's
        /// Interval constructor is public, and its T0 and T1 can be set.
        /// </summary>
        internal Interval(double t0, double t1)
        {
            _t0 = t0;
            _t1 = t1;
        }

        public double T0
        {
            get { return _t0; }
        }

        public double T1
        {
            get { return _t1; }
        }
    }

    public struct Line
    {
        private Point3d _from;
        private Point3d _to;

        public Line(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            _from = new Point3d(x0, y0, z0);
            _to = new Point3d(x1, y1, z1);
        }

        public Point3d From
        {
            get { return _from; }
        }

        public Point3d To
        {
            get { return _to; }
        }
    }

    public struct ControlPoint
    {
        public Point3d Location { get; set; }

        public double Weight { get; set; }
    }
}
