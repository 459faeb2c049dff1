using System;

namespace Weaverbird.Experience
{
    /// <summary>
    /// The version of the core, printed as System.Version prints it.
    /// </summary>
    public sealed class WbVersion
    {
        private readonly Version version;

        public WbVersion(Version version)
        {
            this.version = version;
        }

        public override string ToString()
        {
            return version.ToString();
        }

        /// <summary>
        /// The first fieldCount parts, e.g. 3 gives "1.0.0".
        /// </summary>
        public string ToString(int fieldCount)
        {
            return version.ToString(fieldCount);
        }
    }
}
