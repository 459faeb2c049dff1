/// <summary>
/// Marks a vertex as crease when the count reported by its topology vertex exceeds two.
/// </summary>
internal sealed class ValenceCreaseDefiner : Weaverbird.Geometry.ICreaseDefiner
{
    // Fields and compiler generated fields
    private static Weaverbird.Geometry.ICreaseDefiner shared = new ValenceCreaseDefiner();

    // Methods
    /// <summary>
    /// Initializes a new instance of the <see cref="ValenceCreaseDefiner"/> class.
    /// </summary>
    private ValenceCreaseDefiner()
    {
    }

    // Properties
    public static Weaverbird.Geometry.ICreaseDefiner Shared
    {
        get { return shared; }
    }

    internal override bool IsCreaseVertex<T>(T topology, int vertexIndex)
    {
        // EdgeCount of the topology vertex is compared as a count; more than two marks the vertex as
        // crease.
        return topology.GetVertex(vertexIndex).EdgeCount > 2;
    }
}
