/*
 * Provides a list of PointHandle objects with no members beyond those of List.
 */
using System.Collections.Generic;

internal class PointHandleList : List<PointHandle>
{
    public PointHandleList()
    {
    }
}
