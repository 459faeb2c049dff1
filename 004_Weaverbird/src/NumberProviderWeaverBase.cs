/*
 * Abstract weaver base that requires subclasses to expose a number provider that can be both read
 * and set.
 */
using Weaverbird.Geometry.Weavers;
using Weaverbird.Numbers;

internal abstract class NumberProviderWeaverBase : IAbstractIndependentWeaver
{
    public abstract INumberProvider NumberProvider
    {
        get;
        set;
    }

    protected NumberProviderWeaverBase()
    {
    }
}
