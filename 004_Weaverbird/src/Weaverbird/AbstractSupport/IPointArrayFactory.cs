/*
 * Factory contract for point arrays: Construct starts one from an initial capacity, and Wrap
 * builds one around an existing list of Utype.
 */
using System.Collections.Generic;
using Weaverbird.Geometry.IPoints;

namespace Weaverbird.AbstractSupport
{
    public interface IPointArrayFactory<Ctype,Utype>
    {
        IPointArray<Ctype, Utype> Construct(int initialCapacity);
        IPointArray<Ctype, Utype> Wrap(IList<Utype> list);
    }
}
