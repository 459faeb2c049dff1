/*
 * Defines an abstract rule for which mesh vertices count as crease vertices, plus factories that
 * turn a naked-edge mode, given as a bool, an int or an ENakedEdge, into a shared definer
 * instance.
 */
namespace Weaverbird.Geometry
{
    using System;
    using Weaverbird.Geometry.IPoints;
    using Weaverbird.Geometry.IWeshes;
    using Weaverbird.Geometry.IWeshes.Topology;

    public abstract class ICreaseDefiner
    {
        protected ICreaseDefiner()
        {
        }

        /// <summary>
        /// true maps to Smooth and false maps to Fixed.
        /// </summary>
        public static ENakedEdge MakeOneOfType(bool smoothNakedEdges)
        {
            if (!smoothNakedEdges)
            {
                return ENakedEdge.Fixed;
            }
            return ENakedEdge.Smooth;
        }

        /// <summary>
        /// A plain cast with no range check; an unlisted value passes through here and is only
        /// rejected later by ConstructFrom.
        /// </summary>
        public static ENakedEdge MakeOneOfType(int nakedEdges)
        {
            return (ENakedEdge) nakedEdges;
        }

        internal abstract bool IsCreaseVertex<T>(T topology, int vertexIndex) where T: IWeshTopology;

        public static ICreaseDefiner ConstructFrom(ENakedEdge nakedEdges)
        {
            return ConstructFrom(nakedEdges, null);
        }

        public static ICreaseDefiner ConstructFrom(ENakedEdge nakedEdges, IReadOnlyWesh<Wb3fPoint> wesh)
        {
            return ConstructFrom(nakedEdges, wesh, false);
        }

        /// <summary>
        /// Undefined yields null and each other listed mode yields a shared singleton; wesh and
        /// flag are not read. Any value outside the listed ones throws ArgumentException.
        /// </summary>
        public static ICreaseDefiner ConstructFrom(ENakedEdge nakedEdges, IReadOnlyWesh<Wb3fPoint> wesh, bool flag)
        {
            switch (nakedEdges)
            {
                case ENakedEdge.Undefined:
                    return null;

                case ENakedEdge.Fixed:
                    return NoCreaseDefiner.Shared;

                case ENakedEdge.Smooth:
                    return AlwaysCreaseDefiner.Shared;

                case ENakedEdge.CornerFixed:
                    return ValenceCreaseDefiner.Shared;
            }
            throw new ArgumentException("The provided value is not a valid entry in ENakedEdge", "smoothNakedEdges");
        }

        /// <summary>
        /// Does nothing by default, for definers that need no per-mesh preparation.
        /// </summary>
        internal virtual void ComputeWeshCreases(IReadOnlyWesh<Wb3fPoint> wesh)
        {
        }

        /// <summary>
        /// By default a vertex counts as standard internal when the topology reports it as
        /// interior.
        /// </summary>
        internal virtual bool IsStandardInternalVertex<T>(T topology, int vertexIndex) where T: IWeshTopology
        {
            TopologyVertex vertex = topology.GetVertex(vertexIndex);
            return TopologyExtensions.IsInteriorVertex(vertex, topology);
        }
    }
}
