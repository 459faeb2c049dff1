/// <summary>
/// Mixes two values with their own Multiply and Add. firstBlend scales first by weight and second
/// by 1 − weight, then adds them. secondBlend uses the swapped factors.
/// </summary>
class BlendInterpolator : Interpolator
{
    // Methods
    public BlendInterpolator()
    {
    }

    public override void Interpolate<T>(T first, T second, float weight, out T firstBlend, out T secondBlend)
    {
        float complement = 1f - weight;
        T local1 = first;
        local1.Multiply(weight);
        T local2 = second;
        local2.Multiply(complement);
        local1.Add(local2);
        firstBlend = local1;

        first.Multiply(complement);
        second.Multiply(weight);
        first.Add(second);
        secondBlend = first;
    }
}
