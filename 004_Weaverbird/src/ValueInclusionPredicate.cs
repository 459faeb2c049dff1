/*
 * Accepts every integer except the one given at construction; IsIn and IsOut always return
 * opposite answers.
 */
using Weaverbird.Logic;

internal class ValueInclusionPredicate : InclusionPredicate<int>
{
    private int excludedValue;

    public ValueInclusionPredicate(int excludedValue)
    {
        this.excludedValue = excludedValue;
    }

    public override bool IsIn(int x)
    {
        return x != this.excludedValue;
    }

    public override bool IsOut(int x)
    {
        return x == this.excludedValue;
    }
}
