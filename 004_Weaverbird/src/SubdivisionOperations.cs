/*
 * Subdivides a mesh for a requested number of levels. A topology context is built for positions,
 * texture coordinates and colours, and the latter two share the position topology through a ref
 * variable. Every level but the last weaves an intermediate mesh, optionally pulls it onto a Brep,
 * disposes the previous mesh and rebuilds the contexts. The last level is built with the caller's
 * factory, or sent through a triangle-knit tessellation, depending on the face support of the
 * factory, the weaver and the current mesh. The task helpers allocate storage for each task and
 * pick a serial or threaded runner from the thread setting and the summed storage.
 */
using System;

using Weaverbird;
using Weaverbird.Experience;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Extensions;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Logic;
using Weaverbird.Numbers;
using Weaverbird.Properties;
using Weaverbird.Threading;

/// <summary>
/// Runs a weaver over a mesh for the requested number of levels, carrying texture coordinates
/// and colours along, and schedules weaving tasks serially or over several threads.
/// </summary>
internal static class SubdivisionOperations
{
    /// <summary>
    /// In Auto thread mode, work runs serially when the summed storage size of all tasks is below
    /// this count.
    /// </summary>
    private const int SerialThreshold = 8000;
    /// <summary>
    /// This value of CoreSettings.Default.ColorScheme routes colours through the HSV translation
    /// instead of weaving RGB directly.
    /// </summary>
    private const int HsvColorScheme = 1;
    /// <summary>
    /// Evaluated once when the type is initialised: NP_Threads when ParallelPolicy reports
    /// parallelism, otherwise Serial. It is used only for Auto workloads at or above the threshold.
    /// </summary>
    private static EThreadSettings defaultThreadSettings = ((ParallelPolicy.IsParallel) ? EThreadSettings.NP_Threads : EThreadSettings.Serial);

    /// <summary>
    /// The refine function.
    /// </summary>
    /// <typeparam name="T">The type of the resulting document content.</typeparam>
    /// <param name="settings">The settings that provide the information about the operation.</param>
    /// <returns>Returns a mesh of specified type.</returns>
    public static T SubdivideForDocument<T>(IReadOnlyWesh<Wb3fPoint> source, WeaverBase weaver, OperationSettings<T> settings)
    {
        // All weaving is delegated to SubdivideMesh; this adds only document preparation and
        // extraction of the content.
        return SubdivideMesh<T>(source, weaver, settings).PrepareForDocument().Content;
    }

