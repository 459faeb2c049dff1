/*
 * Combinable flags for topology validity, boundary presence and non-manifold edges.
 */
using System;

[Flags]
internal enum TopologyTraits : int
{
    None = 0,
    Valid = 1,
    HasBoundary = 2,
    HasNonManifold = 4,
    Irregular = 3,
    Basic = 1
}
