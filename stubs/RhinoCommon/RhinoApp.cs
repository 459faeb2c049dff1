// Stand-in for the CAD host's application object (assembly RhinoCommon): the values the plug-in
// reports about its host and the user's interface language. Not the host's code; written from the
// calls.
using System.Globalization;

namespace Rhino
{
    public static class RhinoApp
    {
        /// <summary>This host is a stand-in, not an installed edition.</summary>
        public static string InstallationType
        {
            get { return "StandIn"; }
        }

        /// <summary>The major version of this stand-in assembly.</summary>
        public static int ExeVersion
        {
            get { return typeof(RhinoApp).Assembly.GetName().Version.Major; }
        }

        /// <summary>The minor version of this stand-in assembly.</summary>
        public static int ExeServiceRelease
        {
            get { return typeof(RhinoApp).Assembly.GetName().Version.Minor; }
        }
    }
}

namespace Rhino.ApplicationSettings
{
    public static class AppearanceSettings
    {
        /// <summary>The locale id of the user's interface culture.</summary>
        public static int LanguageIdentifier
        {
            get { return CultureInfo.CurrentUICulture.LCID; }
        }
    }
}
