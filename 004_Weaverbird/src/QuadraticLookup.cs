/*
 * Supplies 3/(n(n+2)) for each integer n through one shared instance. Values are precomputed up to
 * SuggestedLookUpSize and computed directly beyond it.
 */
using Weaverbird.Numbers;

internal sealed class QuadraticLookup : INumberProvider
{
	private float[] lookup;

	private static readonly QuadraticLookup instance = new QuadraticLookup();

	public override int Count => -1;

	public static QuadraticLookup Instance => instance;

	public override float this[int index] => (index >= INumberProvider.SuggestedLookUpSize) ? Compute(index) : lookup[index];

	private QuadraticLookup()
	{
		lookup = new float[INumberProvider.SuggestedLookUpSize];
		lookup[0] = 1f;
		for (int i = 1; i < INumberProvider.SuggestedLookUpSize; i++)
		{
			lookup[i] = Compute(i);
		}
	}

	private float Compute(int index)
	{
		// n = 1 gives 1, n = 2 gives 0.375 and n = 4 gives 0.125. Index 0 would divide by zero, so
		// the constructor sets it to 1 instead.
		return 3f / (index * (index + 2f));
	}
}
