namespace Weaverbird.Geometry.Weavers
{
    /// <summary>
    /// A weaver, as a plug-in holds one; the weavers' members are on WeaverBase.
    /// </summary>
    public interface IWeaver
    {
    }
}
