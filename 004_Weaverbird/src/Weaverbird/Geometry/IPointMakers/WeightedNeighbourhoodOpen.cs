/*
 * Adapts the neighbourhood smoothing pass to open meshes: boundary vertices that the crease
 * definer does not mark as creases keep the topology's current position, and every other vertex
 * takes the same weighted update as in the closed case. The thin blend with the originals in
 * ApplyPost still applies to every vertex, held ones included.
 */
namespace Weaverbird.Geometry.IPointMakers
{
    using Weaverbird.Geometry.IPoints;
    using Weaverbird.Geometry.IWeshes.Topology;
    using Weaverbird.Numbers;
    using Weaverbird.Threading;

    internal class WeightedNeighbourhoodOpen<T, U, V> : WeightedNeighbourhoodClosed<T, U, V> where T: IVertex3fAggregate<U> where U: struct, ICalculable<U>, IPrecisionEquatable<U> where V: IWeshTopology, IReadOnlyVertex3fAggregate<U>
    {
        private ICreaseDefiner _smoothNakedEdges;

        public WeightedNeighbourhoodOpen(V topology, ReciprocalTable lookup, ICreaseDefiner smoothNakedEdges, U[] posns, float alpha, float beta, float strength, float thin) : base(topology, lookup, posns, alpha, beta, strength, thin)
        {
            this._smoothNakedEdges = smoothNakedEdges;
        }

        public override void ActOntoInternal(ThreadPolice threadPolice)
        {
            U[] sources = null;
            U[] targets = null;
            this.ApplyAlpha(out sources, out targets);
            for (int i = 0; i < ((IWeshTopology) this.topology).VertexLength; i++)
            {
                TopologyVertex vertex = this.topology.GetVertex(i);
                // A vertex is held only when both tests fail, meaning it is on the boundary and is
                // not a crease vertex.
                if (!this._smoothNakedEdges.IsCreaseVertex<V>(this.topology, i) && !TopologyExtensions.IsInteriorVertex(vertex, this.topology))
                {
                    this.FixedRecipes(i, targets);
                }
                else
                {
                    this.ClosedReceipt(vertex, i, sources, targets);
                }
            }
            this.ApplyPost(targets);
        }

        private void FixedRecipes(int index, U[] targets)
        {
            // Overwrites the target with the topology's current position, discarding whatever
            // ApplyAlpha put there.
            targets[index] = this.topology.VertexAt(index);
        }

        public override int StorageSize
        {
            get
            {
                return ((IWeshTopology) this.topology).VertexLength;
            }
        }
    }
}