    public static IWrapperWesh<T, Wb3fPoint> SubdivideMesh<T>(IReadOnlyWesh<Wb3fPoint> source, WeaverBase weaver, OperationSettings<T> settings)
    {
        if (settings == null)
        {
            throw new ArgumentNullException("settings");
        }

        int num;
        num = settings.Level;

        // Level 0 is logged and turned into one level with WeldOperation.Unwelded. The loop below
        // then runs no passes, and the final build applies that weaver once.
        if (num == 0)
        {
            WbLog.Instance.Add("Level of subdivision should not be 0", "Please set the level to integers departing from 1. The result is the original mesh");
            weaver = WeldOperation.Unwelded;
            num = 1;
        }

        // This variable is shared by reference across the three calls below. The first call
        // computes the topology from the positions. The coordinate and colour calls then find it
        // non-null and reuse it together with the position crease definer.
        WeshTopology boundaryHost_ = null;

        WeshContext<Wb3fPoint, IReadOnlyWesh<Wb3fPoint>, WeshTopology> positions = BuildTopologyState<Wb3fPoint, WeshTopology>(source, weaver, settings, ref boundaryHost_, null);
        // The as-casts give null when the mesh does not expose that attribute type, and
        // BuildTopologyState then returns an empty context.
        WeshContext<Wb2fPoint, IReadOnlyWesh<Wb2fPoint>, WeshTopology> coordinates = BuildTopologyState<Wb2fPoint, WeshTopology>(source as IReadOnlyWesh<Wb2fPoint>, weaver, settings, ref boundaryHost_, positions.CreaseDefiner);
        WeshContext<WbDeepRgbColor, IReadOnlyWesh<WbDeepRgbColor>, WeshTopology> colors = BuildTopologyState<WbDeepRgbColor, WeshTopology>(source as IReadOnlyWesh<WbDeepRgbColor>, weaver, settings, ref boundaryHost_, positions.CreaseDefiner);

        IWesh<Wb3fPoint> wesh;

        wesh = null;

        IWesh<Wb3fPoint> wesh_old_;

        // Levels run in two phases: num-1 intermediate meshes built here with WeshFactory, then
        // the last one built below with settings.Factory. For level 3, two loop passes precede the
        // final build.
        int loop_index__ = 0;

        // All but last

        for (; loop_index__ < num - 1; loop_index__++)
        {
            wesh_old_ = wesh;

            wesh = weaver.ConstructOutput<Wesh, Wb3fPoint, IReadOnlyWesh<Wb3fPoint>, WeshTopology>(positions, WeshFactory.Instance, settings.ContinueRequest);

            // The presence of coordinates and colours is read from the original source at every
            // level.
            if (source.HasCoordinates)
            {
                weaver.WeaveInto<Wesh, Wb2fPoint, IReadOnlyWesh<Wb2fPoint>, WeshTopology>(coordinates, (Wesh)wesh, settings.ContinueRequest);
            }

            if (source.HasColors)
            {
                // The colour scheme is read from global settings on every pass, so it is expected
                // to stay fixed during a run.
                if (CoreSettings.Default.ColorScheme == HsvColorScheme)
                {
                    WeaveTranslatedColors<Wesh, WbDeepHsvColor, WbDeepHsvColorInstantiator, WeshTopology>(weaver, settings.ContinueRequest, colors, settings, (Wesh)wesh);
                }
                else
                {
                    weaver.WeaveInto<Wesh, WbDeepRgbColor, IReadOnlyWesh<WbDeepRgbColor>, WeshTopology>(colors, (Wesh)wesh, settings.ContinueRequest);
                }
            }
            if (wesh == null)
            {
                // The message reports the zero-based loop index, so the first pass reports level
                // 0.
                throw WbProcessingException.MakeOne(String.Format("Subdivision was not successfull at level {0}.", loop_index__));
            }

            // Disposal waits until coordinates and colours have been woven, because their contexts
            // were built on this previous mesh.
            if (wesh_old_ != null)
            {
                if (wesh_old_ is IDisposable)
                {
                    (wesh_old_ as IDisposable).Dispose();
                }
            }
            wesh_old_ = null;
            // Each level ends with these calls on the ContinueRequest, which are the points
            // between levels where it can act.
            settings.ContinueRequest.ProcessEventsIfRequired();
            settings.ContinueRequest.CheckPoint();

            // Align equal to true pulls vertices onto the Brep. Any other value also stretches
            // edges during the pull.
            if (settings.HasBrep && settings.Align == true)
            {
                wesh.PullOnBrep(settings.Brep);
            }
            else if (settings.HasBrep)
            {
                wesh.PullOnBrepAndStretchEdges(settings.Brep);
            }

            // Clearing the shared topology makes the next call compute a new one from the new
            // mesh. Otherwise the previous level's topology object is reused unchanged for it.
            if (weaver.CanRecycleTopologyAcrossLevels == false)
            {
                boundaryHost_ = null;
            }
            // The previous crease definer carries over only when the topology is reused. A newly
            // computed topology gets a definer built from settings.Smooth instead.
            positions = BuildTopologyState<Wb3fPoint, WeshTopology>(wesh, weaver, settings, ref boundaryHost_, positions.CreaseDefiner);
            coordinates = BuildTopologyState<Wb2fPoint, WeshTopology>(wesh as IReadOnlyWesh<Wb2fPoint>, weaver, settings, ref boundaryHost_, positions.CreaseDefiner);
            colors = BuildTopologyState<WbDeepRgbColor, WeshTopology>(wesh as IReadOnlyWesh<WbDeepRgbColor>, weaver, settings, ref boundaryHost_, positions.CreaseDefiner);
        }

        // The tessellation path is taken when the factory does not accept every n-gon type and the
        // weaver's output is not limited to triangles and quads. SameAsInput skips it only when
        // the current mesh itself holds just triangles and quads.
        if (settings.Factory.FacesSupport != WeshFacesNgons.NgonAnyType && weaver.NgonOutput != WeshFacesNgons.TrisAndQuads)
        {
            if (weaver.NgonOutput != WeshFacesNgons.SameAsInput || positions.Wesh.FaceSupport != WeshFacesNgons.TrisAndQuads)
            {
                // The last level is first built as an intermediate Wesh, pulled and compacted. It
                // then gets its own context so the tessellation weaver can write PentaAndMore
                // faces, split with TriangleKnit, into the caller's factory type.
                var intermediate = weaver.ConstructOutput<Wesh, Wb3fPoint, IReadOnlyWesh<Wb3fPoint>, WeshTopology>(positions, WeshFactory.Instance, settings.ContinueRequest);
                // This separate null topology forces a new topology for the intermediate mesh
                // instead of reusing the shared one.
                WeshTopology intermediateTopology = null;

                if (settings.HasBrep)
                {
                    if (settings.Align == true)
                    {
                        intermediate.PullOnBrep(settings.Brep);
                    }
                    else
                    {
                        intermediate.PullOnBrepAndStretchEdges(settings.Brep);
                    }
                }
                if (weaver.MayLeaveUnusedVertices)
                {
                    intermediate.Compact();
                }

                var intermediateContext = BuildTopologyState<Wb3fPoint, WeshTopology>(intermediate, weaver, settings, ref intermediateTopology, positions.CreaseDefiner);

                return new TessellationWeaver(ETessellation.TriangleKnit, ETessellationApplyTo.PentaAndMore).ConstructOutput<T, Wb3fPoint, IReadOnlyWesh<Wb3fPoint>, WeshTopology>(intermediateContext, settings.Factory, settings.ContinueRequest);
            }
        }

        IWrapperWesh<T, Wb3fPoint> iwrapperWesh;

        // On the regular path, the caller's factory builds the last level. Attributes, the Brep
        // pull and compaction then follow in that order.
        iwrapperWesh = weaver.ConstructOutput<T, Wb3fPoint, IReadOnlyWesh<Wb3fPoint>, WeshTopology>(positions, settings.Factory, settings.ContinueRequest);

        WeaveAttributes<T>(weaver, settings, positions, coordinates, colors, iwrapperWesh);

        if (settings.HasBrep)
        {
            if (settings.Align == true)
            {
                iwrapperWesh.PullOnBrep(settings.Brep);
            }
            else
            {
                iwrapperWesh.PullOnBrepAndStretchEdges(settings.Brep);
            }
        }

        // Compaction is requested only from weavers that report they may leave vertices
        // unreferenced.
        if (weaver.MayLeaveUnusedVertices)
        {
            iwrapperWesh.Compact();
        }

        return iwrapperWesh;
    }

