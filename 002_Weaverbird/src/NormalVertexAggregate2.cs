/*
 * Presents a native float normal array to vertex-editing code as Wb3fPoint values, one normal per
 * index. Reads and writes go straight to that array, which is held by reference rather than
 * copied.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;

/// <summary>
/// Exposes an array of normal vectors as vertices.
/// </summary>
internal class NormalVertexAggregate2 : IVertex3fAggregate<Wb3fPoint>, IReadOnlyVertex3fAggregate<Wb3fPoint>
{
    private On3fVectorArray normals;

    public NormalVertexAggregate2(On3fVectorArray normals)
    {
        this.normals = normals;
    }

    public bool? IsWelded
    {
        // null reports that welding is unknown for a set of normals.
        get { return null; }
    }

    public int VertexLength
    {
        get { return this.normals.Count(); }
    }

    public void SetVertex(int index, Wb3fPoint location)
    {
        this.normals.set_X(index, location.X);
        this.normals.set_Y(index, location.Y);
        this.normals.set_Z(index, location.Z);
    }

    public Wb3fPoint VertexAt(int index)
    {
        return new Wb3fPoint(this.normals.get_X(index), this.normals.get_Y(index), this.normals.get_Z(index));
    }
}
