using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;

/// <summary>
/// Exposes a read-only array of normal vectors as vertices; NormalVertexAggregate2 is the same over
/// an array that can be written.
/// </summary>
internal class NormalVertexAggregate : IVertex3fAggregate<Wb3fPoint>, IReadOnlyVertex3fAggregate<Wb3fPoint>
{
    private IOn3fVectorArray normals;

    public NormalVertexAggregate(IOn3fVectorArray normals)
    {
        this.normals = normals;
    }

    /// <summary>
    /// Null: welding has no meaning for normal vectors.
    /// </summary>
    public bool? IsWelded
    {
        get { return null; }
    }

    public int VertexLength
    {
        get { return this.normals.Count(); }
    }

    public void SetVertex(int index, Wb3fPoint location)
    {
        throw new NotSupportedException("This type is read-only");
    }

    public Wb3fPoint VertexAt(int index)
    {
        IOn3fVector normal = this.normals[index];
        return new Wb3fPoint(normal.x, normal.y, normal.z);
    }
}
