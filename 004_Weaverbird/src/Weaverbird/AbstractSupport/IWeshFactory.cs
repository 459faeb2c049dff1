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
        /// The null isClosed and isWelded values mean unknown, to be settled later.
        /// </summary>
        IWrapperWesh<V, T> Construct(int faces, int vertices, bool hasCoords, bool hasColors,
            bool? isClosed, bool? isWelded);
        /// <summary>
        /// This tells which face kinds the walls this factory builds can hold.
        /// </summary>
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
