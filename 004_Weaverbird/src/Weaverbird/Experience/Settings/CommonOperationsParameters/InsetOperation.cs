using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.Experience.Settings.CommonOperationsParameters
{
    /// <summary>
    /// Runs the weaver of an inset strategy over a mesh, once, into the factory of the settings.
    /// </summary>
    internal static class InsetOperation
    {
        public static T Distance<T>(IReadOnlyWesh<Wb3fPoint> meshIn, InsetStrategy strategy, DistancingOperationSettings<T> settings)
        {
            return SubdivisionOperations.SubdivideForDocument<T>(meshIn, strategy.CreateWeaver(), settings);
        }
    }
}
