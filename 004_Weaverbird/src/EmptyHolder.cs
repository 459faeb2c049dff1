/*
 * Holds no state and does nothing; its only member is a parameterless constructor with an empty
 * body.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.Weavers;
using Weaverbird.Numbers;
using Weaverbird.Threading;

internal class EmptyHolder
{
    public EmptyHolder()
    {
    }
}
