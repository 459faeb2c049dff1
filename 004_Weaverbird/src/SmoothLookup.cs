/*
 * Maps each integer n to (5/8 − (3 + 2cos(2π/n))²/64)/n through one shared instance. Values are
 * precomputed up to SuggestedLookUpSize and computed beyond it, and slot 0 holds positive
 * infinity.
 */
using System;
using Weaverbird.Numbers;

internal sealed class SmoothLookup : INumberProvider
{
	private const float OneSixtyFourth = 0.015625f;

	private const float FiveEighths = 0.625f;

	private float[] lookup;

	private static readonly SmoothLookup instance = new SmoothLookup();

	public override int Count => -1;

	public static SmoothLookup Instance => instance;

	public override float this[int index] => (index >= INumberProvider.SuggestedLookUpSize) ? Compute(index) : lookup[index];

	private SmoothLookup()
	{
		lookup = new float[INumberProvider.SuggestedLookUpSize];
		lookup[0] = float.PositiveInfinity;
		for (int i = 1; i < INumberProvider.SuggestedLookUpSize; i++)
		{
			lookup[i] = Compute(i);
		}
	}

	private float Compute(int index)
	{
		float value = (float)(3.0 + 2.0 * Math.Cos(6.283185307179586 / (double)index));
		// For n = 3 the inner value is 2, so the result is (0.625 − 0.0625)/3 = 0.1875. For n = 6
		// the result is (0.625 − 0.25)/6 = 0.0625.
		return 1f / (float)index * (0.625f - value * value * 0.015625f);
	}
}
