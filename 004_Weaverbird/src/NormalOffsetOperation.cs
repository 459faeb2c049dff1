/*
 * Moves each topology vertex outward along its normals using one of three methods chosen by offset
 * type. The new point is written to every mesh vertex index of that topology vertex at Progress
 * plus that index, and the output size follows the source wesh's vertex count. DistanceOnDiagonals
 * and PlanesIntersections reuse PlaneIntersectionOffset. Both require the topology to be a
 * WeshTopology at run time, or the cast through object throws.
 */
using System;
using Weaverbird;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Offsets the vertices of a solid by the provided distances, using the selected offset type
/// </summary>
internal class NormalOffsetOperation<T, U> : VertexTaskBase<T, Wb3fPoint, U> where T : IVertex3fAggregate<Wb3fPoint>
    where U : IWeshTopology, IReadOnlyVertex3fAggregate<Wb3fPoint>
{
    readonly INumberProvider _distances;
    readonly EOffsetType _offsetType;
    readonly INormalsArray _normals;
    readonly IReadOnlyWesh<Wb3fPoint> _posWesh;

    public NormalOffsetOperation(IReadOnlyWesh<Wb3fPoint> posWesh,U gasFunction, INormalsArray normals, EOffsetType offsetType,INumberProvider distances):base(gasFunction)
    {
        _posWesh = posWesh;
        _normals = normals;
        _distances = distances;
        _offsetType = offsetType;
    }

    public override int StorageSize
    {
        get { return _posWesh.VertexLength; }
    }

    public override void ActOntoInternal(ThreadPolice police)
    {
        switch (_offsetType)
        {
            case EOffsetType.DistanceOnDiagonals:
                OperationVertFaceAlgorithm();
                break;
            case EOffsetType.HypotenuseAverage:
                OperationHypotenusemthdAlgorithm(_posWesh);
                break;
            case EOffsetType.PlanesIntersections:
                OperationPlaneIntersectMthdAlgorithm();
                break;
            default:
                // An offset type outside the three handled values fails here, before any output is
                // written.
                throw new InvalidOperationException("EOffsetType is undefined.");
        }
    }

    void OperationVertFaceAlgorithm()
    {

        for (int i = 0; i < ((IWeshTopology)topology).VertexLength; i++)
        {
            Wb3fPoint thisVertexLocation = topology.VertexAt(i);
            TopologyVertex adjacentFace = topology.GetVertex(i);

            // The offset vector is the unit average of the listed vertex normals times the mean of
            // their distances.
            Wb3fPoint theTotalv = PlaneIntersectionOffset.AverageWeightedNormal((WeshTopology)(object)topology, adjacentFace,_normals,_distances);


            for (int j = 0; j < adjacentFace.VertexCount; j++)
                output.SetVertex(Progress + adjacentFace.GetVertexIndexAt<U>(j, topology),
                    thisVertexLocation + theTotalv);
        }
    }
    void OperationHypotenusemthdAlgorithm(IReadOnlyWesh<Wb3fPoint> firstMesh)
    {
        // First pass: for each mesh vertex, sums the dot products between its vertex normal and
        // the normals of the faces it belongs to, and counts those faces.
        float[] MeshFaceStorageOfDotProducts = new float[firstMesh.VertexLength];
        int[] MeshFaceCountOfDotProducts = new int[firstMesh.VertexLength];

        for (int i = 0; i < firstMesh.FaceLength; i++)
        {
            WeshFace cf = firstMesh.FaceAt(i);

            for (int j = 0; j < cf.EdgesVerticesCount; j++)
            {
                int curVert = cf[j];

                MeshFaceStorageOfDotProducts[curVert] += Wb3fPoint.DotProduct(_normals.VertexNormalAt(curVert), _normals.FaceNormalAt(i));
                MeshFaceCountOfDotProducts[curVert]++;
            }
        }

        for (int i = 0; i < ((IWeshTopology)topology).VertexLength; i++)
        {
            Wb3fPoint vertex = topology.VertexAt(i);
            TopologyVertex adjacencies = topology.GetVertex(i);
            Wb3fPoint thirdVector = new Wb3fPoint();
            int l = 0;
            float magnitudeOfThe = 0;
            for (; l < adjacencies.VertexCount;)
            {
                int curVertex = adjacencies.GetVertexIndexAt<U>(l++, topology);
                magnitudeOfThe += _distances[curVertex];
                thirdVector.Add(_normals.VertexNormalAt(curVertex));
            }

            // Divides only for two or more indices; with one, the sum already equals that single
            // distance.
            if (l > 1)
                magnitudeOfThe /= l;

            thirdVector.Unitize();
            // The offset length is the mean distance divided by the mean dot product, so vertices
            // where faces bend sharply move further.
            int dotIndex = adjacencies.GetVertexIndex<U>(topology);
            // For example, mean distance 1 with two faces whose dots are 0.5 each gives count 2
            // over sum 1, a length of 2. Only the one index from GetVertexIndex supplies the dot
            // data.
            thirdVector.Multiply(magnitudeOfThe * MeshFaceCountOfDotProducts[dotIndex] / MeshFaceStorageOfDotProducts[dotIndex]);

            for (l = 0; l < adjacencies.VertexCount;)
                output.SetVertex(Progress + adjacencies.GetVertexIndexAt<U>(l++, topology),
                    vertex + thirdVector);

        }

    }
    void OperationPlaneIntersectMthdAlgorithm()
    {
        // Output and Progress are passed so the helper writes at the same offset as the other two
        // methods.
        PlaneIntersectionOffset.ApplyPlaneIntersectionOffset((WeshTopology)(object)topology, _distances, _normals, output, Progress);
    }
}
