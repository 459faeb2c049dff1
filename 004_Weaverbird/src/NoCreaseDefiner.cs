/// <summary>
/// Crease definer that never marks a vertex as crease.
/// </summary>
internal sealed class NoCreaseDefiner : Weaverbird.Geometry.ICreaseDefiner
{
    // Fields and compiler generated fields
    private static Weaverbird.Geometry.ICreaseDefiner shared;

    // Methods
    /// <summary>
    /// Initializes the shared <see cref="NoCreaseDefiner"/> instance.
    /// </summary>
    static NoCreaseDefiner()
    {
        shared = new NoCreaseDefiner();
    }

    private NoCreaseDefiner()
    {
    }

    // Properties
    public static Weaverbird.Geometry.ICreaseDefiner Shared
    {
        get { return shared; }
    }

    internal override bool IsCreaseVertex<T>(T topology, int vertexIndex)
    {
        return false;
    }
}
