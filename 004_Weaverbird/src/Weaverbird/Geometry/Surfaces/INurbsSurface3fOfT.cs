namespace Weaverbird.Geometry.Surfaces
{
    /// <summary>
    /// A surface that also hands out the object it wraps.
    /// </summary>
    public interface INurbsSurface3f<T> : INurbsSurface3f, IWrapper<T>
    {
    }
}
