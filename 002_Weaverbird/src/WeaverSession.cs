/*
 * Holds a weaver, an index and a read-only float-point mesh; the constructor sets none of them.
 */
using Weaverbird.Geometry.Weavers;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

internal class WeaverSession
{
    private int index;
    protected IWeaver context_weaver;

    private IReadOnlyWesh<Wb3fPoint> mesh;

    public WeaverSession()
    {
    }
}
