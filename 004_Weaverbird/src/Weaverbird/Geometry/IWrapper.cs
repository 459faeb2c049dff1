using Weaverbird.Numbers;

namespace Weaverbird.Geometry
{
    /// <summary>
    /// A generic interface for wrapping concrete objects.
    /// </summary>
    public interface IWrapper<T>
    {
        T Content { get;}
    }
}
