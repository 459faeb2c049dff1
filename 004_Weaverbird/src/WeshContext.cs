/*
 * Bundles a mesh, its topology and a crease definer so that weavers and tasks receive them as one
 * value. Because this is a struct, each copy holds its own fields: setting Topology, Wesh or
 * CreaseDefiner on a copy leaves other copies unchanged, although copies still share any
 * referenced objects.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;

internal struct WeshContext<T, U, V> where T : struct, ICalculable<T>, IPrecisionEquatable<T> where U : IReadOnlyWesh<T> where V : IWeshTopology, IReadOnlyVertex3fAggregate<T>
{
    private V topology;

    private U wesh;

    private ICreaseDefiner creaseDefiner;

    /// <summary>
    /// Values are stored as given, with no checks, so any null passed here reaches the consumers.
    /// </summary>
    public WeshContext(U wesh, V topology, ICreaseDefiner creaseDefiner)
    {
        this.wesh = wesh;
        this.topology = topology;
        this.creaseDefiner = creaseDefiner;
    }

    public V Topology
    {
        get
        {
            return this.topology;
        }
        set
        {
            this.topology = value;
        }
    }

    public U Wesh
    {
        get
        {
            return this.wesh;
        }
        set
        {
            this.wesh = value;
        }
    }

    public ICreaseDefiner CreaseDefiner
    {
        get
        {
            return this.creaseDefiner;
        }
        set
        {
            this.creaseDefiner = value;
        }
    }
}
