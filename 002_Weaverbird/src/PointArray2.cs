using System.Collections.Generic;
using RMA.OpenNURBS;
using Weaverbird.DotNetSdkSupport;
using Weaverbird.Geometry.IPoints;

/// <summary>
/// Points of the host kept in a list: a new array of origin points, or a list of the caller's,
/// which writes then change.
/// </summary>
internal sealed class PointArray2 : IPointArray<Wb3fPoint, On3dPoint>
{
    private IList<On3dPoint> points;

    public PointArray2(int length)
    {
        this.points = NewPoints(length, new On3dPoint[0]);
    }

    public PointArray2(IList<On3dPoint> points)
    {
        this.points = points;
    }

    /// <summary>
    /// Resizing keeps the points there are and adds origin points; the result is a new array, no
    /// longer the caller's list.
    /// </summary>
    public override int VertexLength
    {
        get { return this.points.Count; }
        set { this.points = NewPoints(value, this.points); }
    }

    /// <summary>
    /// Reads narrow each coordinate to float; writes put a new point in the slot.
    /// </summary>
    public override Wb3fPoint this[int index]
    {
        get { return Support.ImportAsFloat(this.points[index]); }
        set { this.points[index] = Support.Export(value); }
    }

    public override On3dPoint[] UncoverPrivateVertexArray()
    {
        On3dPoint[] array = this.points as On3dPoint[];
        if (array == null)
        {
            array = new On3dPoint[this.points.Count];
            this.points.CopyTo(array, 0);
        }
        return array;
    }

    private static On3dPoint[] NewPoints(int length, IList<On3dPoint> kept)
    {
        On3dPoint[] array = new On3dPoint[length];
        for (int i = 0; i < length; i++)
        {
            array[i] = i < kept.Count ? kept[i] : new On3dPoint();
        }
        return array;
    }
}
