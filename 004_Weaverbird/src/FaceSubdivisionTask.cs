/*
 * Fills an output vertex aggregate with a triangular grid of points for each face. The points are
 * blended from the face's first three corners with barycentric weights. The faces are processed
 * one after another in a single call. Face i writes pointsPerFace consecutive points starting at
 * index i times pointsPerFace. StorageSize gives the total count that must be allocated before the
 * task runs.
 */
using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Geometry.IWeshes.Topology;
using Weaverbird.Numbers;
using Weaverbird.Threading;

/// <summary>
/// Splits every triangle of a mesh into a regular grid of points with the given number of divisions.
/// </summary>
internal class FaceSubdivisionTask<T, U, V, W> : VertexTaskBase<T, U, W>
    where T : IVertex3fAggregate<U>
    where U : struct, IPrecisionEquatable<U>, ICalculable<U>
    where V : IReadOnlyWesh<U>
    where W : IWeshTopology, IReadOnlyVertex3fAggregate<U>
{
    private readonly int divisions;
    private readonly V faces;
    private readonly int pointsPerFace;

    public FaceSubdivisionTask(W topology, V faceSource, int divisionCount) : base(topology)
    {
        divisions = divisionCount;
        faces = faceSource;
        // Rows 0 to divisions hold row+1 points each. For 2 divisions, rows of 1, 2 and 3 points
        // give 6 per face.
        pointsPerFace = NumberUtil.TriangularNumber(divisions + 1);
    }

    public override int StorageSize
    {
        get { return faces.FaceLength * pointsPerFace; }
    }

    public override void ActOntoInternal(ThreadPolice police)
    {
        for (int faceIndex = 0; faceIndex < faces.FaceLength; faceIndex++)
        {
            SubdivideFace(faceIndex);
        }
    }

    private void SubdivideFace(int faceIndex)
    {
        WeshFace face = faces.FaceAt(faceIndex);
        U first = face.VertexAt<U>(0, (IReadOnlyVertex3fAggregate<U>)faces);
        U second = face.VertexAt<U>(1, (IReadOnlyVertex3fAggregate<U>)faces);
        U third = face.VertexAt<U>(2, (IReadOnlyVertex3fAggregate<U>)faces);

        // Each face owns a disjoint block of the output, so its starting index depends only on
        // faceIndex.
        int index = pointsPerFace * faceIndex;
        for (int row = 0; row <= divisions; row++)
        {
            for (int column = 0; column <= row; column++)
            {
                // U is a struct, so these are copies and scaling them leaves the face corners
                // unchanged for the next point.
                U a = first;
                U b = second;
                U c = third;
                // The weights (d-row)/d, (row-column)/d and column/d sum to one. For example, with
                // d=2, row 1 and column 0, they are 1/2, 1/2 and 0, which gives the midpoint of
                // the first and second corners.
                a.Multiply((float)(divisions - row) / (float)divisions);
                b.Multiply((float)(row - column) / (float)divisions);
                c.Multiply((float)column / (float)divisions);
                c.Add(b);
                c.Add(a);
                output.SetVertex(index++, c);
            }
        }
    }
}
