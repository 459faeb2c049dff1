/*
 * Adapts a mesh's face-normal list and vertex-normal list to the shared vertex-aggregate
 * interface, so code written against it can read and overwrite normals like vertices. Reads import
 * each host vector, and writes export the point as a vector straight into the wrapped list.
 */
using Rhino.Geometry.Collections;
using System;
using Weaverbird.CommonSupport;
using Weaverbird.Geometry.IPoints;

sealed class MeshFaceNormalAggregate : IVertex3fAggregate<Wb3fPoint>
{
    MeshFaceNormalList fnl;
    public MeshFaceNormalAggregate(MeshFaceNormalList fnl) { this.fnl = fnl; }
    /// <summary>
    /// Null means neither welded nor unwelded is claimed for a normal list.
    /// </summary>
    public bool? IsWelded { get { return null; } }
    public int VertexLength { get { return fnl.Count; } }
    public void SetVertex(int index, Wb3fPoint location)
    {
        var b = fnl.SetFaceNormal(index, Support.ExportAsVector(location));
        // SetFaceNormal signals a bad index by returning false; throwing here keeps that write
        // from being silently dropped.
        if (!b) throw new ArgumentOutOfRangeException(nameof(index));
    }

    public Wb3fPoint VertexAt(int index) { return Support.Import(fnl[index]); }
}
sealed class MeshVertexNormalAggregate : IVertex3fAggregate<Wb3fPoint>
{
    MeshVertexNormalList vnl;
    public MeshVertexNormalAggregate(MeshVertexNormalList vnl) { this.vnl = vnl; }
    public bool? IsWelded { get { return null; } }
    public int VertexLength { get { return vnl.Count; } }
    public void SetVertex(int index, Wb3fPoint location)
    {
        var b = vnl.SetNormal(index, Support.ExportAsVector(location));
        // Same false-to-exception rule as for face normals.
        if (!b) throw new ArgumentOutOfRangeException(nameof(index));
    }

    public Wb3fPoint VertexAt(int index) { return Support.Import(vnl[index]); }
}
