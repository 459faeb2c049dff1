using Rhino.Geometry;
using Weaverbird;
using Weaverbird.CommonSupport;
using WeaverbirdBeakCommon;

namespace WeaverbirdBeakCommon.Smoothing
{
    /// <summary>
    /// Defines a base class for smoothing components
    /// </summary>
    public abstract class ISmoothBase : ISubDBaseComponent
    {
        #region Constructors

        /// <summary>
        /// Ctor calling the base class with appopropriate params
        /// </summary>
        public ISmoothBase(string sName, string sAbbreviation, string sDescription)
            : base(sName, sAbbreviation, sDescription, "Smoothen")
        { }
        #endregion
    }
}
