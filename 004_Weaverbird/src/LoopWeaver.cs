/*
 * Builds the work for one Loop subdivision level on a welded topology. The chosen formula selects
 * the number provider for vertex weights. The topology's closed flag then chooses between plain
 * vertex averaging with face work for closed meshes and crease-aware vertex work with branching
 * face work for open ones. Two tasks are returned, vertex work first and face work second. A
 * separate topology task combines a face topology task with an offset copier.
 */
using System;

using Weaverbird;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Weaver applying the Loop subdivision scheme with a selectable formula.
/// </summary>
internal sealed class LoopWeaver : Weaverbird.Geometry.Weavers.IAbstractIndependentWeaver
{
    // Fields and compiler generated fields
    private ELoopFormula formula;

    // Methods
    public LoopWeaver(ELoopFormula loopFormula)
    {
        this.formula = loopFormula;
    }

    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        // Reports the closed state already stored on the input topology; no new check is made.
        return context.Topology.IsClosed;
    }

    // Properties
    public override bool MustHaveTopologyWelded
    {
        get { return true; }
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
    {
        IParallelTask<T, U>[] tasks = new IParallelTask<T, U>[2];

        INumberProvider vertexWeights;

        // Each formula maps to a shared provider instance. Any other enumeration value throws
        // NotSupportedException before any task is built.
        if (this.formula == ELoopFormula.Loop)
        {
            vertexWeights = SmoothLookup.Instance;
        }
        else if (this.formula == ELoopFormula.Warren)
        {
            vertexWeights = ReciprocalNumberProvider.Instance;
        }
        else if (this.formula == ELoopFormula.WarrenWeimer)
        {
            vertexWeights = QuadraticLookup.Instance;
        }
        else
        {
            throw new System.NotSupportedException("Unknown enumeration type");
        }

        // Reading .Value throws InvalidOperationException if the topology has no closed state set.
        if (context.Topology.IsClosed.Value)
        {
            tasks[0] = new VertexAverageTask<T, U, W>(context.Topology, vertexWeights);
            tasks[1] = new FaceLoopOperation<T, U, W>(context.Topology);
        }
        else
        {
            // Open meshes pass the context's crease definer, which decides per vertex whether
            // crease treatment applies.
            tasks[0] = new CreaseVertexTask<T, U, W>(context.Topology, vertexWeights, context.CreaseDefiner);
            tasks[1] = new BranchingFaceOperation<T, U, W>(context.Topology);
        }

        return tasks;
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice police)
    {
        var p = new FaceTopologyTask<T, U, W>(context.Topology);
        // The copier is given the topology's vertex count as its offset.
        return new CompositeTask<T, U>(p, new FaceOffsetCopier<T, U, W>(context.Topology, ((IWeshTopology)context.Topology).VertexLength));
    }
}