    private static void WeaveAttributes<T>(WeaverBase weaver, OperationSettings<T> settings, WeshContext<Wb3fPoint, IReadOnlyWesh<Wb3fPoint>, WeshTopology> positions, WeshContext<Wb2fPoint, IReadOnlyWesh<Wb2fPoint>, WeshTopology> coordinates, WeshContext<WbDeepRgbColor, IReadOnlyWesh<WbDeepRgbColor>, WeshTopology> colors, IWrapperWesh<T, Wb3fPoint> output)
    {
        // Each attribute is woven only when both the input mesh and the output wrapper carry it.
        // The casts expect the wrapper's attribute meshes to be wrappers of the same T.
        if (positions.Wesh.HasCoordinates && output.HasCoordinates)
        {
            weaver.WeaveInto<T, Wb2fPoint, IReadOnlyWesh<Wb2fPoint>, WeshTopology>(coordinates, (IWrapperWesh<T, Wb2fPoint>)output.CoordinatesWesh, settings.ContinueRequest);
        }
        if (positions.Wesh.HasColors && output.HasColors)
        {
            if (CoreSettings.Default.ColorScheme == HsvColorScheme)
            {
                WeaveTranslatedColors<T, WbDeepHsvColor, WbDeepHsvColorInstantiator, WeshTopology>(weaver, settings.ContinueRequest, colors, settings, (IWrapperWesh<T, WbDeepRgbColor>)output.ColorsWesh);
            }
            else
            {
                weaver.WeaveInto<T, WbDeepRgbColor, IReadOnlyWesh<WbDeepRgbColor>, WeshTopology>(colors, (IWrapperWesh<T, WbDeepRgbColor>)output.ColorsWesh, settings.ContinueRequest);
            }
        }
    }

