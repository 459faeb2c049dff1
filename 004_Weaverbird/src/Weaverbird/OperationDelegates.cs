/*
 * Signatures for mesh operations that read a wesh and return a T: movement methods take an inset
 * type and spacing methods an offset type, both with distancing settings, while subdivision
 * methods take only general settings.
 */
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace Weaverbird
{
    public delegate T MovementMethod<T>(IReadOnlyWesh<Wb3fPoint> wesh, EInsetType insetType, DistancingOperationSettings<T> settings);

    public delegate T SpacingMethod<T>(IReadOnlyWesh<Wb3fPoint> wesh, EOffsetType offsetType, DistancingOperationSettings<T> settings);

    public delegate T SubdMethod<T>(IReadOnlyWesh<Wb3fPoint> wesh, OperationSettings<T> settings);
}
