using System;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Threading;

namespace Weaverbird.Geometry.Weavers
{
    /// <summary>
    /// Catmull-Clark subdivision: every n-gon becomes n quads. The output holds the face points,
    /// then the edge points, then the moved vertices, which is the layout FaceStorageActivity reads.
    /// </summary>
    internal sealed class CatmullClarkWeaver : IAbstractIndependentWeaver
    {
        public override bool MustHaveTopologyWelded
        {
            get { return true; }
        }

        public override WeshFacesNgons NgonOutput
        {
            get { return WeshFacesNgons.TrisAndQuads; }
        }

        public override bool? OutputIsClosed<T, U, V>(WeshContext<T, U, V> context)
        {
            return context.Topology.IsClosed;
        }

        protected override IParallelTask<T, U>[] GetTasks<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        {
            W topology = context.Topology;
            // Face points and edge midpoints are read by the edge and vertex rules, so they are
            // computed once before the tasks run.
            PointArray<U> facePoints = SubdivisionOperations.RunSingleTask<PointArray<U>, U>(new InclusionFilteredOperation<PointArray<U>, U, IReadOnlyWesh<U>, W>(topology), new Func<int, PointArray<U>>(PointArray<U>.CreateNew), threadPolice);
            PointArray<U> edgeMidpoints = SubdivisionOperations.RunSingleTask<PointArray<U>, U>(new PointCopyTask<PointArray<U>, U, W>(topology), new Func<int, PointArray<U>>(PointArray<U>.CreateNew), threadPolice);
            // A closed mesh has no naked vertex, so every vertex takes the smooth rule.
            ICreaseDefiner creaseDefiner = topology.IsClosed.Value ? NoCreaseDefiner.Shared : context.CreaseDefiner;
            return new IParallelTask<T, U>[]
            {
                new InclusionFilteredOperation<T, U, V, W>(topology),
                new BoundaryVertexOperation<T, U, W>(topology, edgeMidpoints, facePoints),
                new CreaseSmoothingActivity<T, U, W>(topology, edgeMidpoints, facePoints, null, creaseDefiner)
            };
        }

        protected override IParallelTask<T, U> GetTopologyTask<T, U, V, W>(WeshContext<U, V, W> context, ThreadPolice threadPolice)
        {
            return new FaceStorageActivity<T, U, W>(context.Topology);
        }
    }
}
