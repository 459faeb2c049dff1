/*
 * Factory contract that creates wrapper weshes over a concrete type V with vertices of T, and
 * reports which face kinds it supports and whether it supports random access.
 */
using Weaverbird.Geometry.IPoints;
using Weaverbird.Geometry.IWeshes;
using Weaverbird.Storage;

namespace Weaverbird.AbstractSupport
{
    #region IWeshFactory
    public interface IWeshFactory<V,T>
        where T : struct, Numbers.ICalculable<T>, Geometry.IPrecisionEquatable<T>
    {
        /// <summary>
        /// vLength and fLength size the vertex and face storage; isWelded and hasColors are
        /// nullable, which matches the bool? IsWelded on read-only vertex aggregates.
        /// </summary>
        IWrapperWesh<V, T> Construct(int vLength, int fLength, bool hasExtras, bool isClosed,
            bool? isWelded, bool? hasColors);
        WeshFacesNgons FacesSupport
        {
            get;
        }
        bool SupportsRandomAccess
        {
            get;
        }
    }
    #endregion IWeshFactory
}
