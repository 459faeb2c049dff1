/*
 * Sets up a butterfly subdivision: one task copies the input vertices and a second computes new
 * edge points, with the second chosen by the formula and by whether the topology is closed. The
 * face work pairs FaceTopologyTask with a FaceOffsetCopier that is given the topology's
 * VertexLength. The output reports the same closedness as the input topology.
 */
using System;
using Weaverbird;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Threading;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.Weavers;

/// <summary>
/// Creates a butterfly (modified) subdivision.
/// </summary>
internal class ButterflyWeaver : IAbstractIndependentWeaver
{
    /// <summary>
    /// Fixed at construction and read only inside GetTasks.
    /// </summary>
    private EButterflyFormula formula;

    public ButterflyWeaver(EButterflyFormula formula)
    {
        this.formula = formula;
    }

    #region INDEPENDENT
    public override bool MustHaveTopologyWelded
    {
        get { return false; }
    }

    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        return context.Topology.IsClosed;
    }
    #endregion

    #region IWeaver Members

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice threadPolice)
    {
        // Slot order matters: ReserveStorage in WeaverBase gives tasks[0] its storage from offset
        // 0 and places the storage for tasks[1] after it.
        IParallelTask<T, U>[] tasks = new IParallelTask<T, U>[2];
        tasks[0] = new VertexCopier<T, U, V, W>(context.Topology);

        // IsClosed must hold a value here, because reading Value on a null bool? throws
        // InvalidOperationException.
        if (context.Topology.IsClosed.Value)
        {
            switch (this.formula)
            {
                case (EButterflyFormula.DynLevinGregory):
                    tasks[1] = new EdgeMidpointOperation<T, U, W>(context.Topology);
                    break;
                case (EButterflyFormula.ZorinEtAl):
                    tasks[1] = new MixedValenceEdgeOperation<T, U, W>(context.Topology);
                    break;
                // Reached only for an EButterflyFormula value outside the named members, such as a
                // cast integer.
                default:
                    throw WbProcessingException.MakeOne("Enum value in EButterflyFormula is unknown");
            }
        }
        else
        {
            // On open meshes only ZorinEtAl has a task; DynLevinGregory always throws here.
            switch(this.formula)
            {
                case(EButterflyFormula.DynLevinGregory):
                    throw WbIndeterminedException.MakeOne("The standard butterfly subdivision is only defined for closed meshes");
                case (EButterflyFormula.ZorinEtAl):
                    tasks[1] = new VertexIterationActivity<T, U, W>(context.Topology);
                    break;
                default:
                    throw WbProcessingException.MakeOne("Enum value in EButterflyFormula is unknown");
            }
        }

        return tasks;
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice threadPolice)
    {
        // The two face tasks run as one composite task, and the second one receives VertexLength
        // as its extra argument.
        return new CompositeTask<T, U>(new FaceTopologyTask<T, U, W>(context.Topology), new FaceOffsetCopier<T, U, W>(context.Topology, ((IWeshTopology)context.Topology).VertexLength));
    }
    #endregion
}
