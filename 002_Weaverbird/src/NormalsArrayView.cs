/*
 * Gives INormalsArray readers the face and vertex normals of a host mesh: the constructor fills in
 * whichever kind the mesh lacks and keeps the mesh's two normal arrays, and the indexed getters
 * turn each stored float triple into a Wb3fPoint.
 */
using System;
using RMA.OpenNURBS;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

/// <summary>
/// The face and vertex normals of a mesh, computed by the mesh when it has none. The mesh must
/// outlive this instance.
/// </summary>
internal sealed class NormalsArrayView : INormalsArray
{
    private readonly On3fVectorArray faceNormals;
    private readonly On3fVectorArray vertexNormals;

    public NormalsArrayView(OnMesh mesh)
    {
        // Each kind is computed only when missing, so normals the mesh already carries stay as
        // they are.
        if (!mesh.HasVertexNormals())
        {
            mesh.ComputeVertexNormals();
        }
        if (!mesh.HasFaceNormals())
        {
            mesh.ComputeFaceNormals();
        }
        this.faceNormals = mesh.m_FN;
        this.vertexNormals = mesh.m_N;
    }

    /// <summary>
    /// The counts are the lengths of the normal arrays read from the mesh.
    /// </summary>
    public override int FaceCount
    {
        get { return this.faceNormals.Count(); }
    }

    public override int VertexCount
    {
        get { return this.vertexNormals.Count(); }
    }

    public override Wb3fPoint FaceNormalAt(int index)
    {
        return new Wb3fPoint(this.faceNormals.get_X(index), this.faceNormals.get_Y(index), this.faceNormals.get_Z(index));
    }

    public override Wb3fPoint VertexNormalAt(int index)
    {
        return new Wb3fPoint(this.vertexNormals.get_X(index), this.vertexNormals.get_Y(index), this.vertexNormals.get_Z(index));
    }

    public override IPointArrayBase<Wb3fPoint> AllFaceNormals
    {
        get { throw new NotSupportedException(); }
    }

    public override IPointArrayBase<Wb3fPoint> AllVertexNormals
    {
        get { throw new NotSupportedException(); }
    }
}
