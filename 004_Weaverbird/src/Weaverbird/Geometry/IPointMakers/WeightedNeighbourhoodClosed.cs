/*
 * Runs one smoothing pass over every vertex of a topology. ApplyAlpha supplies sources and
 * targets, and ClosedReceipt subtracts from each target a strength-scaled mix of the vertex's own
 * source value and its neighbours' values. ApplyPost then blends each result with the original
 * position by the thin factor and writes it to the output. The weights come from beta and a
 * per-valence lookup table, and they and their complements are fixed at construction.
 */
namespace Weaverbird.Geometry.IPointMakers
{
    using System;
    using Weaverbird.Geometry.IPoints;
    using Weaverbird.Geometry.IWeshes.Topology;
    using Weaverbird.Numbers;
    using Weaverbird.Threading;

    internal partial class WeightedNeighbourhoodClosed<T, U, V> : VertexTaskBase<T, U, V> where T: IVertex3fAggregate<U> where U: struct, IPrecisionEquatable<U>, ICalculable<U> where V: IWeshTopology, IReadOnlyVertex3fAggregate<U>
    {
        private float _alpha;
        private float _beta;
        protected ReciprocalTable _lookup;
        /// <summary>
        /// The complements 1 - alpha, 1 - beta and 1 - thin are computed once in the constructor so
        /// the per-vertex loops do not recompute them.
        /// </summary>
        private float _oneLessAlpha;
        private float _oneLessBeta;
        private float _oneLessThin;
        /// <summary>
        /// Holds positions before smoothing, indexed like the vertices; ApplyPost blends against
        /// them.
        /// </summary>
        protected U[] _originals;
        private float _strength;
        private float _thin;

        public WeightedNeighbourhoodClosed(V topology, ReciprocalTable lookup, U[] originals, float alpha, float beta, float strength, float thin) : base(topology)
        {
            this._lookup = lookup;
            this._originals = originals;
            this._alpha = alpha;
            this._oneLessAlpha = 1f - this._alpha;
            this._beta = beta;
            this._oneLessBeta = 1f - this._beta;
            this._strength = strength;
            this._thin = thin;
            this._oneLessThin = 1f - thin;
        }

        public override void ActOntoInternal(ThreadPolice threadPolice)
        {
            U[] sources = null;
            U[] targets = null;
            this.ApplyAlpha(out sources, out targets);
            for (int i = 0; i < ((IWeshTopology) this.topology).VertexLength; i++)
            {
                this.ClosedReceipt(this.topology.GetVertex(i), i, sources, targets);
            }
            this.ApplyPost(targets);
        }

        protected void ApplyPost(U[] targets)
        {
            // Writes to slot Progress + i, so output slots are offset by the task's progress,
            // while targets and originals are read from index 0.
            for (int i = 0; i < targets.Length; i++)
            {
                this.output.SetVertex(this.Progress + i, NumberUtil.Plus(targets[i], this._thin, this._originals[i], this._oneLessThin));
            }
        }

        /// <summary>
        /// Only copies of the struct values are scaled, so sources never change and only
        /// targets[index] does. The total subtracted is strength · (beta · own + (1 - beta) ·
        /// lookup[valence] · Σ neighbours). Example: beta 0.5 and a table entry of 0.25 for valence
        /// 4 give weight 0.125.
        /// </summary>
        protected void ClosedReceipt(TopologyVertex vertex, int index, U[] sources, U[] targets)
        {
            int valence = vertex.EdgeCount;
            float weight = this._oneLessBeta * this._lookup[valence];
            U own = sources[index];
            own.Multiply(this._beta);
            for (int i = 0; i < valence; i++)
            {
                U neighbour = sources[vertex.GetEdgeAt(i, this.topology).GetOppositeVertex(index)];
                neighbour.Multiply(weight);
                // The own term is added once, together with the first neighbour, so a vertex with
                // no edges gets nothing subtracted.
                if (i == 0)
                {
                    neighbour.Add(own);
                }
                neighbour.Multiply(this._strength);
                targets[index].Subtract(neighbour);
            }
        }

        public override int StorageSize
        {
            // One storage slot per topology vertex.
            get
            {
                return ((IWeshTopology) this.topology).VertexLength;
            }
        }
    }
}
