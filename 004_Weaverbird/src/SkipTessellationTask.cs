using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.Topologists;
using Weaverbird.Logic;
using Weaverbird.Numbers;

/// <summary>
/// ETessellation.Skip: nothing is put in place of the targeted faces, so only the other faces
/// are copied.
/// </summary>
internal sealed class SkipTessellationTask<T, U, W> : CopyInclusionTopologist<T, U, W>
    where T : IFacesAggregate
    where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public SkipTessellationTask(IReadOnlyWesh<U> wesh, InclusionPredicate<int> targeted)
        : base(wesh, new Func<int, bool>(targeted.IsOut))
    {
    }
}
