// Stand-in for the CAD host's geometry library (assembly RhinoCommon): the base of every document
// geometry, and Brep as a type only. Not the host's code; written from the calls.
using System;

namespace Rhino.Geometry
{
    public abstract class GeometryBase : IDisposable
    {
        public abstract bool IsValid { get; }

        /// <summary>
        /// The host frees unmanaged memory here; this stand-in holds managed data only, so there is
        /// nothing to free.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Only named by the callers; it carries no geometry here, so it is never valid.
    /// </summary>
    public class Brep : GeometryBase
    {
        public override bool IsValid
        {
            get { return false; }
        }
    }
}
