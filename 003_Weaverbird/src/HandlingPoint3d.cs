/*
 * Wraps Rhino Point3d storage, either an array or any list of points, behind the shared
 * point-array interface. Each read converts a stored double point to the library's point type, and
 * each write converts back into the host storage in place. Only the array wrapper can change
 * length; the list wrappers keep a fixed length and hand out copies.
 */
using Rhino.Geometry;
using System;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;

internal sealed class Point3dArray : IPointArray<Wb3fPoint, Point3d>
{
    Point3d[] point3d;
    public Point3dArray(int length) { point3d = new Point3d[length]; }
    /// <summary>
    /// Kept by reference, so writes here show in the caller's array until a resize replaces it.
    /// </summary>
    public Point3dArray(Point3d[] points) { point3d = points; }
    /// <summary>
    /// Array.Resize allocates a new array, so earlier references stop seeing later writes.
    /// </summary>
    public override int VertexLength { get { return point3d.Length; } set { Array.Resize(ref point3d, value); } }
    public override Wb3fPoint this[int index] { get { return Support.ImportAsFloat(point3d[index]); } set { point3d[index] = new Point3d(value.X, value.Y, value.Z); } }
    /// <summary>
    /// Returns the live array, not a copy.
    /// </summary>
    public override Point3d[] UncoverPrivateVertexArray() { return point3d; }
}

sealed class PointListArray<T> : IPointArray<Wb3fPoint, Point3d>
    where T : System.Collections.Generic.IList<Point3d>
{
    T source;
    public PointListArray(T pts) { source = pts; }
    public override int VertexLength { get { return source.Count; } set { throw new NotSupportedException(); } }
    public override Wb3fPoint this[int index] { get { return Support.ImportAsFloat(this.source[index]); } set { source[index] = new Point3d(value.X, value.Y, value.Z); } }
    /// <summary>
    /// Copy, so edits to the result leave the list untouched.
    /// </summary>
    public override Point3d[] UncoverPrivateVertexArray() { var copy = new Point3d[source.Count]; source.CopyTo(copy, 0); return copy; }
}
sealed class DoublePointListArray<T> : IPointArray<Wb3dPoint, Point3d>
where T : System.Collections.Generic.IList<Point3d>
{
    T source;
    public DoublePointListArray(T pts) { source = pts; }
    public override int VertexLength { get { return source.Count; } set { throw new NotSupportedException(); } }
    public override Wb3dPoint this[int index] { get { return Support.Import(source[index]); } set { source[index] = new Point3d(value.X, value.Y, value.Z); } }
    public override Point3d[] UncoverPrivateVertexArray() { var copy = new Point3d[source.Count]; source.CopyTo(copy, 0); return copy; }
}
