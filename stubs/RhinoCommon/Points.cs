// Stand-in for the CAD host's geometry library (assembly RhinoCommon): the point and vector value
// types that the wrappers and components read and build. Not the host's code; written from the calls.
using System;

namespace Rhino.Geometry
{
    public struct Point3d
    {
        public double X;
        public double Y;
        public double Z;

        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>A point no input ever holds, used by callers as "not set".</summary>
        public static Point3d Unset
        {
            get { return new Point3d(Geo.UnsetValue, Geo.UnsetValue, Geo.UnsetValue); }
        }

        public static bool operator ==(Point3d a, Point3d b)
        {
            return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        }

        public static bool operator !=(Point3d a, Point3d b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Point3d && this == (Point3d)obj;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }
    }

    public struct Point3f
    {
        public float X;
        public float Y;
        public float Z;

        public Point3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Point2f
    {
        public float X;
        public float Y;

        public Point2f(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// This stub has only fields and a constructor. RhinoCommon's Vector3d also has arithmetic
    /// operators, Length and Unitize, so the stub's own code uses Geo for those.
    /// </summary>
    public struct Vector3d
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Vector3f
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Vector2f
    {
        public float X;
        public float Y;
    }

    /// <summary>
    /// Vector arithmetic the stand-in needs for its own computations (normals, planes, curves).
    /// </summary>
    internal static class Geo
    {
        /// <summary>
        /// Unset coordinates are double.MinValue in this stub, not the RhinoMath.UnsetValue that
        /// RhinoCommon's Point3d.Unset uses, so an unset value from one does not equal an unset
        /// value from the other.
        /// </summary>
        internal const double UnsetValue = double.MinValue;

        internal static Vector3d Sub(Point3d a, Point3d b)
        {
            return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        internal static Vector3d Sub(Point3f a, Point3f b)
        {
            return new Vector3d((double)a.X - b.X, (double)a.Y - b.Y, (double)a.Z - b.Z);
        }

        internal static Vector3d Cross(Vector3d a, Vector3d b)
        {
            return new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        internal static double Dot(Vector3d a, Vector3d b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }

        internal static double Length(Vector3d v)
        {
            return Math.Sqrt(Dot(v, v));
        }

        /// <summary>Returns false, leaving v unchanged, when v has no direction.</summary>
        internal static bool Unitize(ref Vector3d v)
        {
            double l = Length(v);
            if (!(l > 0.0) || double.IsInfinity(l))
                return false;
            v = new Vector3d(v.X / l, v.Y / l, v.Z / l);
            return true;
        }

        internal static double Distance(Point3d a, Point3d b)
        {
            return Length(Sub(a, b));
        }

        internal static Point3d Lerp(Point3d a, Point3d b, double t)
        {
            return new Point3d(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t);
        }
    }
}
