using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Numbers;

/// <summary>
/// Builds the topology of a mesh of Wb3fPoint vertices: welded merges exactly equal points, the
/// tolerance variant merges points closer than the tolerance.
/// </summary>
internal static class TopologyBuilder
{
    public static WeshTopology Build<T>(IReadOnlyWesh<T> wesh, bool weld)
        where T : struct, ICalculable<T>, IPrecisionEquatable<T>
    {
        return BuildTopology<T>(wesh, TopologyStep.Full, weld);
    }

    public static WeshTopology BuildTopology<T>(IReadOnlyWesh<T> wesh, TopologyStep step, bool weld)
        where T : struct, ICalculable<T>, IPrecisionEquatable<T>
    {
        IReadOnlyWesh<Wb3fPoint> positions = (IReadOnlyWesh<Wb3fPoint>)wesh;
        if (weld)
        {
            return new WeldedTopology(positions, step);
        }
        return new WeshTopology(positions, step);
    }

    public static WeshTopology BuildWithTolerance<T>(IReadOnlyWesh<T> wesh, float tolerance)
        where T : struct, ICalculable<T>, IPrecisionEquatable<T>
    {
        IReadOnlyWesh<Wb3fPoint> positions = (IReadOnlyWesh<Wb3fPoint>)wesh;
        return new ToleranceTopology(positions, positions.UncoverPrivateVertexArray(), TopologyStep.Full, tolerance);
    }
}