    /// <summary>
    /// Weaves colours in another colour type U. The RGB mesh and its topology are viewed as U
    /// through the translator V, a context is built over that view, and the weave writes through a
    /// decorator that translates results back into the RGB output.
    /// </summary>
    private static void WeaveTranslatedColors<T, U, V, W>(WeaverBase weaver, ThreadPolice police, WeshContext<WbDeepRgbColor, IReadOnlyWesh<WbDeepRgbColor>, W> colors, OperationSettings settings, IWrapperWesh<T, WbDeepRgbColor> output)
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
        where V : struct, ITypeTranslator<U, WbDeepRgbColor>
        where W : IWeshTopology, IReadOnlyVertex3fAggregate<WbDeepRgbColor>
    {
        TranslatedVertexTopology<WbDeepRgbColor, U, V> translatedTopology;
        if (colors.Topology != null)
        {
            // Reuses the colour context's topology through a translating view instead of computing
            // a new one.
            translatedTopology = new TranslatedVertexTopology<WbDeepRgbColor, U, V>(colors.Topology);
        }
        else
        {
            translatedTopology = null;
        }

        // The colour context's crease definer is passed on and is used when the translated
        // topology is non-null.
        WeshContext<U, IReadOnlyWesh<U>, TranslatedVertexTopology<WbDeepRgbColor, U, V>> translated = BuildTopologyState<U, TranslatedVertexTopology<WbDeepRgbColor, U, V>>(new ReadOnlyTypeConverterWeshDecorator<WbDeepRgbColor, U, V>(colors.Wesh), weaver, settings, ref translatedTopology, colors.CreaseDefiner);
        weaver.WeaveInto<T, U, IReadOnlyWesh<U>, TranslatedVertexTopology<WbDeepRgbColor, U, V>>(translated, new WeshTypeTranslatorDecorator<WbDeepRgbColor, U, V, T>(output), police);
    }

    /// <summary>
    /// Builds a context for one attribute mesh, and a null source gives an empty context. When the
    /// weaver needs topology and the ref topology is null, a new full ToleranceTopology is built
    /// from the source and written back to the caller, with a crease definer from settings.Smooth
    /// and a closed state set. A non-null topology is reused with the given crease definer.
    /// </summary>
    public static WeshContext<T, IReadOnlyWesh<T>, U> BuildTopologyState<T, U>(IReadOnlyWesh<T> source, WeaverBase weaver, OperationSettings settings, ref U topology, ICreaseDefiner creaseDefiner)
        where U : IWeshTopology, IReadOnlyVertex3fAggregate<T>
        where T : struct, IPrecisionEquatable<T>, ICalculable<T>
    {
        // Find and allocate topology

        WeshContext<T, IReadOnlyWesh<T>, U> context;

        context = new WeshContext<T, IReadOnlyWesh<T>, U>();

        if (source != null)
        {
            context.Wesh = source;

            // Weavers that need no topology get a context holding only the mesh, and the ref
            // topology is left untouched.
            if (weaver.NeedsTopology)
            {
                if (topology == null)
                {
                    // Assigning through ref publishes the new topology to the caller's variable,
                    // so later calls that pass the same variable reuse it.
                    topology = (U)(object)new ToleranceTopology((IReadOnlyWesh<Wb3fPoint>)context.Wesh, TopologyStep.Full);

                    context.Topology = topology;
                    context.CreaseDefiner = ICreaseDefiner.ConstructFrom(settings.Smooth, (IReadOnlyWesh<Wb3fPoint>)null);

                    // The closed state is set only for newly built topologies; a reused one keeps
                    // the state it already had.
                    context.Topology.SetOrComputeIsClosed(null);
                }
                else
                {
                    context.Topology = topology;
                    context.CreaseDefiner = creaseDefiner;
                }
            }
        }
        return context;
    }

