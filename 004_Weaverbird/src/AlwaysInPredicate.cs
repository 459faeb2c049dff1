/*
 * Inclusion predicate that admits every value of T; one shared instance per closed type T,
 * reachable only through Instance.
 */
using Weaverbird.Logic;

internal sealed class AlwaysInPredicate<T> : InclusionPredicate<T>
{
	private AlwaysInPredicate()
	{
	}

	public static AlwaysInPredicate<T> Instance
	{
		get
		{
			return AlwaysInPredicate<T>.instance;
		}
	}

	public override bool IsIn(T x)
	{
		return true;
	}

	public override bool IsOut(T x)
	{
		return false;
	}

	private static AlwaysInPredicate<T> instance = new AlwaysInPredicate<T>();
}
