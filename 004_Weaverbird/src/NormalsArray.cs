/*
 * Computes face and vertex normals for a wesh of 3D points once, in the constructor, and then
 * serves them by index or as point-array views. Face normals come first, because each vertex
 * normal is the sum of the normals of the faces that use that vertex, unitized afterwards. The
 * views are created on first request and then reused.
 */
using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

internal sealed class NormalsArray : INormalsArray
{
  private readonly IReadOnlyWesh<Wb3fPoint> wesh;
  private readonly Wb3fPoint[] faceNormals;
  private readonly Wb3fPoint[] vertexNormals;
  private VertexNormalsView vertexNormalsView;
  private FaceNormalsView faceNormalsView;

  public NormalsArray(IReadOnlyWesh<Wb3fPoint> wesh)
  {
    if (wesh == null)
      throw new ArgumentNullException("The normal is null");
    this.wesh = wesh;
    this.faceNormals = new Wb3fPoint[wesh.FaceLength];
    for (int faceIndex = 0; faceIndex < wesh.FaceLength; ++faceIndex)
      this.faceNormals[faceIndex] = this.ComputeFaceNormal(faceIndex);
    this.vertexNormals = new Wb3fPoint[wesh.VertexLength];
    // Each face adds its unit normal once per corner, so all adjacent faces count equally whatever
    // their area. A vertex used by no face keeps its zero sum.
    for (int faceIndex = 0; faceIndex < wesh.FaceLength; ++faceIndex)
    {
      WeshFace weshFace = wesh.FaceAt(faceIndex);
      for (int corner = 0; corner < weshFace.EdgesVerticesCount; ++corner)
      {
        int vertexIndex = weshFace[corner];
        this.vertexNormals[vertexIndex] += this.faceNormals[faceIndex];
      }
    }
    for (int index = 0; index < this.vertexNormals.Length; ++index)
      this.vertexNormals[index].TryUnitize();
  }

  /// <summary>
  /// Uses Newell's method. Summing these cross terms over every edge gives a vector normal to the
  /// polygon that stays usable for concave or non-planar faces, and the vector is then unitized.
  /// </summary>
  private Wb3fPoint ComputeFaceNormal(int faceIndex)
  {
    Wb3fPoint normal = new Wb3fPoint();
    WeshFace weshFace = this.wesh.FaceAt(faceIndex);
    // Starting from the last vertex makes the first step cover the closing edge, from the last
    // corner back to the first.
    int previousIndex = weshFace.LastVertexIndex;
    for (int corner = 0; corner < weshFace.EdgesVerticesCount; ++corner)
    {
      int index = weshFace[corner];
      Wb3fPoint current = this.wesh.VertexAt(index);
      Wb3fPoint previous = this.wesh.VertexAt(previousIndex);
      normal.X = normal.X + (previous.Y - current.Y) * (previous.Z + current.Z);
      normal.Y = normal.Y + (previous.Z - current.Z) * (previous.X + current.X);
      normal.Z = normal.Z + (previous.X - current.X) * (previous.Y + current.Y);
      previousIndex = index;
    }
    normal.TryUnitize();
    return normal;
  }

  public override int FaceCount
  {
    get
    {
      return this.faceNormals.Length;
    }
  }

  public override int VertexCount
  {
    get
    {
      return this.vertexNormals.Length;
    }
  }

  public override Wb3fPoint FaceNormalAt(int index)
  {
    return this.faceNormals[index];
  }

  public override Wb3fPoint VertexNormalAt(int index)
  {
    return this.vertexNormals[index];
  }

  public override IPointArrayBase<Wb3fPoint> AllVertexNormals
  {
    get
    {
      // Created on first access and cached, so repeated calls return the same view.
      if (this.vertexNormalsView == null)
        this.vertexNormalsView = new VertexNormalsView(this);
      return this.vertexNormalsView;
    }
  }

  public override IPointArrayBase<Wb3fPoint> AllFaceNormals
  {
    get
    {
      if (this.faceNormalsView == null)
        this.faceNormalsView = new FaceNormalsView(this);
      return this.faceNormalsView;
    }
  }

  private sealed class VertexNormalsView : PointArray<Wb3fPoint>
  {
    public VertexNormalsView(NormalsArray normals)
      : base(normals.vertexNormals)
    {
    }
  }

  private sealed class FaceNormalsView : PointArray<Wb3fPoint>
  {
    public FaceNormalsView(NormalsArray normals)
      : base(normals.faceNormals)
    {
    }
  }
}
