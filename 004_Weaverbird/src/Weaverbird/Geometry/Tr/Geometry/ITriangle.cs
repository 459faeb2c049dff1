/*
 * Triangle view with integer P0 to P2 and N0 to N2, a settable Area, a region, and accessors for
 * vertices, neighbours and segments by index; SupportsNeighbors reports whether neighbour data is
 * carried.
 */
namespace Weaverbird.Geometry.Tr.Geometry
{
    public interface ITriangle
    {
        int ID { get; }
        int P0 { get; }
        int P1 { get; }
        int P2 { get; }
        bool SupportsNeighbors { get; }
        int N0 { get; }
        int N1 { get; }
        int N2 { get; }
        double Area { get; set;}
        int Region { get; }
        Data.Vertex GetVertex(int index);
        ITriangle GetNeighbor(int index);
        ISegment GetSegment(int index);
    }
}