    /// <summary>
    /// Runs several tasks, serially or on multiple threads, and collects their results.
    /// </summary>
    /// <param name="factory">Creates the result storage of each task from its storage size.</param>
    public static T[] ExecuteParallelTasks<T, U>(IParallelTask<T, U>[] tasks, Func<int, T> factory, ThreadPolice police)
        where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    {
        int totalStorage;
        T[] array__;
        int taskIndex;

        ResultFactoryHolder<T, U> holder;

        // One holder shares the factory among all slots, so each slot calls the same factory with
        // its own size.
        holder = new ResultFactoryHolder<T, U>();

        holder.Factory = factory;

        array__ = new T[tasks.Length];
        totalStorage = 0;

        for (taskIndex = 0; taskIndex < tasks.Length; taskIndex++)
        {
            StorageSlot<T, U> slot;
            slot = new StorageSlot<T, U>();
            slot.Owner = holder;
            slot.Size = tasks[taskIndex].StorageSize;

            // The caller's tasks array is changed in place: each entry is replaced by a decorator
            // that is handed the slot's CreateValue for its storage.
            tasks[taskIndex] = new VertexOperationDecorator<T, U>(tasks[taskIndex], new Func<T>(slot.CreateValue));

            // The summed size decides between serial and threaded runs when the thread mode is
            // Auto.
            totalStorage += slot.Size;
        }
        EThreadSettings ethreadSettings__;

        // ThreadMode from global settings is cast directly to EThreadSettings, so any stored
        // integer reaches the switch in CreateThreadPilot.
        ethreadSettings__ = (EThreadSettings)CoreSettings.Default.ThreadMode;

        TaskRunner<T, U> runner;

        // No follow-up task is passed, and totalStorage drives the Auto choice.
        runner = CreateThreadPilot<T, U>(tasks, null, ethreadSettings__, totalStorage);

        runner.ExecuteActions(police);

        int resultIndex;

        // Results are read from the wrapped tasks after the runner returns, in the original task
        // order.
        for (resultIndex = 0; resultIndex < tasks.Length; resultIndex++)
        {
            array__[resultIndex] = tasks[resultIndex].Result;
        }
        return array__;
    }

    /// <param name="storageSize">Total storage of all tasks; small workloads run serially by default.</param>
    /// <returns>The runner that executes the tasks.</returns>
    public static TaskRunner<T, U> CreateThreadPilot<T, U>(IParallelTask<T, U>[] tasks, IParallelTask<T, U> followUp, EThreadSettings threadSettings, int storageSize)
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    {
        // Auto becomes Serial below 8000 storage units; above, the parallel runner if
        // ParallelPolicy allows it, else Serial.
        if (threadSettings == EThreadSettings.Auto)
        {
            // For example, a storage total of 5000 runs serially, while 8000 or 12000 takes
            // defaultThreadSettings.
            if (storageSize < SerialThreshold)
            {
                threadSettings = EThreadSettings.Serial;
            }
            else
            {
                threadSettings = defaultThreadSettings;
            }
        }
        // Each explicit mode maps to one runner type. Auto never reaches a case here, because it
        // was remapped above.
        switch (threadSettings)
        {
            default:
                // Reached for any value without a case, including Auto only if remapping
                // failed.
                throw new WbProcessingException("ThreadPilot is expected to have a spacific method by now.");
            case EThreadSettings.Index:
                {
                    return new SequentialActionRunner<T, U>(tasks, followUp);
                }
            case EThreadSettings.Serial:
                {
                    return new TaskRunner<T, U>(tasks, followUp);
                }
            case EThreadSettings.NP_Threads:
                {
                    return new ParallelTaskRunner<T, U>(tasks, followUp);
                }
            case EThreadSettings.BW_Threads:
                {
                    return new ParallelActionRunner<T, U>(tasks, followUp);
                }
        }
    }

    /// <param name="factory">Creates the result storage of the task from its storage size.</param>
    /// <returns>The underlying allocated data.</returns>
    public static T RunSingleTask<T, U>(IParallelTask<T, U> task, Func<int, T> factory, ThreadPolice police)
        where T : IVertex3fAggregate<U>
        where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    {
        // Storage is sized by the task's own StorageSize and allocated before the checkpoint. The
        // task then fills that same object, and it is returned.
        task.Result = factory(task.StorageSize);

        police.CheckPoint();

        task.Execute(police);

        return task.Result;
    }

    /// <summary>
    /// Holds the factory shared by all storage slots of one ExecuteParallelTasks call.
    /// </summary>
    private sealed class ResultFactoryHolder<T, U> where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    {
        // Fields
        public Func<int, T> Factory;
    }

    /// <summary>
    /// Binds one task's storage size to the shared factory, so that a parameterless Func&lt;T&gt;
    /// can create that task's result.
    /// </summary>
    private sealed class StorageSlot<T, U> where U : struct, ICalculable<U>, IPrecisionEquatable<U>
    {
        // Fields
        public SubdivisionOperations.ResultFactoryHolder<T, U> Owner;
        /// <summary>
        /// This is the task's StorageSize, captured when the slot is created and passed to the
        /// factory unchanged.
        /// </summary>
        public int Size;

        public T CreateValue()
        {
            return Owner.Factory(this.Size);
        }
    }
}
