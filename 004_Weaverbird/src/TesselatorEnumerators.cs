/// <summary>
/// Three small option enumerations: execution mode, smoothing degree and a symmetry count.
/// </summary>
internal enum ExecutionMode : int
{
    Default = 0,
    Fast = 1,
    Safe = 2,
    Full = 3
}

internal enum SmoothingMode : int
{
    Default = 0,
    Linear = 1,
    Quadratic = 2,
    Cubic = 3
}

internal enum SymmetryKind : int
{
    Zero = 0,
    One = 1,
    Two = 2
}
