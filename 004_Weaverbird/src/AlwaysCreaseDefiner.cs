/// <summary>
/// Crease definer that marks every vertex as crease.
/// </summary>
internal sealed class AlwaysCreaseDefiner : Weaverbird.Geometry.ICreaseDefiner
{
    // Fields and compiler generated fields
    private static Weaverbird.Geometry.ICreaseDefiner shared;

    // Methods
    /// <summary>
    /// Initializes the shared <see cref="AlwaysCreaseDefiner"/> instance.
    /// </summary>
    static AlwaysCreaseDefiner()
    {
        shared = new AlwaysCreaseDefiner();
    }

    private AlwaysCreaseDefiner()
    {
    }

    // Properties
    public static Weaverbird.Geometry.ICreaseDefiner Shared
    {
        get { return shared; }
    }

    internal override bool IsCreaseVertex<T>(T topology, int vertexIndex)
    {
        return true;
    }
}
