using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

/// <summary>
/// The positions' part of the wrapper: the mesh is read as a wesh of float points.
/// </summary>
internal sealed partial class OnMeshWesh : IReadOnlyWesh<Wb3fPoint>
{
}
