namespace Weaverbird.Geometry.Tr
{
    #region Enumerations
    /// <summary>
    /// Triangularizers modes of working with indices.
    /// </summary>
    public enum NodeNumbering
    {
        /// <summary>
        /// CuthillMcKee renumbers the nodes to shrink the bandwidth.
        /// </summary>
        None, Linear, CuthillMcKee
    }
    #endregion Enumerations
}
