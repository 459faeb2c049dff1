namespace Weaverbird.Logic
{
    /// <summary>
    /// Some Key-Value dictionaries may be preactivated at many locations, in that case a vocentralized
    /// logical action id is needed to select the required operation and also notify
    /// all the dictionary dependent clients.
    /// </summary>
    public enum DictionaryUpdate
    {
        Add,
        Remove,
        Set,
        SetRange,
        Clear,
        /// <summary>
        /// Mixed is used when one notice covers several kinds of change.
        /// </summary>
        Mixed
    }
}
