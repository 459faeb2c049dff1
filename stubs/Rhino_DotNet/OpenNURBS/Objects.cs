// Stand-in for the old CAD SDK's object roots and small value classes (RMA.OpenNURBS): OnObject, OnGeometry,
// class ids, OnUtil, the 3dm attribute/notes/application records, materials, bounding boxes, transforms and the
// text log. Only the members the plug-in calls, holding their values for real.
using System;
using System.IO;

namespace RMA.OpenNURBS
{
    public interface IOnObject
    {
        bool IsValid();
    }

    public interface IOnGeometry : IOnObject
    {
        bool IsKindOf(OnClassId id);
        IOn.object_type ObjectType();
    }

    public class OnObject : IOnObject, IDisposable
    {
        internal OnObject() { }
        public virtual bool IsValid() { return true; }
        // Data lives in managed memory, so there is nothing to release.
        public void Dispose() { }
    }

    public abstract class OnGeometry : OnObject, IOnGeometry
    {
        internal OnGeometry() { }

        public bool IsKindOf(OnClassId id)
        {
            return id.type.IsInstanceOfType(this);
        }

        public abstract IOn.object_type ObjectType();

        /// <summary>A deep copy, as the document keeps its own copy of added geometry.</summary>
        internal abstract OnGeometry Duplicate();
    }

    /// <summary>A class id names the geometry class that IsKindOf tests for.</summary>
    public class OnClassId
    {
        internal readonly Type type;

        internal OnClassId(Type type)
        {
            this.type = type;
        }
    }

    /// <summary>Handed to closest-point queries; the stand-in fills in nothing that the callers read.</summary>
    public class OnCOMPONENT_INDEX
    {
        public OnCOMPONENT_INDEX() { }
    }

    public static class OnUtil
    {
        public static IOn.object_type ObjectType(int i)
        {
            return (IOn.object_type)i;
        }

        /// <summary>Closest point to p on the faces of the mesh (quads as two triangles); false for a mesh without faces.</summary>
        public static bool ON_MeshGetClosestPoint(IOnMesh mesh, IOn3dPoint p, OnMESH_POINT result)
        {
            OnMesh m = (OnMesh)mesh;
            V3 q = new V3(p);
            double best = double.PositiveInfinity;
            V3 bestPoint = new V3();
            for (int f = 0; f < m.m_F.Count(); f++)
            {
                OnMeshFace face = m.m_F[f];
                int triangles = face.IsTriangle() ? 1 : 2;
                for (int t = 0; t < triangles; t++)
                {
                    V3 a = m.Vertex(face.vi[0]);
                    V3 b = m.Vertex(face.vi[t == 0 ? 1 : 2]);
                    V3 c = m.Vertex(face.vi[t == 0 ? 2 : 3]);
                    V3 candidate = V3.ClosestOnTriangle(q, a, b, c);
                    double d = (candidate - q).LengthSquared;
                    if (d < best)
                    {
                        best = d;
                        bestPoint = candidate;
                    }
                }
            }
            if (double.IsPositiveInfinity(best))
            {
                return false;
            }
            result.m_P.Set(bestPoint.X, bestPoint.Y, bestPoint.Z);
            return true;
        }
    }

    public class OnMESH_POINT
    {
        public On3dPoint m_P = new On3dPoint();

        public OnMESH_POINT() { }
    }

    /// <summary>Collects validity reports in the given writer.</summary>
    public class OnTextLog
    {
        private readonly TextWriter writer;

        public OnTextLog(TextWriter w)
        {
            writer = w;
        }

        internal void Print(string text)
        {
            writer.WriteLine(text);
        }
    }

    public class On3dmApplication
    {
        public string m_application_name;
        public string m_application_details;

        public On3dmApplication() { }
    }

    public interface IOn3dmNotes
    {
        string m_notes { get; }
    }

    public class On3dmNotes : IOn3dmNotes
    {
        public bool m_bHTML;
        public bool m_bVisible;

        internal On3dmNotes()
        {
            m_notes = string.Empty;
        }

        public On3dmNotes(IOn3dmNotes src)
        {
            m_notes = src.m_notes;
            On3dmNotes notes = src as On3dmNotes;
            if (notes != null)
            {
                m_bHTML = notes.m_bHTML;
                m_bVisible = notes.m_bVisible;
            }
        }

        public string m_notes { get; set; }
    }

    public interface IOn3dmObjectAttributes
    {
    }

    /// <summary>The attributes an object carries in the document: its colour and where the colour comes from.</summary>
    public class On3dmObjectAttributes : IOn3dmObjectAttributes
    {
        internal OnColor color = new OnColor();
        internal IOn.object_color_source colorSource = IOn.object_color_source.color_from_layer;

        public On3dmObjectAttributes() { }

        public On3dmObjectAttributes(IOn3dmObjectAttributes src)
        {
            On3dmObjectAttributes attributes = src as On3dmObjectAttributes;
            if (attributes != null)
            {
                color.CopyFrom(attributes.color);
                colorSource = attributes.colorSource;
            }
        }
    }

    public class On3dmView
    {
        public IOn.display_mode m_display_mode = IOn.display_mode.wireframe_display;

        internal On3dmView() { }
    }

