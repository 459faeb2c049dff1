/*
 * Supplies the value 1/(√3·cos(π/n)) for each integer index n through one shared instance. Values
 * are precomputed up to INumberProvider.SuggestedLookUpSize and computed on demand beyond that.
 */
using System;
using Weaverbird.Numbers;

internal sealed class CosineLookup : INumberProvider
{
	private const double SqrtThree = 1.7320507764816284;

	private float[] lookup;

	private static readonly CosineLookup instance = new CosineLookup();

	public override int Count => -1;

	public static CosineLookup Instance => instance;

	public override float this[int index] => (index >= INumberProvider.SuggestedLookUpSize) ? Compute(index) : lookup[index];

	private CosineLookup()
	{
		lookup = new float[INumberProvider.SuggestedLookUpSize];
		// Slot 0 is set by hand because Compute(0) would divide π by zero.
		lookup[0] = 1f;
		for (int i = 1; i < INumberProvider.SuggestedLookUpSize; i++)
		{
			lookup[i] = Compute(i);
		}
	}

	private float Compute(int index)
	{
		// For n = 3, cos(π/3) = 0.5, which gives 1/(1.732·0.5) ≈ 1.155.
		return (float)(1.0 / (1.7320507764816284 * Math.Cos(Math.PI / (double)index)));
	}
}
