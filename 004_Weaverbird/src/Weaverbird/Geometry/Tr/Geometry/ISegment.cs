using Weaverbird.Geometry.Tr.Data;

namespace Weaverbird.Geometry.Tr.Geometry
{
    /// <summary>
    /// Segment contract for external use.
    /// </summary>
    public interface ISegment
    {
        /// <summary>
        /// Indices into the vertex list of the triangulation.
        /// </summary>
        int P0 { get; }
        int P1 { get; }
        /// <summary>The Boundary of the segment</summary>
        int Boundary { get; }
        Vertex GetVertex(int index);
        ITriangle GetTriangle(int index);
    }
}
