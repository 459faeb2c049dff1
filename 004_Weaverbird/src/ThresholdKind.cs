/// <summary>
/// Three threshold levels, Low, Medium and High, with explicit integer values.
/// </summary>
internal enum ThresholdKind : int
{
    Low = 0,
    Medium = 1,
    High = 20
}
