// Stand-in for the CAD host's interop layer (assembly RhinoCommon): conversion to the older SDK's
// types. Not the host's code; written from the call.
using System;
using Rhino.Geometry;

namespace Rhino.Runtime
{
    public static class Interop
    {
        /// <summary>
        /// The older SDK is not part of this host, so there is no object to convert to.
        /// </summary>
        public static object ToOnBrep(Brep source)
        {
            throw new NotSupportedException("This host has no older SDK to convert a Brep into.");
        }
    }
}
