/*
 * Treats an integer index as included when the number provider's value at that index is nonzero
 * per NumberUtil, and as excluded when NumberUtil counts it as zero.
 */
using Weaverbird.Logic;
using Weaverbird.Numbers;

internal sealed class ProviderInclusionPredicate : InclusionPredicate<int>
{
	private INumberProvider numberProvider;

	public ProviderInclusionPredicate(INumberProvider numberProvider)
	{
		this.numberProvider = numberProvider;
	}

	public override bool IsIn(int x)
	{
		return NumberUtil.NonZero(numberProvider[x]);
	}

	public override bool IsOut(int x)
	{
		return NumberUtil.Zero(numberProvider[x]);
	}
}
