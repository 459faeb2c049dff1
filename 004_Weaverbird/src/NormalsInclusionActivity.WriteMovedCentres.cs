using Weaverbird.Geometry;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Logic;
using Weaverbird.Numbers;

internal partial class NormalsInclusionActivity<TAggregate, TPoint, TWesh, TTopology>
{
    /// <summary>
    /// Writes, for each admitted face, its centre moved along the face normal by the provider's
    /// number for that face; the points are packed one after another.
    /// </summary>
    private void WriteMovedCentres(InclusionPredicate<int> predicate)
    {
        int position = Progress;
        for (int i = 0; i < wesh.FaceLength; i++)
        {
            if (!predicate.IsIn(i))
            {
                continue;
            }
            Wb3fPoint centre = (Wb3fPoint)(object)wesh.FaceAt(i).GetVertexAvarage<TPoint>(wesh);
            centre.Add(normals.FaceNormalAt(i), numberProvider[i]);
            output.SetVertex(position++, (TPoint)(object)centre);
        }
    }
}
