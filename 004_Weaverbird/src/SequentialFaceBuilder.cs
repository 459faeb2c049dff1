/*
 * Gives each topology face its own run of fresh vertex indices: faces with 3 and 4 edge revisions
 * become {0,1,2} and {3,4,5,6}. Faces are written at Progress + i, one per topology face, which is
 * what StorageSize reserves.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

sealed class SequentialFaceBuilder<T, U, V> : FaceTaskBase<T, U, V> where T : IFacesAggregate where U : struct, ICalculable<U>, IPrecisionEquatable<U> where V : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    public SequentialFaceBuilder(V topology) : base(topology)
    {

    }

    public override int StorageSize
    {
        get
        {
            return topology.FaceCount;
        }
    }

    public override void ActOntoInternal(ThreadPolice threadPolice)
    {
        int faceCount = this.topology.FaceCount;
        int vertexIndex = 0;
        for (int i = 0; i < faceCount; i++)
        {
            TopologyFace face = this.topology.GetFace(i);
            int count = face.EdgeRevLength;
            WeshFace face2 = new WeshFace(count);
            for (int j = 0; j < count; j++)
            {
                face2.Add(vertexIndex + j);
            }
            this.output.SetFace(this.Progress + i, face2);
            // Advancing by the face's size keeps the runs from overlapping.
            vertexIndex += count;
        }

    }
}
