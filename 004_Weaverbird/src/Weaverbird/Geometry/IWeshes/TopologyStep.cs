/*
 * Topology build stages with rising explicit values, from vertex welding up to sorted edges.
 */
namespace Weaverbird.Geometry.IWeshes
{
    public enum TopologyStep
    {
        WeldVertices = 10,
        Edges = 15,
        Faces = 30,
        Full = 100,
        SortedEdges = 1000
    }
}
