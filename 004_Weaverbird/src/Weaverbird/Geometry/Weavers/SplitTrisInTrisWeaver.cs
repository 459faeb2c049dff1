using Weaverbird.Geometry.IWeshes;
using Weaverbird.Threading;

namespace Weaverbird.Geometry.Weavers
{
    /// <summary>
    /// Splits every triangle into levels * levels triangles on its own grid of points, so the
    /// output is not welded. It reads only the faces of the mesh and needs no topology.
    /// </summary>
    internal sealed class SplitTrisInTrisWeaver : IAbstractIndependentWeaver
    {
        private int levels;

        public SplitTrisInTrisWeaver(int levels)
        {
            this.levels = levels;
        }

        public override bool NeedsTopology
        {
            get { return false; }
        }

        public override bool MustHaveTopologyWelded
        {
            get { return false; }
        }

        public override WeshFacesNgons NgonOutput
        {
            get { return WeshFacesNgons.TrisAndQuads; }
        }

        public override bool? OutputIsWelded
        {
            get { return false; }
        }

        public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
        {
            return context.Wesh.IsClosed;
        }

        protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        {
            return new IParallelTask<T, U>[] { new FaceSubdivisionTask<T, U, V, W>(context.Topology, context.Wesh, this.levels) };
        }

        protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        {
            return new TriangleGridWesh<T, U, V, W>(context.Wesh, this.levels);
        }
    }
}
