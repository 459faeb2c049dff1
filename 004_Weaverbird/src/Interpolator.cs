/// <summary>
/// Algorithm for offset of a TopologyFace.
/// </summary>
internal abstract partial class Interpolator
{
    /// <summary>
    /// Carries no state; subclasses only mark the chosen inset algorithm.
    /// </summary>
    internal Interpolator()
    { 
    }
}
