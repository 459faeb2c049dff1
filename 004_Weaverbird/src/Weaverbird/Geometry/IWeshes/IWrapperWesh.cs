using Weaverbird.AbstractSupport;
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.Geometry.IWeshes
{
    /// <summary>
    /// A Wrapper for using a native type
    /// </summary>
    public interface IWrapperWesh<TConcrete, U> : IWesh<U>, IVertex3fAggregate<U>, Weaverbird.Geometry.IWrapper<TConcrete>
        where U : struct, Weaverbird.Numbers.ICalculable<U>, IPrecisionEquatable<U>
    {
        /// <returns>A constructor that produces values of TConcrete typoe, used for representing wesher content</returns>
        IWeshFactory<TConcrete, Weaverbird.Geometry.IPoints.Wb3fPoint> GetConstructor();
        /// <returns>An instance of a wesh object that is meant to be stored into documents, thus that has
        /// storeability in documents</returns>
        IWrapperWesh<TConcrete, Weaverbird.Geometry.IPoints.Wb3fPoint> PrepareForDocument();
    }
}
