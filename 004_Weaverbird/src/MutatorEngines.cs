/*
 * Defines weaver operations that report what they need and produce through overridden properties,
 * and that hand out the tasks that build the result. MeshOperationBase sets the defaults: no
 * topology needed, a wesh needed, triangle and quad output, and no unused vertices left behind.
 * WeldOperation exists as two shared instances. A single flag in each makes it take vertices,
 * faces and closedness either from the welded topology or from the raw wesh. FaceOffsetCopier
 * writes a topology's faces into the output with their vertex indices shifted by a fixed offset.
 */
using System;
using Weaverbird.Geometry;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.Topologists;
using Weaverbird.Numbers;
using Weaverbird.Threading;
using Weaverbird.Experience;
using Weaverbird.Geometry.IPoints;

internal abstract class MeshOperationBase : WeaverBase
{
    protected MeshOperationBase()
    { }

    public override bool MayLeaveUnusedVertices
    {
        get { return false; }
    }

    public override bool NeedsTopology
    {
        get { return false; }
    }

    public override WeshFacesNgons NgonOutput
    {
        get { return WeshFacesNgons.TrisAndQuads; }
    }

    public override bool NeedsWesh
    {
        get { return true; }
    }
}

internal sealed class WeldOperation : MeshOperationBase
{
    /// <summary>
    /// True only for the Welded instance. It makes the operation need welded topology, report
    /// welded output, and read from context.Topology instead of context.Wesh.
    /// </summary>
    private bool needsTopology;

    private WeldOperation(bool needsTopology)
    {
        this.needsTopology = needsTopology;
    }

    public override bool NeedsTopology
    {
        get
        {
            return needsTopology;
        }
    }

    public override bool MustHaveTopologyWelded
    {
        get
        {
            return needsTopology;
        }
    }

    public override bool NeedsWesh
    {
        get { return true; }
    }

    public override WeshFacesNgons NgonOutput
    {
        get { return WeshFacesNgons.SameAsInput; }
    }

    public override bool? OutputIsWelded
    {
        get { return needsTopology; }
    }

    private static WeldOperation unwelded = new WeldOperation(false);

    public static WeldOperation Unwelded
    {
        get { return unwelded; }
    }

    private static WeldOperation welded = new WeldOperation(true);

    public static WeldOperation Welded
    {
        get { return welded; }
    }

    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        bool? result;
        // Closedness is read from the same source the tasks copy from, so the reported value
        // matches the geometry that is written.
        if (!needsTopology)
        {
            result = context.Wesh.IsClosed;
        }
        else
        {
            V topology = context.Topology;
            result = topology.IsClosed;
        }
        return result;
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice police)
    {
        if (needsTopology)
        {
            // Point types other than the four built-in ones are written through PassThroughWriter,
            // which gets both the topology and the wesh. The built-in types have the topology's
            // vertices copied directly.
            if ((typeof(U) != typeof(Wb3dPoint)) &&
                (typeof(U) != typeof(Wb3fPoint)) &&
                (typeof(U) != typeof(Wb2dPoint)) &&
                (typeof(U) != typeof(Wb2fPoint)))
            {
                return new IParallelTask<T, U>[] { new PassThroughWriter<T, U, V, W>(context.Topology, context.Wesh) };
            }
            else
            {
                return new IParallelTask<T, U>[] { new VertexCopier<T, U, V, W>(context.Topology) };
            }
        }
        else
        {
            return new IParallelTask<T, U>[] { new VertexCopier<T, U, V, W>(context.Wesh) };
        }
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice police)
    {
        if (!needsTopology)
        {
            return new CopyTopologist<T, U, W>(context.Wesh);
        }
        else
        {
            return new CopyTopologist<T, U, W>(context.Topology);
        }
    }
}

/// <summary>
/// Writes one face per topology face through the points of its edges, in the face's order: edge
/// e is output vertex offset + e, so offset is where the edge points start.
/// </summary>
internal sealed class FaceOffsetCopier<T, U, V> : FaceTaskBase<T, U, V>
    where T : IFacesAggregate
    where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    private int offset;

    /// <summary>
    /// An offset of 0 writes the topology's vertex indices unchanged.
    /// </summary>
    public FaceOffsetCopier(V topology)
        : this(topology, 0)
    {
    }

    public FaceOffsetCopier(V topology,
        int offset)
        : base(topology)
    {
        this.offset = offset;
    }

    public override int StorageSize
    {
        // One output slot is reserved for each topology face.
        get { return topology.FaceCount; }
    }

    public override void ActOntoInternal(ThreadPolice police)
    {
        for (int i = 0; i < topology.FaceCount; i++)
        {
            TopologyFace topologyFace = topology.GetFace(i);
            int faceLength = topologyFace.EdgeRevLength;
            WeshFace face = new WeshFace(faceLength);
            for (int j = 0; j < faceLength; j++)
            {
                face.Add(offset + topologyFace.GetEdgeRevIndex<V>(j, topology));
            }
            // Face i is stored at Progress + i, so this task's faces are placed starting from its
            // Progress value.
            output.SetFace(Progress + i, face);
        }
    }
}
