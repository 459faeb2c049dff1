namespace Weaverbird.Geometry.Tr.Algorithm
{
    /// <summary>
    /// Provides a common interface for triangulation algorithms.
    /// </summary>
    public interface ITriangulator
    {
        /// <summary>Triangulate the given Delaunay instance.</summary>
        /// <param name="mesh">Instance to refine.</param>
        int Triangulate(Mesh mesh);
    }
}
