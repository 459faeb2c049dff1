/*
 * Joins any number of path segments by applying Path.Combine to each in turn, left to right; at
 * least one segment is required.
 */
using System.IO;

namespace GhRegistrator
{
    class PathHelper
    {
        public static string Combine(params string[] paths)
        {
            var acc = paths[0];

            for(var i = 1; i < paths.Length; i++) {
                acc = Path.Combine(acc, paths[i]);
            }

            return acc;
        }
    }
}
