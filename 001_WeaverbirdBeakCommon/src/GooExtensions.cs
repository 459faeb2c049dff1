using Grasshopper.Kernel.Types;
using System.Collections.Generic;

internal static class GooExtensions
{
    public static IEnumerable<IGH_Goo> ToGooSequence(this IGH_Goo singleGoo)
    {
        // Null input gives a null sequence, not an empty one.
        if (singleGoo == null) return null;
        return new IGH_Goo[] { singleGoo };
    }
}
