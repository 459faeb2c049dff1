/*
 * Choice among three triangulation algorithms: Dwyer, incremental and sweep line.
 */
namespace Weaverbird.Geometry.Tr
{
    public enum TriangulationAlgorithm
    {
        Dwyer, Incremental, SweepLine
    }
}
