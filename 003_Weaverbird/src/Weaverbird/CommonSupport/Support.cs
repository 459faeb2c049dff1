/*
 * Converts geometry in both directions between RhinoCommon types and Weaverbird's own point,
 * plane, polyline, face and wesh types. Export methods go from Weaverbird types to Rhino ones and
 * Import methods go the other way; most are extension methods, so calls chain, as when
 * Plane.Import calls Import on its origin and axes. Exporting a wesh to a Mesh runs it through the
 * triangulator first. The Reserve overloads resize Rhino mesh lists, and Wrap and WrapNonConst
 * give a Mesh a read-only or a writable wesh view.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;
using Weaverbird.Threading;
using Circle = Rhino.Geometry.Circle;
using Line = Rhino.Geometry.Line;
using LineCurve = Weaverbird.Geometry.IPoints.LineCurve;
using Plane = Rhino.Geometry.Plane;
using Wb2fPt = Weaverbird.Geometry.IPoints.Wb2fPoint;
using Wb3dPt = Weaverbird.Geometry.IPoints.Wb3dPoint;
using Wb3fPt = Weaverbird.Geometry.IPoints.Wb3fPoint;
using WbCircle = Weaverbird.Geometry.Circle;
using WbPlane = Weaverbird.Geometry.Plane;

namespace Weaverbird.CommonSupport
{
    public static class Support
    {
        public static int CountFacesWithNSides(this Mesh mesh, int n)
        {
            // Only triangles and quads are counted, so any other n returns 0.
            if (n == 3)
                return mesh.Faces.TriangleCount;
            if (n == 4)
                return mesh.Faces.QuadCount;
            return 0;
        }

        public static Point2f Export(this Wb2fPt pt)
        {
            return new Point2f(pt.X, pt.Y);
        }

        public static Plane Export(this WbPlane pl)
        {
            return new Plane(
                pl.Origin.Export(),
                pl.XAxis.ExportAsVector(),
                pl.YAxis.ExportAsVector());
        }

        /// <summary>
        /// Not declared as an extension method, so it must be called as Support.Export(circle).
        /// </summary>
        public static Circle Export(WbCircle pl)
        {
            return new Circle(pl.Plane.Export(), pl.Radius);
        }

        public static Mesh Export(this IReadOnlyWesh<Wb3fPt> wesh)
        {
            // Default export applies knit triangulation to quads and larger faces.
            return wesh.Export(ETessellation.TriangleKnit, ETessellationApplyTo.QuadsAndMore);
        }

        public static Mesh Export(this IReadOnlyWesh<Wb3fPt> wesh, int strategy, ETessellationApplyTo applyTo)
        {
            // The integer strategy is mapped to an ETessellation by WbStatic.ParseFillStrategy
            // before the shared overload runs.
            return wesh.Export(WbStatic.ParseFillStrategy(strategy), applyTo);
        }

        public static Mesh Export(this IReadOnlyWesh<Wb3fPt> wesh, ETessellation strategy, ETessellationApplyTo applyTo)
        {
            // Triangulator returns a function; calling it with the common factory and thread
            // policy builds the result, which is prepared for the document and then unwrapped from
            // IWrapper<Mesh> to the Rhino Mesh.
            return ((IWrapper<Mesh>)WbStatic.Triangulator<Mesh>(wesh, strategy, applyTo)(CommonFactory.Instance, ThreadPolice.HappyOne).PrepareForDocument()).Content;
        }

        public static Point3f Export(this Wb3fPt point)
        {
            return new Point3f(point.X, point.Y, point.Z);
        }

        public static Point3d Export(this Wb3dPt point)
        {
            return new Point3d(point.X, point.Y, point.Z);
        }

        public static Polyline Export(this PointArray<Wb3fPt> polyline, bool close)
        {
            // The capacity counts the repeated first point when closing: four points closed give
            // five entries, with the last equal to the first.
            var pl = new Polyline(close ? polyline.VertexLength + 1 : polyline.VertexLength);
            for (int i = 0; i < polyline.VertexLength; i++)
            {
                pl.Add(polyline[i].ExportAsDoubles());
            }
            if (close)
            {
                pl.Add(polyline[0].ExportAsDoubles());
            }
            return pl;
        }

        public static Point3d ExportAsDoubles(this Wb3fPt point)
        {
            return new Point3d(point.X, point.Y, point.Z);
        }

        public static Vector3f ExportAsVector(this Wb3fPt point)
        {
            return new Vector3f(point.X, point.Y, point.Z);
        }

        public static Vector3d ExportAsVector(this Wb3dPt point)
        {
            return new Vector3d(point.X, point.Y, point.Z);
        }

        public static Polyline ExportClosed(this PointArray<Wb3fPt> polyline)
        {
            return polyline.Export(true);
        }

        public static Polyline ExportOpen(this PointArray<Wb3fPt> polyline)
        {
            return polyline.Export(false);
        }

        public static Wb3fPt ImportAsFloat(this Point3d point)
        {
            // Narrows each double coordinate to float, so precision beyond float is lost.
            return new Wb3fPt((float)point.X, (float)point.Y, (float)point.Z);
        }

        public static Wb3dPoint Import(this Point3d point)
        {
            return new Wb3dPt(point.X, point.Y, point.Z);
        }

        public static Wb3fPt Import(this Point3f point)
        {
            return new Wb3fPt(point.X, point.Y, point.Z);
        }

        public static Wb2fPt Import(this Point2f point)
        {
            return new Wb2fPt(point.X, point.Y);
        }

        public static WeshFace Import(this MeshFace meshFace)
        {
            // Triangles drop D, so face (4, 5, 6, 6) becomes WeshFace (4, 5, 6).
            if (meshFace.IsTriangle)
                return new WeshFace(meshFace.A, meshFace.B, meshFace.C);
            else
                return new WeshFace(meshFace.A, meshFace.B, meshFace.C, meshFace.D);
        }

        public static WbPlane Import(this Plane p)
        {
            return new WbPlane(p.Origin.Import(), p.XAxis.Import(), p.YAxis.Import());
        }

        public static Wb3dPt Import(this Vector3d vector3d)
        {
            return new Wb3dPt(vector3d.X, vector3d.Y, vector3d.Z);
        }

        public static Wb3fPt Import(this Vector3f vector)
        {
            return new Wb3fPt(vector.X, vector.Y, vector.Z);
        }

        public static Wb2fPt Import(this Vector2f vector3d)
        {
            return new Wb2fPt(vector3d.X, vector3d.Y);
        }

        public static LineCurve[] Import(this List<Line> lines)
        {
            // A null list gives null rather than an empty array, while an empty list gives a
            // zero-length array.
            if (lines == null)
                return null;

            var res = new LineCurve[lines.Count];
            for (int i = 0; i < lines.Count; i++)
            {
                res[i] = Import(lines[i]);
            }
            return res;
        }

        public static LineCurve Import(Line line)
        {
            var l = new LineCurve(line.From.Import(), line.To.Import());
            return l;
        }

        public static WbPolyline3fClosed ImportClosed(this Curve c)
        {
            var c1 = c.ToPolyline(0, 0, .0, .0, .0, .0, .0, .0, true);
            // A failed conversion and a two-point polyline, which cannot outline a closed shape,
            // both return null.
            if (c1 == null)
                return null;
            var num_point = c1.PointCount;
            if (num_point == 2)
                return null;
            // A closed polyline repeats its first point at the end; dropping it stores each corner
            // once, so a closed square of five points becomes four.
            if (c1.IsClosed)
                num_point = num_point - 1;
            WbPolyline3fClosed w3Np = null;
            if (c1 != null)
            {
                w3Np = new WbPolyline3fClosed(num_point);
                for (int i = 0; i < num_point; i++)
                    w3Np[i] = c1.Point(i).ImportAsFloat();
            }
            return w3Np;
        }

        /// <summary>
        /// Sets the count first; if the list still holds fewer items than requested, it appends
        /// defaults for the shortfall.
        /// </summary>
        public static void Reserve(MeshVertexList coll, int count)
        {
            // Filler vertices added by the loop sit at the origin.
            coll.Count = count;
            if (coll.Count < count)
                for (int i = coll.Count; i < count; i++)
                    coll.Add(new Point3d());
        }

        public static void Reserve(MeshVertexColorList coll, int count)
        {
            // Same two-step resize as the vertex overload, with default Color values as filler.
            coll.Count = count;
            if (coll.Count < count)
                for (int i = coll.Count; i < count; i++)
                    coll.Add(new Color());
        }

        public static void Reserve(MeshTextureCoordinateList coll, int count)
        {
            // Filler texture coordinates are (0, 0).
            coll.Count = count;

            if (coll.Count < count)
                for (int i = coll.Count; i < count; i++)
                    coll.Add(new Point2f(0, 0));
        }

        public static void Reserve(MeshFaceList coll, int count)
        {
            // Filler faces are default MeshFace values added through AddFace.
            coll.Count = count;

            if (coll.Count < count)
                for (int i = coll.Count; i < count; i++)
                    coll.AddFace(new MeshFace());
        }

        public static IEnumerable<Mesh> Array(this Mesh mesh)
        {
            // Wraps one mesh as a single-item sequence; a null mesh gives null rather than an
            // empty sequence.
            return mesh == null ? null : new[] { mesh };
        }

        public static ReadOnlyMeshWrapper Wrap(this Mesh meshIn)
        {
            // A null mesh gives null, so callers can wrap an optional mesh without checking first.
            return meshIn == null ? null : new ReadOnlyMeshWrapper(meshIn);
        }

        public static IWrapperWesh<Mesh, Wb3fPt> WrapNonConst(this Mesh meshIn)
        {
            // Returns the writable MeshWrapper and, unlike Wrap, does no null test of its own.
            return new MeshWrapper(meshIn);
        }
    }
}
