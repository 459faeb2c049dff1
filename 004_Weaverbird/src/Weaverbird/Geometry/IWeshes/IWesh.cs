/*
 * Mutable wesh that adds face and vertex writes, settable normal flags, sub-weshes for colours and
 * 2D coordinates, appending of other weshes, compacting, and committing a whole vertex array.
 */
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using System.Collections;

namespace Weaverbird.Geometry.IWeshes
{
    public interface IWesh<T> : IReadOnlyWesh<T>, IFacesAggregate, IVertex3fAggregate<T>
        where T : struct, Weaverbird.Numbers.ICalculable<T>, IPrecisionEquatable<T>
    {
        IWesh<Numbers.WbDeepRgbColor> ColorsWesh { get;}
        IWesh<Wb2fPoint> CoordinatesWesh { get;}
        bool HasNormals { get;set;}
        bool HasFaceNormals { get;set;}
        void Append(IEnumerable<IReadOnlyWesh<Wb3fPoint>> weshes);
        /// <summary>
        /// Pairs with UncoverPrivateVertexArray on the read-only side: a caller can take the array,
        /// edit it, and pass the final array back here.
        /// </summary>
        void CommitPrivateVertexArray(T[] finalVertices);
        void Compact();
    }
}