    public class OnMaterial
    {
        public OnColor m_ambient = new OnColor();
        public OnColor m_diffuse = new OnColor();
        public OnColor m_emission = new OnColor();
        public OnColor m_reflection = new OnColor();
        public OnColor m_specular = new OnColor();
        public OnColor m_transparent = new OnColor();
        public double m_index_of_refraction = 1.0;
        public double m_shine;
        public double m_transparency;
        public bool m_bFlatShaded;

        internal OnMaterial() { }
    }

    /// <summary>An axis-aligned box; it starts empty (minimum above maximum).</summary>
    public class OnBoundingBox
    {
        internal V3 min = new V3(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity);
        internal V3 max = new V3(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity);

        internal OnBoundingBox() { }

        public bool Union(OnBoundingBox other)
        {
            min = new V3(Math.Min(min.X, other.min.X), Math.Min(min.Y, other.min.Y), Math.Min(min.Z, other.min.Z));
            max = new V3(Math.Max(max.X, other.max.X), Math.Max(max.Y, other.max.Y), Math.Max(max.Z, other.max.Z));
            return min.X <= max.X;
        }
    }

    /// <summary>A 4x4 transform, row-major, acting on column vectors.</summary>
    public class OnXform : IDisposable
    {
        internal readonly double[,] m = new double[4, 4];

        public OnXform() { }

        public void Identity()
        {
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    m[i, j] = i == j ? 1.0 : 0.0;
                }
            }
        }

        /// <summary>
        /// The transform that keeps the plane origin fixed and sends the plane's x, y and z axes to x1, y1 and z1.
        /// </summary>
        public bool Shear(IOnPlane plane, IOn3dVector x1, IOn3dVector y1, IOn3dVector z1)
        {
            V3[] from = { new V3(plane.xaxis), new V3(plane.yaxis), new V3(plane.zaxis) };
            V3[] to = { new V3(x1), new V3(y1), new V3(z1) };
            V3 o = new V3(plane.origin);
            // The plane axes are orthonormal, so the inverse of their matrix is its transpose.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    double s = 0.0;
                    for (int k = 0; k < 3; k++)
                    {
                        s += to[k][i] * from[k][j];
                    }
                    m[i, j] = s;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                m[i, 3] = o[i] - (m[i, 0] * o.X + m[i, 1] * o.Y + m[i, 2] * o.Z);
                m[3, i] = 0.0;
            }
            m[3, 3] = 1.0;
            return true;
        }

        public static OnXform operator *(OnXform a, OnXform b)
        {
            OnXform r = new OnXform();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double s = 0.0;
                    for (int k = 0; k < 4; k++)
                    {
                        s += a.m[i, k] * b.m[k, j];
                    }
                    r.m[i, j] = s;
                }
            }
            return r;
        }

        internal void CopyFrom(OnXform other)
        {
            Array.Copy(other.m, m, 16);
        }

        public void Dispose() { }
    }

    /// <summary>Vector arithmetic used by the geometry classes of this stand-in.</summary>
    internal struct V3
    {
        internal readonly double X, Y, Z;

        internal V3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        internal V3(IOn3dPoint p) : this(p.x, p.y, p.z) { }
        internal V3(IOn3dVector v) : this(v.x, v.y, v.z) { }
        internal V3(IOn3fPoint p) : this(p.x, p.y, p.z) { }

        internal double this[int i] { get { return i == 0 ? X : i == 1 ? Y : Z; } }
        internal double LengthSquared { get { return X * X + Y * Y + Z * Z; } }
        internal double Length { get { return Math.Sqrt(LengthSquared); } }

        public static V3 operator +(V3 a, V3 b) { return new V3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static V3 operator -(V3 a, V3 b) { return new V3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static V3 operator *(V3 a, double d) { return new V3(a.X * d, a.Y * d, a.Z * d); }

        internal static double Dot(V3 a, V3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        internal static V3 Cross(V3 a, V3 b)
        {
            return new V3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        /// <summary>The unit vector along this one, or the zero vector when it has no length.</summary>
        internal V3 Unit()
        {
            double l = Length;
            return l > 0.0 ? this * (1.0 / l) : new V3();
        }

        internal On3dPoint ToPoint() { return new On3dPoint(X, Y, Z); }
        internal On3dVector ToVector() { return new On3dVector(X, Y, Z); }

        /// <summary>Parameter in [0,1] of the point of segment a-b closest to p.</summary>
        internal static double SegmentParameter(V3 p, V3 a, V3 b)
        {
            V3 d = b - a;
            double l = d.LengthSquared;
            return l > 0.0 ? Math.Max(0.0, Math.Min(1.0, Dot(p - a, d) / l)) : 0.0;
        }

        internal static V3 ClosestOnTriangle(V3 p, V3 a, V3 b, V3 c)
        {
            V3 n = Cross(b - a, c - a);
            if (n.LengthSquared > 0.0)
            {
                V3 projected = p - n * (Dot(p - a, n) / n.LengthSquared);
                if (Dot(Cross(b - a, projected - a), n) >= 0 && Dot(Cross(c - b, projected - b), n) >= 0 && Dot(Cross(a - c, projected - c), n) >= 0)
                {
                    return projected;
                }
            }
            V3 best = a;
            foreach (V3[] s in new[] { new[] { a, b }, new[] { b, c }, new[] { c, a } })
            {
                V3 q = s[0] + (s[1] - s[0]) * SegmentParameter(p, s[0], s[1]);
                if ((q - p).LengthSquared < (best - p).LengthSquared)
                {
                    best = q;
                }
            }
            return best;
        }
    }
}
