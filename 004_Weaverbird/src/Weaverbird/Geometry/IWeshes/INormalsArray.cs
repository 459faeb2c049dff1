using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// The face and vertex normals of one mesh, indexed like its faces and vertices.
    /// </summary>
    public abstract class INormalsArray
    {
        protected INormalsArray()
        {
        }

        public abstract int FaceCount { get; }

        public abstract int VertexCount { get; }

        public abstract Wb3fPoint FaceNormalAt(int index);

        public abstract Wb3fPoint VertexNormalAt(int index);

        public abstract IPointArrayBase<Wb3fPoint> AllFaceNormals { get; }

        public abstract IPointArrayBase<Wb3fPoint> AllVertexNormals { get; }
    }
}
