/*
 * Gives a NormalOffsetOperation the mesh, its welded topology, a set of normals, an offset type
 * and a number provider, but only for Wb3fPoint meshes. Any other point type gets a plain vertex
 * copy of the wesh instead. The topology task always copies faces from the wesh, and the operation
 * requires welded topology while reporting unwelded output.
 */
using System;
using Weaverbird;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Experience;
using Weaverbird.Geometry.IWeshes.Topology;

using Weaverbird.Geometry.IWeshes;
using Weaverbird.Experience.Exceptions;
using Weaverbird.Threading;

using Weaverbird.Numbers;
using Weaverbird.Geometry.Topologists;

internal class NormalsProcessor : NumberProviderWeaverBase
{
    private INumberProvider numberProvider;
    private EOffsetType offsetType;
    private INormalsArray normals;

    public NormalsProcessor(INormalsArray normals,
        EOffsetType offsetType,
        INumberProvider numberProvider)
    {
        this.normals = normals;
        this.numberProvider = numberProvider;
        this.offsetType = offsetType;
    }

    public override INumberProvider NumberProvider
    {
        get
        {
            return this.numberProvider;
        }
        set
        {
            this.numberProvider = value;
        }
    }

    public override bool MayLeaveUnusedVertices
    {
        get
        {
            return false;
        }
    }

    public override bool NeedsWesh
    {
        get { return true; }
    }

    public override bool? OutputIsWelded
    {
        get { return false; }
    }

    public override bool MustHaveTopologyWelded
    {
        get { return true; }
    }

    public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
    {
        V topology = context.Topology;
        return topology.IsClosed;
    }

    protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice police)
    {
        if (typeof(U) == typeof(Wb3fPoint))
        {
            // For PlanesIntersections the topology's vertex edges are sorted before the task is
            // built, so the task receives them already sorted.
            if (this.offsetType == EOffsetType.PlanesIntersections)
            {
                W TopologyObject = context.Topology;
                TopologyObject.SortAllVertexEdges();
            }

            // The task type is closed over T and WeshTopology at run time. Activator passes the
            // wesh, topology, normals, offset type and number provider to its constructor in
            // exactly this order. The created object is then cast to IParallelTask<T, U>.
            Type type = typeof(NormalOffsetOperation<,>).MakeGenericType(typeof(T), typeof(WeshTopology));
            object obj2 = Activator.CreateInstance(type,
                new object[] 
                {
                    context.Wesh,
                    context.Topology,
                    this.normals,
                    this.offsetType,
                    this.numberProvider
                });
            return new IParallelTask<T, U>[] { (IParallelTask<T, U>)obj2 };
        }
        // For point types other than Wb3fPoint the result is a vertex copy of the wesh, with no
        // normals task created.
        return new IParallelTask<T, U>[] { new VertexCopier<T, U, V, W>(context.Wesh) };
    }

    protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context,
        ThreadPolice police)
    {
        return new CopyTopologist<T, U, W>(context.Wesh, 0, false);
    }
}
