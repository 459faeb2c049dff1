namespace Weaverbird.Geometry.Tr.Log
{
    /// <summary>
    /// Verbosity levels.
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// A separate enum from Experience.LogLevel, with a different order, so the values do not
        /// map across.
        /// </summary>
        Info, Warning, Error
    }

}
