/*
 * Includes an integer exactly when it equals the stored value; IsOut is the exact complement.
 */
using Weaverbird.Logic;

internal class SingleValuePredicate : InclusionPredicate<int>
{
	private int value;

	public SingleValuePredicate(int value)
	{
		this.value = value;
	}

	public override bool IsIn(int x)
	{
		return x == value;
	}

	public override bool IsOut(int x)
	{
		return x != value;
	}
}
