using System;
using System.Collections.Generic;
using Weaverbird.Geometry.IPointMakers;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Geometry.Topologists;
using Weaverbird.Threading;

namespace Weaverbird.Geometry.Weavers
{
    /// <summary>
    /// HC Laplacian smoothing: a Laplacian step pushed back by the volume-saving vector. The
    /// callers pass, in order, the share of the original mesh, the orientation of the push-back,
    /// its activation and the final thinning with the original mesh.
    /// </summary>
    internal sealed class LaplacianHCWeaver : IAbstractIndependentWeaver
    {
        private float alpha;
        private float beta;
        private float strength;
        private float thin;

        /// <summary>
        /// The positions before the first level, one array per point type, kept across levels.
        /// </summary>
        private Dictionary<Type, object> originals = new Dictionary<Type, object>();

        public LaplacianHCWeaver(float alpha, float beta, float strength, float thin)
        {
            this.alpha = alpha;
            this.beta = beta;
            this.strength = strength;
            this.thin = thin;
        }

        public override bool MustHaveTopologyWelded
        {
            get { return true; }
        }

        public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
        {
            return context.Topology.IsClosed;
        }

        protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        {
            W topology = context.Topology;
            object stored;
            if (!this.originals.TryGetValue(typeof(U), out stored))
            {
                U[] points = new U[((IWeshTopology)topology).VertexLength];
                for (int i = 0; i < points.Length; i++)
                {
                    points[i] = topology.VertexAt(i);
                }
                stored = points;
                this.originals.Add(typeof(U), stored);
            }
            U[] originalPoints = (U[])stored;
            if (topology.IsClosed.Value)
            {
                return new IParallelTask<T, U>[] { new WeightedNeighbourhoodClosed<T, U, W>(topology, ReciprocalTable.Instance, originalPoints, this.alpha, this.beta, this.strength, this.thin) };
            }
            return new IParallelTask<T, U>[] { new WeightedNeighbourhoodOpen<T, U, W>(topology, ReciprocalTable.Instance, context.CreaseDefiner, originalPoints, this.alpha, this.beta, this.strength, this.thin) };
        }

        protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        {
            return new CopyTopologist<T, U, W>(context.Topology);
        }
    }
}
