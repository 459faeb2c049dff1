/*
 * Flag bits for face shape: Degenerate is zero, and Disc and Holes can combine.
 */
using System;

namespace Weaverbird.Geometry.IWeshes
{
    [Flags]
    public enum WeshFaceType : byte
    {
        Degenerate = 0,
        Disc = 1,
        Holes = 2
    }
}
