using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Numbers;
using Weaverbird.Geometry.IWeshes;

/// <summary>
/// Base class for tasks that build faces.
/// </summary>
/// <typeparam name="T">The type copied structure of the wesh must implement Weaverbird.Geometry.IWeshes.Faces.IFacesAggregate</typeparam>
/// <typeparam name="U">The type of calculable point used in the Weshes </typeparam>
/// <typeparam name="V">The topology must implement Weaverbird.Geometry.IWeshes.Topology.IWeshTopology and IReadOnlyVertex3fAggregate{U}</typeparam>
internal abstract class FaceTaskBase<T, U, V> : WeaverTaskBase<T, U, V>
    where T : IFacesAggregate
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    /// <summary>
    /// Adds no state; it only groups face-writing tasks under the generic constraints of
    /// WeaverTaskBase.
    /// </summary>
    public FaceTaskBase(V topology)
        : base(topology)
    { 
    }
}
