namespace Weaverbird.Geometry.Tr
{
    /// <summary>
    /// An enum that indicates vertex semantics
    /// </summary>
    public enum VertexType
    {
        InputVertex,
        SegmentVertex,
        FreeVertex,
        DeadVertex,
        UndeadVertex
    }
}
