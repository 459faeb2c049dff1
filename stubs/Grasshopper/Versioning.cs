// Stand-in for the visual-programming host (assembly Grasshopper): the host's version, taken from this
// stand-in assembly. Not the host's code; written from the calls.
namespace Grasshopper
{
    public struct GH_Version
    {
        public int major;
        public int minor;
        public int revision;
    }

    public static class Versioning
    {
        public static GH_Version Version
        {
            get
            {
                var v = typeof(Versioning).Assembly.GetName().Version;
                return new GH_Version { major = v.Major, minor = v.Minor, revision = v.Build };
            }
        }

        public static string VersionString
        {
            get
            {
                var v = Version;
                return v.major + "." + v.minor + "." + v.revision;
            }
        }
    }
}
