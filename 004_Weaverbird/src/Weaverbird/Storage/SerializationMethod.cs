namespace Weaverbird.Storage
{
    /// <summary>
    /// Storage method to be used with weaverbird.WeaverbirdDocument serializations
    /// </summary>
    public enum SerializationMethod
    {
        /// <summary>
        /// Blackhole writes nothing.
        /// </summary>
        Blackhole = 0,
        ///<remarks>General purpose serialization weaverbird.WeaverbirdDocument textual format</remarks>
        Xml = 10,
        /// <remarks>For fast streaming of weaverbird.WeaverbirdDocument data</remarks>
        ZippedXmlStream = 100,
        /// <remarks>For export to obj </remarks>
        Obj = 200,
        /// <summary>
        /// The gaps between values leave room for more methods; the numbers may be stored, so keep
        /// them.
        /// </summary>
        Binary = 1000
    }
}
