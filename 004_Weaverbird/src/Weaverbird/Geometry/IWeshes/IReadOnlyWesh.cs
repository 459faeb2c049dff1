/*
 * Read-only wesh contract that joins vertices, faces and geometry behaviour, with optional
 * normals, face normals, coordinates and colours reported by Has flags. IsClosed is nullable,
 * while SetOrComputeIsClosed takes a nullable value and returns a plain bool.
 */
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;

namespace Weaverbird.Geometry.IWeshes
{
    public interface IReadOnlyWesh<T> : IReadOnlyVertex3fAggregate<T>, IReadOnlyFacesAggregate, IGeometry
        where T : struct, Weaverbird.Numbers.ICalculable<T>, IPrecisionEquatable<T>
    {
        bool SetOrComputeIsClosed(bool? isClosed);
        bool InstanceHasImplementation { get;}
        IVertex3fAggregate<Wb3fPoint> Normals { get; }
        bool HasNormals { get;}
        IVertex3fAggregate<Wb3fPoint> FaceNormals { get;}
        bool HasFaceNormals { get;}
        bool HasCoordinates { get;}
        bool HasColors { get;}
        bool? IsClosed { get;}
        /// <summary>The actual array of vertexes, for fast storage purposes.</summary>
        /// <returns>The arrray</returns>
        T[] UncoverPrivateVertexArray();
    }
}
