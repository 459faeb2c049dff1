/*
 * Includes integers strictly above the stored threshold. The isInAbove constructor lowers it by
 * one so the given value itself is included: a limit of 4 admits 4 but not 3.
 */
using Weaverbird.Logic;

internal class ThresholdPredicate : InclusionPredicate<int>
{
	private int threshold;

	public ThresholdPredicate(int threshold)
	{
		this.threshold = threshold;
	}

	public ThresholdPredicate(int threshold, bool isInAbove)
		: this(isInAbove ? (threshold - 1) : threshold)
	{
	}

	public override bool IsIn(int x)
	{
		return x > threshold;
	}

	public override bool IsOut(int x)
	{
		return x <= threshold;
	}
}
